/*
 * Plays the button's click sound, then loads the level's scene asynchronously. A paid level is
 * blocked while the "unlock" balance is below one. Leaving a puzzle for the "levels" scene logs
 * the puzzle index to analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToScene : MonoBehaviour
{

	public Level level;

	public void GoToScene ()
	{
		GetComponent<AudioSource>().Play();

		if (level.levelType == Level.LevelTypeEnum.paid && (Soomla.Store.StoreInventory.GetItemBalance ("unlock") < 1))
			return;

		TrackExit ();
		Application.LoadLevelAsync (level.name);
	

	}

	void TrackExit ()
	{
		GameObject gc = GameObject.Find ("GameController");
		if (gc) {
			int index = gc.GetComponent<PuzzleController> ().currentIndex;
			if (level.name == "levels") {
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("ExitToLevels", index);
			}
		}

	}






}
