/*
 * Queues mission-complete and unlock messages and shows them one dialog at a time.
 * AddMissionNotification builds a text for each completed mission condition, and
 * AddAchiveNotification builds three-line unlock entries from a fixed wave table.
 * DisplayNotification empties the mission queue first, chaining itself through each dialog's close
 * callback, and then hands off to DisplayAchiveNotification, which chains the same way. Once both
 * queues are empty, a tutorial step may start after a short delay. The first instance to wake
 * becomes the shared Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationCtrl : MonoBehaviour {
	private static NotificationCtrl _instance = null;
	public Queue<string> popupNotificationQueue = new Queue<string>();
	public Queue<string[]> achiveNotificationQueue = new Queue<string[]>();
	ItemAccessor itemAccessor = new ItemAccessor ();
	/// <summary>
	/// Later copies neither replace the first instance nor destroy themselves; Instance never
	/// points at them.
	/// </summary>
	void Awake () {
		if (!_instance) {
			_instance = this;
		}
	}

	public static NotificationCtrl Instance{
		get{
			return _instance;
		}
	}

	/// <summary>
	/// conditionLevel indexes missionDto.condition directly, so it must be a valid position. Each
	/// reward line reads "name * count", with the name taken from itemAccessor by item ID.
	/// </summary>
	public void AddMissionNotification(MissionDTO missionDto, int conditionLevel) {
		ConditionDTO condDto = missionDto.condition [conditionLevel];
		string notificationContent = string.Empty;
		notificationContent += missionDto.Title + "\n";
		notificationContent += Common.FormMissionConditionString (missionDto.Description, condDto.Threshold) + "\n";

		notificationContent += "Rewards were sent to present box:\n";
		for (int i = 0; i < condDto.reward.Count; i++) {
			notificationContent += itemAccessor.itemName [condDto.reward [i].ItemId] + " * " + condDto.reward [i].Count + "\n";
		}
		popupNotificationQueue.Enqueue (notificationContent);
	}

	public bool hasNotification() {
		return achiveNotificationQueue.Count > 0 || popupNotificationQueue.Count > 0;
	}

	/// <summary>
	/// Passes itself as the close callback, so closing one dialog shows the next one until the
	/// queue is empty; the unlock notices follow.
	/// </summary>
	public void DisplayNotification() {
		if (popupNotificationQueue.Count == 0) {
			DisplayAchiveNotification ();
			return;
		}
		DialogIndicator.instance.SetDialogTitle ("Mission Complete!");
		DialogIndicator.instance.SetContent (popupNotificationQueue.Dequeue());
		DialogIndicator.instance.ShowDialog (new DialogIndicator.DialogCloseDelegate (DisplayNotification), false);
	}

	/// <summary>
	/// Runs after the mission queue is empty and again each time an unlock dialog closes. When
	/// nothing is left, it starts the tutorial if steps 14 and 17 are done, step 15 is not, and
	/// showExtraTutorial1 was raised by AddAchiveNotification.
	/// </summary>
	public void DisplayAchiveNotification() {
		if (achiveNotificationQueue.Count == 0) {
			if (Game.instance.playerData.tutorialDone [14] && Game.instance.playerData.tutorialDone [17] 
				&& !Game.instance.playerData.tutorialDone [15] && Game.instance.showExtraTutorial1)
				StartCoroutine (ShowExtraTutorialCorutine ());
			return;
		}

		string[] titles = achiveNotificationQueue.Dequeue ();
		DialogIndicator.instance.ShowThreeLineDialog(new DialogIndicator.DialogCloseDelegate(DisplayAchiveNotification),
			LocalizationManager.dictionary["info_title"], titles [0], titles [1], titles [2]);
	}

	/// <summary>
	/// Waits 0.2 s. It then projects the fourth child of the WhiteCatSpace object to screen
	/// coordinates and moves the point 40 px right and 77 px down before showing step 15.
	/// </summary>
	IEnumerator  ShowExtraTutorialCorutine () {
		yield return new WaitForSeconds (0.2F);
		Vector2 pos2d = (Vector2)Camera.main.WorldToScreenPoint (GameObject.Find ("WhiteCatSpace").transform.GetChild (3).position);
		pos2d.x += 40;
		pos2d.y -= 77;
		TutorialManager.Instance.AdjustCanvasInHomeUI ();
		TutorialManager.Instance.ShowTutorial (pos2d, 15);
	}

	/// <summary>
	/// levelReq and materialType are parallel: entry i unlocks something of type materialType[i] at
	/// wave levelReq[i]. Type 1 entries are skipped. Any other entry fires only when the highest
	/// unlocked wave is exactly one below its requirement. With levelReq 17, maxWave 16 gives 16
	/// &lt; 17 and not 17 &lt; 17, so it fires; 15 and 17 do not.
	/// </summary>
	public void AddAchiveNotification(int preWaveCnt, int postWaveCnt) {

		// build up conditions
		int[] levelReq = {11, 11, 17, 21, 21, 27, 31, 31, 31, 41, 41, 51, 51};
		string titleStr = LocalizationManager.dictionary ["congratulation"];
		int[] materialType = {1, 2, 2, 1, 2, 2, 1, 3, 4, 1, 3, 1, 3}; // 1 for jump level, 2 for ball unlcok, 3 for cat unlock, 4 for stuff unlock
		string[] avatar_names = {"avatar_name_normal", "avatar_name_punk", "avatar_name_robot", "avatar_name_dog"};
		// catId indexes avatar_names, so it must be 0 to 3.
		string youName = LocalizationManager.dictionary[avatar_names[Game.instance.playerData.catId]];
		int maxWave = Game.instance.GetHighestUnlocked ();
		for (int i = 0; i < levelReq.Length; i++) {
			bool fireNotification = false;
			if (materialType [i] == 1) {
				continue; // no activity 
			}
			if (materialType [i] == 1) {
				// jump
				fireNotification = preWaveCnt < levelReq[i] && !(postWaveCnt < levelReq[i]);
			}else {
				fireNotification = maxWave < levelReq[i] && !(maxWave + 1 < levelReq[i]);
			}
			if (fireNotification) {
				string titleName = string.Empty;
				string firstLine = string.Empty;
				string smallIcon = string.Empty;
				string largeIcon = string.Empty;
				string hide_cat = string.Empty;

				// fill in images
				if (levelReq[i] == 11) {
					hide_cat = "drill_cat";
				}else if (levelReq[i] == 17) {
					hide_cat = "fairy_cat";
				}else if (levelReq[i] == 21) {
					hide_cat = "magnet_cat";
				}else if (levelReq[i] == 27) {
					hide_cat = "ninja_cat";
				}else if (levelReq[i] == 31) {
					largeIcon = "avatar_name_punk";
					if (!Game.instance.playerData.tutorialDone[15] && !Game.instance.IsCatHide(largeIcon))
						Game.instance.showExtraTutorial1 = true;
				}else if (levelReq[i] == 41) {
					largeIcon = "avatar_name_robot";
				}else if (levelReq[i] == 51) {
					largeIcon = "avatar_name_dog";
				}
					

				// These skips run after the wave-31 flag may already be set, so an entry that
				// shows no dialog can still raise showExtraTutorial1.
				if (materialType[i] == 2 && Game.instance.HasBuyUnlockAllBall) {
					continue;
				}
				if (materialType[i] == 3 && Game.instance.IsCatHide(largeIcon)) {
					continue;
				}
				if (materialType[i] == 4) {
					continue;
				}



				// build up notification texts
				switch (materialType [i]) {
				case 1:
					// jump
					firstLine = LocalizationManager.GetReplacableString ("jump_unlock_line2", new string[]{levelReq[i].ToString()});
					titleName = LocalizationManager.GetReplacableString ("jump_unlock_line3", new string[]{youName});
					break;
				case 2:
					// ball
					smallIcon = LocalizationManager.dictionary[hide_cat];
					firstLine = smallIcon;
					titleName = LocalizationManager.dictionary ["ball_unlock_line3"];

					break;
				case 3:
					smallIcon = LocalizationManager.dictionary[largeIcon];
					firstLine = smallIcon;
					titleName = LocalizationManager.GetReplacableString ("avatar_unlock_line3", new string[]{string.Empty});
					break;
				case 4:
					//no activity
					firstLine = LocalizationManager.dictionary["stuff_unlock"];
					titleName = LocalizationManager.dictionary ["ball_unlock_line3"];
					break;
				default:
					break;
				}
				// Always three strings, matching the three indexes DisplayAchiveNotification
				// reads.
				string[] texts = {titleStr, firstLine, titleName};
				achiveNotificationQueue.Enqueue (texts);
			}
		}
	}
}
