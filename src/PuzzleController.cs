/*
 * Tracks progress through the current puzzle scene. Start finds the scene's index in LevelList by
 * name and counts the PartsContainer's children as the pieces to place. Each InPlace message from
 * a placed piece raises the count, and reaching the target calls Win. Win schedules the win sound,
 * the final screen and, at 12 seconds, the move to the next level or the unlock screen.
 */
using UnityEngine;

public class PuzzleController : MonoBehaviour
{

	LevelList ll;
	int countInPlace;
	int targetInPlace;
	public int currentIndex;

	Level nextLevel;


	void Start ()
	{
		ll = GameObject.Find ("LevelList").GetComponent<LevelList> ();
		targetInPlace = GameObject.FindWithTag("PartsContainer").transform.childCount;
		currentIndex = ll.levels.FindIndex (l => l.name==Application.loadedLevelName);
		// With 5 levels, index 3 gives levels[4], and index 4 gives null, which GoNext turns into
		// the "levels" scene.
		nextLevel = currentIndex + 1 < ll.levels.Count ? ll.levels [currentIndex + 1] : null;
		Application.targetFrameRate = 30;

		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "level", currentIndex.ToString());

	}

	void InPlace ()
	{
		countInPlace++;
		Debug.Log ("In place = " + countInPlace);
		// A placed piece stops being draggable, so it reports once; the equality test makes Win
		// fire once, when the last piece lands.
		if (countInPlace == targetInPlace)
			Win ();
	}


	void Win ()
	{
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "level", currentIndex.ToString());

		Invoke ("PlayWinSound", .5f);
		Invoke ("StartFinal", 1.5f);
		Invoke ("TryNext", 12);
		// The frame rate is raised to 120 for the final sequence.
		Application.targetFrameRate = 120;
	}


	void PlayWinSound ()
	{
		GameObject.Find ("WinSound").SendMessage ("Play");
	}

	void StartFinal ()
	{
		GameObject.Find ("LevelClose").SetActive (false);
		GameObject.Find ("FinalWrapper").transform.GetChild (0).gameObject.SetActive (true);
	}

	void TryNext(){

		// The unlock screen replaces the final screen only when the next level is paid and
		// "unlock" is not owned; every other case moves on.
		if (nextLevel !=null && nextLevel.levelType == Level.LevelTypeEnum.paid && Soomla.Store.StoreInventory.GetItemBalance ("unlock") < 1) {

			GameObject.Find ("FinalWrapper").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find ("Canvas").transform.Find ("UnlockScreen").gameObject.SetActive(true);

		} else {
			GoNext ();
		}



	}



	/// <summary>
	/// Also reached by message from UnlockButton after a purchase.
	/// </summary>
	void GoNext ()
	{
		Application.LoadLevel (nextLevel != null ? nextLevel.name : "levels");
	}



}
