/*
 * Builds the level-select grid once the store is ready. Each Level gets a button under selector,
 * dimmed and given a lock overlay when it is paid and "unlock" is not owned. Any change in a
 * good's balance reloads the current scene, so the grid is rebuilt from the new state.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class LevelsController : MonoBehaviour
{
	LevelList ll;
	public GameObject button;
	public Transform selector;

	void Start ()
	{
		ll = GameObject.Find ("LevelList").GetComponent<LevelList> ();
		StoreEvents.OnSoomlaStoreInitialized += MarkLevels;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;

		// If the store was initialized before this Start ran, the event has already fired, so
		// MarkLevels is called here instead.
		if (SoomlaStore.Initialized) // If store is already initialized, call MarkLevels
			MarkLevels ();
	



	}

	public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded)
	{

		Application.LoadLevel (Application.loadedLevel);
	}


	public void MarkLevels ()
	{
		

		foreach (Level l in ll.levels) {

			GameObject go = Instantiate (button);

			go.transform.SetParent (selector);

			// Child 0 of the button prefab shows the level sprite; child 1 is an overlay image
			// turned on only for locked levels.
			go.transform.GetChild (0).GetComponent<Image> ().sprite = l.sprite;
			go.GetComponent<ButtonToScene> ().level = l;

			if (l.levelType == Level.LevelTypeEnum.paid && (StoreInventory.GetItemBalance ("unlock") < 1)) {
				Image[] images = go.GetComponentsInChildren<Image> ();

				foreach (Image image in images) {
					// Every image, the overlay included, gets alpha 0.7; the overlay is then
					// raised to 0.9.
					image.color = new Color (1, 1, 1, .7f);
				}

				go.transform.GetChild (1).GetComponent<Image> ().enabled = true;
				go.transform.GetChild (1).GetComponent<Image> ().color = new Color (1, 1, 1, .9f);
			}







		}




	}








}
