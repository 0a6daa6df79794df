/*
 * Declares an empty abstract MonoBehaviour base class with no members.
 */
using UnityEngine;

public abstract class BaseCtrl : MonoBehaviour {
}
