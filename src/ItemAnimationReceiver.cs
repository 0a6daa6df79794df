/*
 * Receives animation events on an item's child. SpawnItemVFX asks the parent to run UseItem via
 * SendMessage and plays the pickup sound. It then shows the VFX_Item child after 0.1 s, hides the
 * parent's shadow after 1 s, and destroys the whole parent 2 s after that.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Item animation receiver.
/// </summary>
public class ItemAnimationReceiver : MonoBehaviour
{
    private void SpawnItemVFX()
    {
        UseItem();
        AudioManager.Instance.PlaySfx("item_get_demo3", 0.4f, 1f, 0f, false, 255);
        StartCoroutine(OnTimeActivate());
    }

    private void UseItem()
	{
		transform.parent.SendMessage("UseItem");
        StartCoroutine(OnTimeDestory());
	}

	private IEnumerator OnTimeActivate()
	{
        yield return new WaitForSeconds(0.1f);
        transform.FindChild("VFX_Item").gameObject.SetActive(true);
	}

	private IEnumerator OnTimeDestory()
	{
        yield return new WaitForSeconds(1f);
        transform.parent.FindChild("shadowsprite").GetComponent<Renderer>().enabled=false;
        yield return new WaitForSeconds(2f);
        DestroyImmediate(transform.parent.gameObject);
	}
}
