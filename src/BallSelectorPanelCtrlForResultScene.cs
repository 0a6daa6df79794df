/// <summary>
/// The ball panel of the result scene; purchases go through BallSelectShopForResultScene.
/// </summary>
public class BallSelectorPanelCtrlForResultScene : BallSelectorPanelCtrl
{
    public void InitPanelProcessing()
    {
        processing = transform.FindChild("Processing").gameObject;
    }

    protected override void Purchase(int id, bool isUnlock)
    {
        BallSelectShopForResultScene shop = GetComponent<BallSelectShopForResultScene>();
        shop.RegistShop();
        shop.currentBallId = id;
        if (isUnlock)
        {
            shop.PurchaseBall(id);
        }
        else
        {
            shop.PurchaseBallLevelup(id);
        }
    }
}
