/*
 * On Start, loads every sprite under the resource folder into a static name-keyed dictionary; the
 * first sprite with a name wins and later duplicates are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

 
 public class	AtlasManager : MonoBehaviour {
	public	static Dictionary<string, Sprite>	dictSprites = new Dictionary<string, Sprite>();
	
	 		void	Start () {
		Sprite[]	allSprites = Resources.LoadAll<Sprite>("Sprite/Atlas/DynamicSprite");
		foreach (Sprite sprite in allSprites) {
			if (!dictSprites.ContainsKey(sprite.name)) {
				dictSprites.Add(sprite.name,sprite);
			}
		}
	}

  }
