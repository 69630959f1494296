/*
 * Runs the game without a display, driven by text commands. Start resets the mutable static fields
 * of GameObject's assembly, registers five scenes whose builders create each scene's objects and
 * scripts in code, then loads "intro" and runs one frame. Command turns each input line into Tap,
 * Hold, Drag, Wait or Look. The pointer actions find an object by name, put Input.mousePosition on
 * it, and send the mouse and pointer messages plus the methods named in its Wiring. Time moves
 * only through Application.Frame, which also applies scene loads and fires timers, and Look prints
 * the active hierarchy as text for callers to match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What a button's click and 3-second hold call: scene data, methods sent by name.
/// </summary>
public class Wiring : Component
{
	/// <summary>
	/// Each field holds method names separated by spaces, which Wired sends in order to every
	/// MonoBehaviour on the object; null sends nothing. For example "Click GoToScene" sends Click,
	/// then GoToScene.
	/// </summary>
	public string click, hold;
}

/// <summary>
/// Does the engine's part: builds the scenes, runs the frames and carries the player's pointer.
/// </summary>
public static class Play
{
	static void Main ()
	{
		// Invariant culture makes float.Parse read "1.5" and printed vectors use a dot on any
		// machine, so commands and Look output do not depend on the locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Command (line);
	}

	/// <summary>
	/// Value-type fields get their default (0, false), and reference fields get a new instance from
	/// a parameterless constructor, or null where there is none, so lists come back empty. Readonly
	/// and const fields are left alone, and types with open generic parameters are skipped.
	/// Application.scenes is emptied this way, which is why the scenes are registered again right
	/// after.
	/// </summary>
	public static void Start ()
	{
		// A fresh game: every static of the stand-ins gets a new program's value.
		foreach (var t in typeof (GameObject).Assembly.GetTypes ().Where (t => !t.ContainsGenericParameters))
			foreach (var f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where (f => !f.IsInitOnly && !f.IsLiteral))
				f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : f.FieldType.GetConstructor (Type.EmptyTypes)?.Invoke (null));
		// Registration order is the build index (intro 0, levels 1, level1 2, and so on) that
		// LoadLevel(int) and Application.loadedLevel use. Each iteration captures its own s, so
		// each builder builds its own scene.
		foreach (var s in new[] { "intro", "levels", "level1", "level2", "level3" })
			Application.scenes.Add ((s, () => Build (s)));
		Application.LoadLevel ("intro");
		Application.Frame ();
	}

	public static void Command (string line)
	{
		// Repeated spaces are ignored, and a command matches only with its exact word count: "drag
		// Piece1 -2 2" calls Drag with x -2 and y 2, while "tap" alone is unknown.
		var w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			if (w.Length == 2 && w [0] == "tap")
				Tap (w [1]);
			else if (w.Length == 2 && w [0] == "hold")
				Hold (w [1]);
			else if (w.Length == 4 && w [0] == "drag")
				Drag (w [1], float.Parse (w [2]), float.Parse (w [3]));
			else if (w.Length == 2 && w [0] == "wait")
				Wait (float.Parse (w [1]));
			else if (w.Length == 1 && w [0] == "look")
				Console.Write (Look ());
			else
				Console.WriteLine ("unknown command: " + line);
		} catch (Exception e) {
			// A missing object, a malformed number or an exception thrown by the call prints its
			// message, and reading goes on with the next line.
			Console.WriteLine (e.Message);
		}
	}

	/// <summary>
	/// NAME, or NAME#N for the Nth active object of that name.
	/// </summary>
	public static GameObject Find (string name)
	{
		var p = name.Split ('#');
		int n = p.Length > 1 ? int.Parse (p [1]) : 1;
		// Only objects active in the hierarchy come back, in creation order. For
		// "LevelButton(Clone)#3", n is 3 and the third such active object is picked; without #, n
		// is 1, and 0 or a number past the matches throws "no object NAME".
		var found = UnityEngine.Object.FindObjectsOfType (typeof (Transform)).Cast<Transform> ().Where (t => t.name == p [0]).ToList ();
		if (n < 1 || n > found.Count)
			throw new ArgumentException ("no object " + name);
		return found [n - 1].gameObject;
	}

	/// <summary>
	/// Press and release happen with no frame between them, so a script timing the press sees a
	/// quick tap. The click methods run after the release, then one frame lets scripts react.
	/// </summary>
	public static void Tap (string name)
	{
		var go = Find (name);
		Press (go);
		Release (go);
		Wired (go, go.GetComponent<Wiring> ()?.click);
		Application.Frame ();
	}

	/// <summary>
	/// The object stays pressed through three seconds of frames, so Update-based scripts see a held
	/// pointer, and the hold methods run before the release.
	/// </summary>
	public static void Hold (string name)
	{
		var go = Find (name);
		Press (go);
		Wait (3);
		Wired (go, go.GetComponent<Wiring> ()?.hold);
		Release (go);
		Application.Frame ();
	}

	public static void Drag (string name, float x, float y)
	{
		var go = Find (name);
		Press (go);
		var from = Input.mousePosition;
		for (int i = 1; i <= 10; i++) {
			// Step i is at from + (target − from) × i/10. From (-2, -3) to (-2, 2), step 1 is (-2,
			// -2.5) and step 10 is exactly the target; release then comes before OnDragEnd.
			Input.mousePosition = from + (new Vector3 (x, y) - from) * (i / 10f);
			go.SendMessage ("OnMouseDrag");
			go.SendMessage ("OnDrag");
			Application.Frame ();
		}
		Release (go);
		go.SendMessage ("OnDragEnd");
		Application.Frame ();
	}

	/// <summary>
	/// Each Frame adds one frame's step to Time.time, so at the default 60 frames a second Wait(2)
	/// runs about 120 frames; zero or a negative time runs none.
	/// </summary>
	public static void Wait (float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end;)
			Application.Frame ();
	}

	public static void Press (GameObject go)
	{
		Input.mousePosition = go.transform.position;
		go.SendMessage ("OnMouseDown");
		go.GetComponent<IPointerDownHandler> ()?.OnPointerDown (new PointerEventData ());
	}

	public static void Release (GameObject go)
	{
		go.SendMessage ("OnMouseUp");
		go.GetComponent<IPointerUpHandler> ()?.OnPointerUp (new PointerEventData ());
	}

	static void Wired (GameObject go, string methods)
	{
		foreach (var m in (methods ?? "").Split (' ', StringSplitOptions.RemoveEmptyEntries))
			go.SendMessage (m);
	}

	public static string Look ()
	{
		var s = new StringBuilder ();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType (typeof (Transform)))
			if (t.parent == null)
				Show (t, "", s);
		return s.ToString ();
	}

	static void Show (Transform t, string indent, StringBuilder s)
	{
		if (!t.gameObject.activeSelf)
			return;
		s.Append (indent + t.name + " " + t.position + " scale " + t.localScale);
		var image = t.GetComponent<Image> ();
		// An override sprite is shown in place of the sprite, and with neither the name is empty;
		// " disabled" marks an image that is turned off on an active object.
		if (image)
			s.Append (" image " + (image.overrideSprite ?? image.sprite)?.name + " alpha " + image.color.a + (image.enabled ? "" : " disabled"));
		var text = t.GetComponent<Text> ();
		if (text)
			s.Append (" text " + text.text);
		s.AppendLine ();
		for (int i = 0; i < t.childCount; i++)
			Show (t.GetChild (i), indent + "  ", s);
	}

	/// <summary>
	/// x and y are an offset from the parent's world position: SettingsButton under Canvas at (0,
	/// 0) lands at (4, 4). Wiring is added only when a click or hold is given.
	/// </summary>
	static GameObject New (string name, GameObject parent = null, float x = 0, float y = 0, string click = null, string hold = null, bool active = true)
	{
		var go = new GameObject (name);
		go.transform.SetParent (parent?.transform);
		go.transform.position = new Vector3 (x, y) + (parent?.transform.position ?? new Vector3 ());
		go.SetActive (active);
		if (click != null || hold != null) {
			var w = go.AddComponent<Wiring> ();
			w.click = click;
			w.hold = hold;
		}
		return go;
	}

	static void Sound (GameObject go)
	{
		go.AddComponent<AudioSource> ().clip = new AudioClip { name = "click", length = .2f };
	}

	static Level LevelOf (string name, Level.LevelTypeEnum type = Level.LevelTypeEnum.free)
	{
		return new Level { name = name, levelType = type, sprite = new Sprite { name = name } };
	}

	// The objects that the scripts look up, as design.md lists them.
	static void Build (string scene)
	{
		var camera = New ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		New ("LevelList").AddComponent<LevelList> ().levels = new List<Level> {
			LevelOf ("level1"),
			LevelOf ("level2"),
			LevelOf ("level3", Level.LevelTypeEnum.paid)
		};
		New ("UnlockController").AddComponent<UnlockController> ();
		New ("SoundController").AddComponent<SoundController> ();
		var canvas = New ("Canvas");
		var settingsButton = New ("SettingsButton", canvas, 4, 4, "Click");
		settingsButton.AddComponent<SettingsButton> ();
		Sound (settingsButton);
		New ("Loading", canvas, active: false);
		New ("ErrorNum", New ("NoConnection", canvas, active: false)).AddComponent<Text> ();
		var settings = New ("Settings", canvas, active: false);
		var soundButton = New ("SoundButton", settings, 0, 1, "Click");
		var sb = soundButton.AddComponent<SoundButton> ();
		sb.soundEnabled = new Sprite { name = "sound-on" };
		sb.soundDisabled = new Sprite { name = "sound-off" };
		soundButton.AddComponent<Image> ();
		New ("RestoreButton", settings, 0, 0, "Click").AddComponent<RestoreButton> ();
		var close = New ("CloseSettings", settings, 1, 1, "Click");
		close.AddComponent<ClosePopupButton> ().popupName = "Settings";
		Sound (close);
		// Every name other than intro and levels builds a puzzle, so level1, level2 and level3
		// share one layout.
		if (scene == "intro")
			Intro ();
		else if (scene == "levels")
			Levels ();
		else
			Puzzle (canvas);
	}

	static void Intro ()
	{
		var unlock = New ("UnlockAll", null, 0, -2, hold: "threeSec");
		unlock.AddComponent<MainUnlockButton> ();
		Sound (unlock);
		var play = New ("Play", null, 0, 0, "GoToScene");
		play.AddComponent<ButtonToScene> ().level = LevelOf ("levels");
		Sound (play);
		var hand = New ("Hand", null, 2, -2);
		hand.AddComponent<UIDrag> ().goBackSpeed = .5f;
		hand.AddComponent<Animator> ();
	}

	static void Levels ()
	{
		var label = New ("HoldLabel", active: false);
		// The button is built under an inactive Prefabs parent, so Find and FindObjectsOfType skip
		// it; the buttons found in play are copies named "LevelButton(Clone)".
		var button = New ("LevelButton", New ("Prefabs", active: false), click: "GoToScene", hold: "threeSec");
		Sound (button);
		button.AddComponent<ButtonToScene> ();
		button.AddComponent<BuyOnThreeSec> ().holdLabel = label;
		New ("Picture", button).AddComponent<Image> ();
		var lockImage = New ("Lock", button).AddComponent<Image> ();
		lockImage.sprite = new Sprite { name = "lock" };
		lockImage.enabled = false;
		var lc = New ("LevelsController").AddComponent<LevelsController> ();
		lc.selector = New ("Selector").transform;
		lc.button = button;
	}

	static void Puzzle (GameObject canvas)
	{
		var gc = New ("GameController");
		gc.tag = "GameController";
		gc.AddComponent<PuzzleController> ();
		var parts = New ("PartsContainer");
		parts.tag = "PartsContainer";
		for (int i = 1; i <= 2; i++) {
			// For i = 1 and 2 the slots sit at (-2, 2) and (2, 2), and the pieces below them at
			// (-2, -3) and (2, -3).
			var slot = New ("Slot" + i, null, i * 4 - 6, 2);
			slot.transform.localScale = new Vector3 (2, 2, 1);
			New ("Area", slot).AddComponent<Collider2D> ().size = new Vector2 (1, 1);
			var piece = New ("Piece" + i, parts, i * 4 - 6, -3);
			var d = piece.AddComponent<DragAndDrop> ();
			d.placeholder = slot;
			d.goBackSpeed = .5f;
			d.scaleUpSpeed = d.scaleDownSpeed = .2f;
			var center = New ("Center", piece);
			// A centre of 0.5 by 0.5 touches a 1 by 1 area when both offsets are under (1 + 0.5) /
			// 2 = 0.75; the slot's scale of 2 does not enlarge the box.
			center.AddComponent<Collider2D> ().size = new Vector2 (.5f, .5f);
			center.AddComponent<CenterCollision> ();
		}
		// Each sound object gets two one-second clips such as "drag1" and "drag2", so their log
		// lines all contain "sound drag".
		foreach (var s in new[] { "Drag", "Drop", "Wrong", "Win" }) {
			var go = New (s + "Sound");
			go.AddComponent<SoundRotator> ().audios = new List<AudioClip> {
				new AudioClip { name = s.ToLower () + "1", length = 1 },
				new AudioClip { name = s.ToLower () + "2", length = 1 }
			};
			go.AddComponent<AudioSource> ();
		}
		var levelClose = New ("LevelClose", null, -4, 4, hold: "GoToScene");
		levelClose.AddComponent<ButtonToScene> ().level = LevelOf ("levels");
		levelClose.AddComponent<Hold2exit> ().holdLabel = New ("ExitLabel", active: false);
		Sound (levelClose);
		New ("Final", New ("FinalWrapper"), active: false);
		var screen = New ("UnlockScreen", canvas, active: false);
		New ("UnlockButton", screen, 0, 0, hold: "threeSec").AddComponent<UnlockButton> ();
		// A tap on ExitOffer sends Click first and then GoToScene.
		var offer = New ("ExitOffer", screen, 0, -2, "Click GoToScene");
		offer.AddComponent<ExitFromBuyOffer> ();
		offer.AddComponent<ButtonToScene> ().level = LevelOf ("levels");
		Sound (offer);
	}
}
