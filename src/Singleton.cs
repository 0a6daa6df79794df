/*
 * Lazy lookup: instance finds an active object of type T in the scene, caches it, and logs an
 * error if there is none.
 */
using UnityEngine;


public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	public static T instance
	{
		get
		{
			if(m_instance==null)
			{
				m_instance=FindObjectOfType(typeof(T)) as T;
				if(m_instance==null)
				{
					Debug.LogError("An instance of "+typeof(T)+
					               " is needed in the scene, but there is none.");
				}
			}
			return m_instance;
		}

	}
	protected static T m_instance;
}
