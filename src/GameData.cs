/*
 * Exposes the last instance to run Awake through a static property, which is null until then.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
    static private GameData _instance;
    static public GameData instance{
        get {
            return _instance;   
        }
    }
    private void Awake() {
        _instance = this;
    }
	
}
