/*
 * Builds a four-panel comic for sharing a result and hands result display to EndlessResultUI.
 * Start only calls FadeToResult; the capture path begins at TakeScreenShotCoroutine, which first
 * stages the character, balls, enemies and backgrounds from Game.instance and then runs
 * GenerateComicForShare. That coroutine renders cam1 to cam4 one at a time into fresh
 * RenderTextures, copies each into its RawImage and fires the matching animator trigger. It then
 * renders shareCamera, crops the frame, saves it as share.png under persistentDataPath and shows
 * it in shareImg. SetCanvas separately fills the wave number, date and cat icon.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class ShareSceneController : MonoBehaviour {

		public EndlessResultUI endlessResult;
		public Animator shareAnimator;
		/// <summary>
		/// Each of these cameras renders one panel; GenerateComicForShare reads cam1 into comic1,
		/// cam2 into comic2, and so on, in that order.
		/// </summary>
		[SerializeField] private Camera cam1;
		[SerializeField] private Camera cam2;
		[SerializeField] private Camera cam3;
		[SerializeField] private Camera cam4;
		/// <summary>
		/// Renders the whole composed share layout after all four panels are filled, which gives
		/// the image that is saved and shown in shareImg.
		/// </summary>
		public Camera shareCamera;

		
		private Texture2D _screenshot;
		private RenderTexture rt;
		private RenderTexture rt2;
		private RenderTexture rt3;
		private RenderTexture rt4;
		private RenderTexture rtFinal;
		public RawImage comic1;
		public RawImage comic2;
		public RawImage comic3;
		public RawImage comic4;
		[SerializeField] private ShareSceneCharacterControl mainChara;
		[SerializeField] private ShareSceneEnemyControl enemy;
		[SerializeField] private ShareSceneCatballControl catballs;
		private Transform background1;
		private Transform background2;
		private Transform background3;
		public Text waveText;
		public Text dateText;
		public Image catSprite;
		public Image shareImg;

		void Start () {

				if (Game.instance.IsTianTiChallenge ()) {
						FadeToResult (true);
				} else {
						FadeToResult (false);
				}
		}

		
		// Update is called once per frame
		void Update () {

		}
		/// <summary>
		/// SetCharacters must run before the coroutine starts, so the scene is populated by the
		/// time the first panel is captured 0.4 seconds later.
		/// </summary>
		private void TakeScreenShotCoroutine () {
				SetCharacters ();
				StartCoroutine (GenerateComicForShare ());
		}
		private void SetCharacters () {
				this.mainChara.SetCharacter (Game.instance.playerData.catId);
				this.catballs.SetCatBalls (Game.instance.playerData.firstBallId, Game.instance.playerData.secondBallId);
				this.enemy.SetEnemy (Game.instance.shareEnemyName1, Game.instance.shareEnemyName2);
				this.SetBackground (Game.instance.endlessResult);
		}
		/// <summary>
		/// Picks one background prefab from the wave count and places a copy at each of the three
		/// Background child positions.
		/// </summary>
		private void SetBackground (int stageCount) {
				this.background1 = transform.FindChild ("Background1");
				this.background2 = transform.FindChild ("Background2");
				this.background3 = transform.FindChild ("Background3");
        
				int count = stageCount;
				int bgIndex = 0;
				// The count cycles every 30 waves: remainders 1 to 10 give 1, 11 to 20 give 2, and
				// 21 to 29 or 0 give 3; for example, 45 gives 15 and so 2, and 30 gives 0 and so
				// 3. A negative count has a negative remainder, so bgIndex stays 0.
				if ((count % 30 > 20) && count % 30 < 30 || count % 30 == 0) {
						bgIndex = 3;
				} else if ((count % 30 > 10) && (count % 30 <= 20)) {
						bgIndex = 2;
				} else if ((count % 30 <= 10) && (count % 30 > 0)) {
						bgIndex = 1;
				}
        
				var prefabPath = "Prefabs/Backgrounds/Background_" + bgIndex;
				// The copies are created at world positions without a parent, so they do not
				// follow this object's transform afterwards.
				Instantiate (Resources.Load (prefabPath), this.background1.position, Quaternion.identity);
				Instantiate (Resources.Load (prefabPath), this.background2.position, Quaternion.identity);
				Instantiate (Resources.Load (prefabPath), this.background3.position, Quaternion.identity);
        
		}
		/// <summary>
		/// Each panel repeats the same steps: wait 0.4 seconds and to the end of the frame, point
		/// the camera at a new RenderTexture, make it active, render, and copy it into a Texture2D.
		/// The Texture2D then goes to the RawImage and the animator is triggered. Clearing
		/// RenderTexture.active afterwards stops the next ReadPixels or the screen from using the
		/// old target.
		/// </summary>
		private IEnumerator GenerateComicForShare () {
				Vector3 pos = new Vector3 (-1726, 14, 23);
				// Panel sizes are laid out for a 640-wide screen and scaled by this ratio; with
				// Screen.width 1080 the ratio is 1.6875, so the first panel is 985 by 472 after
				// truncation.
				float ratWidth = (float)Screen.width / 640f;
				yield return new WaitForSeconds (0.4f);
        
				yield return new WaitForEndOfFrame ();
        
				rt = new RenderTexture ((int)(584 * ratWidth), (int)(280 * ratWidth), 24);
				cam1.targetTexture = rt;       
				RenderTexture.active = cam1.targetTexture;
				cam1.Render ();
				Texture2D shareTex1 = new Texture2D (cam1.targetTexture.width, cam1.targetTexture.height, TextureFormat.RGB24, false);
				// ReadPixels copies from the currently active RenderTexture, so it must follow
				// setting RenderTexture.active and calling Render; Apply then uploads the copied
				// pixels so the RawImage shows them.
				shareTex1.ReadPixels (new Rect (0, 0, cam1.targetTexture.width, cam1.targetTexture.height), 0, 0, false);
				shareTex1.Apply ();
				comic1.texture = shareTex1;
				shareAnimator.SetTrigger ("share1");
				RenderTexture.active = null;
				//redraw the picture
				yield return new WaitForSeconds (0.4f);
				yield return new WaitForEndOfFrame ();
				rt2 = new RenderTexture ((int)(245 * ratWidth), (int)(322 * ratWidth), 24);
				cam2.targetTexture = rt2;       
				RenderTexture.active = cam2.targetTexture;
				cam2.Render ();
				Texture2D shareTex2 = new Texture2D (cam2.targetTexture.width, cam2.targetTexture.height, TextureFormat.RGB24, false);
				shareTex2.ReadPixels (new Rect (0, 0, cam2.targetTexture.width, cam2.targetTexture.height), 0, 0, false);
				shareTex2.Apply ();
				comic2.texture = shareTex2;
				shareAnimator.SetTrigger ("share2");
				RenderTexture.active = null;
				//redraw the picture
				yield return new WaitForSeconds (0.4f);
				yield return new WaitForEndOfFrame ();
				rt3 = new RenderTexture ((int)(445 * ratWidth), (int)(322 * ratWidth), 24);
				cam3.targetTexture = rt3;       
				RenderTexture.active = cam3.targetTexture;
				cam3.Render ();
				Texture2D shareTex3 = new Texture2D (cam3.targetTexture.width, cam3.targetTexture.height, TextureFormat.RGB24, false);
				shareTex3.ReadPixels (new Rect (0, 0, cam3.targetTexture.width, cam3.targetTexture.height), 0, 0, false);
				shareTex3.Apply ();
				comic3.texture = shareTex3;
				shareAnimator.SetTrigger ("share3");
				RenderTexture.active = null;
				//redraw the picture
				yield return new WaitForSeconds (0.4f);
				yield return new WaitForEndOfFrame ();
				rt4 = new RenderTexture ((int)(584 * ratWidth), (int)(270 * ratWidth), 24);
				cam4.targetTexture = rt4;       
				RenderTexture.active = cam4.targetTexture;
				cam4.Render ();
				Texture2D shareTex4 = new Texture2D (cam4.targetTexture.width, cam4.targetTexture.height, TextureFormat.RGB24, false);
				shareTex4.ReadPixels (new Rect (0, 0, cam4.targetTexture.width, cam4.targetTexture.height), 0, 0, false);
				shareTex4.Apply ();
				comic4.texture = shareTex4;
				shareAnimator.SetTrigger ("share4");
				RenderTexture.active = null;
				//show result
				yield return new WaitForSeconds (1f);
				shareAnimator.SetTrigger ("share5");
				yield return new WaitForSeconds (1f);
				//final image
				yield return new WaitForEndOfFrame ();
				rtFinal = new RenderTexture ((int)(640 * ratWidth), (int)(1136 * ratWidth), 24);
				shareCamera.targetTexture = this.rtFinal;       
				RenderTexture.active = shareCamera.targetTexture;
				shareCamera.Render ();
				int startY = 0;
				int height = Screen.height;
				// On screens wider than a 0.57 width-to-height ratio, a centred strip of
				// Screen.height times 0.563 is read instead of the full width. For 1920 by 1080,
				// prop is about 1.778, so startX is 655 and width is 608, which centres the strip
				// near x 960.
				float prop = (float)Screen.width / (float)Screen.height;
				int startX;
				int width;
				if (prop > 0.57) {
						startX = (int)((prop - 0.563) / 2 * Screen.height);
						width = (int)(Screen.height * 0.563);
				} else {
						startX = 0;
						width = Screen.width;
				}
				Texture2D shareTexture = new Texture2D (width, height, TextureFormat.RGB24, false);
				shareTexture.ReadPixels (new Rect (startX, startY, width, height), 0, 0, false);
				shareTexture.Apply ();
				// The PNG is written to the same fixed file name each time, replacing any earlier
				// share.png.
				byte[] pngBytes = shareTexture.EncodeToPNG ();
				File.WriteAllBytes (Application.persistentDataPath + "/share.png", pngBytes);
				// The pivot at 0.5, 0.5 centres the sprite, and it covers the whole cropped
				// texture.
				Sprite shareSprite = Sprite.Create (shareTexture, new Rect (0, 0, shareTexture.width, shareTexture.height), new Vector2 (0.5f, 0.5f));
				this.shareImg.sprite = shareSprite;
		}
		private void SetCanvas () {
				this.waveText.text = Common.CovertIntToString (Game.instance.endlessResult, 2);
				string dateStr = Common.GetNowDateTimeStr ();
				// Remove(10, 9) drops nine characters starting at index 10, so the string must
				// have at least 19 characters or this throws. Any hyphens in the remaining text
				// become dots.
				dateStr = dateStr.Remove (10, 9);
				dateStr = dateStr.Replace ("-", ".");
				this.dateText.text = dateStr;
				// catId indexes EndlessResultUI.cats to get the key that is looked up in
				// AtlasManager.dictSprites.
				this.catSprite.sprite = AtlasManager.dictSprites [EndlessResultUI.cats [Game.instance.playerData.catId]];
		}

		/// <summary>
		/// Start shows the result through here, with showBox only true for a TianTi challenge.
		/// </summary>
		private void FadeToResult (bool showBox = false) {
				endlessResult.InitiateUI (showBox);
		}
}
