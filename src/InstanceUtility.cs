/*
 * Static helpers that instantiate a prefab, parent it, set its local position, scale and rotation,
 * and return the component of the requested type. The LoadInstance overloads first load the prefab
 * by path from Resources and return null if nothing loads as a GameObject. Each overload returns
 * null when the new object lacks the component, yet the object is still created and parented.
 */
using UnityEngine;

public class InstanceUtility : MonoBehaviour
{

    public static Type GetInstance<Type>(GameObject prefab, Transform parent) where Type : Component
    {
        GameObject GameObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Setting parent keeps the world pose, so the local values are assigned only after
        // reparenting; otherwise the parent's transform would offset them.
        GameObj.transform.parent = parent;
        GameObj.transform.localScale = Vector3.one;
        GameObj.transform.localPosition = Vector3.zero;
		GameObj.transform.localEulerAngles = Vector3.zero;
        Type ScriptObj = GameObj.GetComponent<Type>();
        return ScriptObj;
    }

    public static Type GetInstance<Type>(GameObject prefab, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles) where Type : Component
    {
        GameObject GameObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        GameObj.transform.parent = parent;
        GameObj.transform.localScale = localScale;
        GameObj.transform.localPosition = localPosition;
        GameObj.transform.localEulerAngles = localEulerAngles;
        Type ScriptObj = GameObj.GetComponent<Type>();
        return ScriptObj;
    }

    public static Type LoadInstance<Type>(string loadPath, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles) where Type : Component
    {
		// The cast yields null both when nothing is at the path and when the asset is not a
		// GameObject.
		GameObject prefab = Resources.Load(loadPath) as GameObject;
        
		if(prefab == null) {
			return (Type)null;
		}

		GameObject GameObj = Instantiate(prefab) as GameObject;
        GameObj.transform.parent = parent;
        GameObj.transform.localScale = localScale;
        GameObj.transform.localPosition = localPosition;
        GameObj.transform.localEulerAngles = localEulerAngles;
        Type ScriptObj = GameObj.GetComponent<Type>();
        return ScriptObj;
    }

    public static Type LoadInstance<Type>(string loadPath, Transform parent) where Type : Component
    {
        // Defaults to the parent's origin, unit scale and no rotation.
        Type result = LoadInstance<Type>(loadPath, parent, Vector3.zero, Vector3.one, Vector3.zero);
        return result;
    }

}
