/*
 * Base component for dropped items. It holds a lifecycle state plus a rarity and a grade, and
 * gives subclasses hooks they can override for the active update and for destruction. When the
 * item is used and the CatSoul tutorial is not yet done, it shows that tutorial one second later
 * at the item's screen position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropItemBase : MonoBehaviour {

    public enum RARITY { S = 0, A = 1, B = 2, C = 3 };
    public enum GRADE { NONE = 0, SMALL = 1, MIDDLE = 2, BIG = 3 };
    public enum STATE { CREATION = 0, ACTIVE = 1, DISPEARING = 2 };
    protected STATE _state;
    public RARITY rarity { get; set; }
    public GRADE grade { get; set; }
    void Start()
    {
        _state = STATE.CREATION;
        // Start resets rarity to C and grade to NONE, so any values set on these properties before
        // Start runs are overwritten.
        rarity = RARITY.C; // default
        grade = GRADE.NONE;
    }
    void Update()
    {
    }
    protected virtual void OnUpdateActive()
    {
    }
    protected virtual void DestroyItem()
    {
        DestroyImmediate(this.gameObject);
    }
    public virtual void UseItem()
    {
        if(!Game.instance.playerData.tutorialDone[(int)TutorialManager.TUTTYPE.CatSoul])
        {
            Vector2 pos2d = Camera.main.WorldToScreenPoint(this.transform.position);
            StartCoroutine(this.TutorialCorutine(1,pos2d));
        }
    }

    private IEnumerator TutorialCorutine(float delay, Vector2 pos2d)
    {
        yield return new WaitForSeconds(delay);

        TutorialManager.Instance.ShowTutorial(pos2d, (int)TutorialManager.TUTTYPE.CatSoul);
    }
    
}
