using UnityEngine;

/// <summary>
/// HP bar of one enemy on the field canvas. It follows its owner and shows the owner's HP against
/// the highest HP seen, so a bar made before the level HP is set still fills right.
/// </summary>
public class EnemyIndicatorControl : IndicatorControl
{
    public Vector3 offset = new Vector3(0, 0, 6);
    private EnemyBase owner;
    private float shownHP = -1;

    public void SetOwner(EnemyBase enemy)
    {
        owner = enemy;
        totalHP = 1;
        shownHP = -1;
        Initiate();
        UpdateBar();
    }

    void LateUpdate()
    {
        if (owner == null)
        {
            return;
        }
        UpdateBar();
    }

    private void UpdateBar()
    {
        float hp = owner.HP;
        totalHP = Mathf.Max(totalHP, hp);
        if (hp != shownHP)
        {
            HPChange(hp - currentHP);
            shownHP = hp;
        }
        tr.position = owner.transform.position + offset;
    }

    /// <summary>
    /// Gives the bar back to the pool.
    /// </summary>
    public void DestroySelf()
    {
        owner = null;
        gameObject.Recycle();
    }
}
