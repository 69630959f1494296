/*
 * Drives the game through Play's command methods and checks what it printed, what Look shows, the
 * analytics events, store balances and the loaded scene. Every test class derives from GameTest,
 * whose constructor captures console output and calls Play.Start. xUnit makes a new instance for
 * each test, so every test begins at the intro scene with the engine statics reset. Tests run one
 * at a time because the game, the console and the market are all static state. The market answers
 * a request one second later, which is why purchase tests wait two.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh game through play/ and reads what it printed and showed.
/// </summary>
public abstract class GameTest
{
	/// <summary>
	/// Collects every line printed after the constructor, including Debug.Log output such as "scene
	/// intro" and "sound click".
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	protected GameTest ()
	{
		Console.SetOut (output);
		Play.Start ();
	}

	protected int Said (string text)
	{
		// Counts lines that contain the text anywhere, so "sound drag" matches both "sound drag1"
		// and "sound drag2".
		return Count (output.ToString (), text);
	}

	protected static int Count (string lines, string text)
	{
		return lines.Split ('\n').Count (l => l.Contains (text));
	}

	protected static bool Shown (string name)
	{
		// GameObject.Find skips inactive objects, so this is false for a hidden popup as well as
		// for a missing one.
		return GameObject.Find (name) != null;
	}

	protected static void Open (string scene)
	{
		// LoadLevel only records the scene; the frame destroys the old one and builds it.
		Application.LoadLevel (scene);
		Application.Frame ();
	}

	protected static void Solve ()
	{
		// The targets are the two slot positions that Play.Puzzle gives: (-2, 2) and (2, 2).
		Play.Drag ("Piece1", -2, 2);
		Play.Drag ("Piece2", 2, 2);
	}
}

public class StoreTests : GameTest
{
	[Fact]
	public void StoreIsSetUpOnceAndItsHandlerLivesOnAcrossScenes ()
	{
		Play.Tap ("Play");
		Play.Hold ("LevelButton(Clone)#3");
		// Each scene's Build adds an UnlockController, so a single one after intro and levels have
		// both loaded means only one remains after the scene change.
		Assert.Single (UnityEngine.Object.FindObjectsOfType (typeof (UnlockController)));
		Assert.True (Shown ("Loading"));
		Assert.Equal (1, Said ("design PurchaseStarted"));
	}

	[Fact]
	public void LoadingShowsWhileAPurchaseRunsAndHidesWhenCancelled ()
	{
		Play.Hold ("UnlockAll");
		Assert.True (Shown ("Loading"));
		// The market does not pay unless Market.pays is set, so after two seconds the purchase has
		// been answered as cancelled.
		Play.Wait (2);
		Assert.False (Shown ("Loading"));
		Assert.Equal (0, StoreInventory.GetItemBalance ("unlock"));
		Assert.Equal ("intro", Application.loadedLevelName);
	}

	[Fact]
	public void StoreErrorShowsNoConnectionWithTheCode ()
	{
		Market.error = 7;
		Play.Hold ("UnlockAll");
		Play.Wait (2);
		Assert.False (Shown ("Loading"));
		// ErrorNum has no offset from its parent's origin, so Look prints it at (0, 0, 0), with
		// the error code as its text.
		Assert.Contains ("ErrorNum (0, 0, 0) scale (1, 1, 1) text 7", Play.Look ());
		Assert.Contains ("error GAErrorSeverityInfo StoreError: 7", GameAnalytics.events);
	}

	[Fact]
	public void PaidPurchaseWithAGooglePlayReceiptSendsTheBusinessEventInCents ()
	{
		Market.pays = true;
		Market.extra ["originalJson"] = "{}";
		Market.extra ["signature"] = "sig";
		Play.Hold ("UnlockAll");
		Play.Wait (2);
		// The expected event carries the amount 299 and the receipt and signature taken from
		// Market.extra.
		Assert.Contains ("business USD 299 unlock unlock cart {} sig", GameAnalytics.events);
	}

	[Fact]
	public void IntroHoldBuysAndOnceOwnedLoadsTheMenuWithNoBusinessEventWithoutAReceipt ()
	{
		Market.pays = true;
		Play.Hold ("UnlockAll");
		Play.Wait (2);
		Assert.Equal ("levels", Application.loadedLevelName);
		Assert.Contains ("design ThreeSecBuy:FromIntro", GameAnalytics.events);
		Assert.DoesNotContain (GameAnalytics.events, e => e.StartsWith ("business"));
	}

	[Fact]
	public void UnlockScreenAfterAFreeLevelBuysAndGoesOn ()
	{
		Open ("level2");
		Solve ();
		// Thirteen seconds covers the win delays traced in SolvedLevelWinsAndGoesOnToTheNext (0.6
		// + 1 + 11 seconds).
		Play.Wait (13);
		Assert.True (Shown ("UnlockScreen"));
		Market.pays = true;
		Play.Hold ("UnlockButton");
		Play.Wait (2);
		Assert.Equal ("level3", Application.loadedLevelName);
	}

	[Fact]
	public void RestoreGivesBackAPaidUnlockAndReloadsTheScene ()
	{
		Market.paid.Add ("unlock");
		Play.Tap ("SettingsButton");
		Play.Tap ("RestoreButton");
		Assert.True (Shown ("Loading"));
		Play.Wait (2);
		// One "scene intro" comes from Start and the second from the reload after the restore.
		Assert.Equal (2, Said ("scene intro"));
		Assert.False (Shown ("UnlockAll"));
	}

	[Fact]
	public void RestoreWithNothingPaidKeepsTheScene ()
	{
		Play.Tap ("SettingsButton");
		Play.Tap ("RestoreButton");
		Play.Wait (2);
		Assert.Equal (1, Said ("scene intro"));
		Assert.False (Shown ("Loading"));
		Assert.True (Shown ("UnlockAll"));
	}
}

public class MenuTests : GameTest
{
	[Fact]
	public void MenuFadesLockedLevelsAndIsRebuiltWhenTheBalanceChanges ()
	{
		Play.Tap ("Play");
		// Three buttons show. Level3's picture is faded to 0.7, one lock image shows at 0.9, and
		// the other two lock images are disabled.
		var screen = Play.Look ();
		Assert.Equal (3, Count (screen, "LevelButton(Clone)"));
		Assert.Contains ("image level3 alpha 0.7", screen);
		Assert.Equal (1, Count (screen, "image lock alpha 0.9"));
		Assert.Equal (2, Count (screen, "disabled"));
		Market.pays = true;
		Play.Hold ("LevelButton(Clone)#3");
		Play.Wait (2);
		// Once the purchase is paid, all three lock images are disabled.
		Assert.Equal (3, Count (Play.Look (), "image lock alpha 1 disabled"));
	}

	[Fact]
	public void LockedLevelStaysShutAndAFreeOneOpensAndReportsTheExit ()
	{
		Play.Tap ("Play");
		Play.Tap ("LevelButton(Clone)#3");
		Assert.Equal ("levels", Application.loadedLevelName);
		Play.Tap ("LevelButton(Clone)#2");
		Assert.Equal ("level2", Application.loadedLevelName);
		// Three taps, three clicks: the tap on the locked level plays its click even though it
		// stays in the menu.
		Assert.Equal (3, Said ("sound click"));
		Play.Hold ("LevelClose");
		Assert.Contains ("design ExitToLevels 1", GameAnalytics.events);
	}

	[Fact]
	public void HoldPromptShowsOnALockedLevelAndTheHoldBuys ()
	{
		Play.Tap ("Play");
		// Press without Release leaves the button held, so the prompt can be checked mid-press.
		Play.Press (Play.Find ("LevelButton(Clone)#1"));
		Assert.False (Shown ("HoldLabel"));
		Play.Press (Play.Find ("LevelButton(Clone)#3"));
		Assert.True (Shown ("HoldLabel"));
		Play.Release (Play.Find ("LevelButton(Clone)#3"));
		Assert.False (Shown ("HoldLabel"));
		Play.Hold ("LevelButton(Clone)#1");
		Play.Hold ("LevelButton(Clone)#3");
		// The hold on the free level starts no purchase; only the hold on the locked one does.
		Assert.Equal (1, Said ("design PurchaseStarted"));
		Assert.Contains ("design ThreeSecBuy:FromLevels:level3", GameAnalytics.events);
	}

	[Fact]
	public void OwnedUnlockIsNeverBoughtAgainFromTheMenu ()
	{
		Market.pays = true;
		Play.Tap ("Play");
		Play.Hold ("LevelButton(Clone)#3");
		Play.Wait (2);
		Play.Hold ("LevelButton(Clone)#3");
		// After the paid purchase, the second hold starts no new one.
		Assert.Equal (1, Said ("design PurchaseStarted"));
	}

	[Fact]
	public void HandFollowsThePointerAndSlidesBackOnRelease ()
	{
		Play.Drag ("Hand", 5, 5);
		Assert.Equal (1, Said ("trigger Released"));
		Assert.DoesNotContain ("Hand (2, -2, 0)", Play.Look ());
		// Right after release the hand is away from its start at (2, -2); a second later it is
		// back.
		Play.Wait (1);
		Assert.Contains ("Hand (2, -2, 0)", Play.Look ());
	}
}

public class PuzzleTests : GameTest
{
	[Fact]
	public void PieceDroppedOnItsSlotSnapsStaysAndCounts ()
	{
		Open ("level1");
		Play.Drag ("Piece1", -2, 2);
		// After the snap, the second drag leaves the piece on the slot at the slot's scale (2, 2,
		// 1), with one drop sound logged.
		Play.Drag ("Piece1", 4, -4);
		Assert.Contains ("Piece1 (-2, 2, 0) scale (2, 2, 1)", Play.Look ());
		Assert.Equal (1, Said ("sound drop"));
		Assert.Equal (1, Said ("In place = 1"));
	}

	[Fact]
	public void PieceDroppedElsewhereGlidesBackWithTheWrongSound ()
	{
		Open ("level1");
		// (0, 0) overlaps neither slot's area, so the piece goes back to (-2, -3) at scale 1.
		Play.Drag ("Piece1", 0, 0);
		Assert.Equal (1, Said ("sound wrong"));
		Play.Wait (1);
		Assert.Contains ("Piece1 (-2, -3, 0) scale (1, 1, 1)", Play.Look ());
	}

	[Fact]
	public void QuickTapOnAPiecePlaysNoWrongSound ()
	{
		Open ("level1");
		// Tap presses and releases in the same frame, and the game does not treat that as a wrong
		// drop.
		Play.Tap ("Piece1");
		Assert.Equal (0, Said ("sound wrong"));
	}

	[Fact]
	public void SolvedLevelWinsAndGoesOnToTheNext ()
	{
		Open ("level1");
		Solve ();
		Assert.Contains ("progression GAProgressionStatusStart level 0", GameAnalytics.events);
		Assert.Contains ("progression GAProgressionStatusComplete level 0", GameAnalytics.events);
		Assert.Equal (0, Said ("sound win"));
		// The win sound comes 0.6 s after the solve, Final about a second later, and the next
		// level 11 s after that.
		Play.Wait (.6f);
		Assert.Equal (1, Said ("sound win"));
		Assert.False (Shown ("Final"));
		Play.Wait (1);
		Assert.True (Shown ("Final"));
		Assert.False (Shown ("LevelClose"));
		Play.Wait (11);
		Assert.Equal ("level2", Application.loadedLevelName);
	}

	[Fact]
	public void LastLevelGoesBackToTheMenu ()
	{
		Open ("level3");
		Solve ();
		Play.Wait (13);
		Assert.Equal ("levels", Application.loadedLevelName);
	}

	[Fact]
	public void EffectNeverPlaysOverOneStillPlaying ()
	{
		Open ("level1");
		Play.Tap ("Piece1");
		Play.Tap ("Piece2");
		// Drag clips last one second, so the second tap within that second plays no drag sound.
		Assert.Equal (1, Said ("sound drag"));
		Play.Wait (1);
		Play.Tap ("Piece1");
		Assert.Equal (2, Said ("sound drag"));
	}

	[Fact]
	public void ExitPromptShowsWhileHeldAndTheHoldLeavesForTheMenu ()
	{
		Open ("level1");
		Play.Press (Play.Find ("LevelClose"));
		Assert.True (Shown ("ExitLabel"));
		Play.Release (Play.Find ("LevelClose"));
		Assert.False (Shown ("ExitLabel"));
		Play.Hold ("LevelClose");
		Assert.Equal ("levels", Application.loadedLevelName);
	}

	[Fact]
	public void LeavingTheBuyOfferIsReported ()
	{
		Open ("level2");
		// UnlockScreen is inactive, so GameObject.Find cannot reach it; Transform.Find searches
		// the Canvas's children whatever their state.
		GameObject.Find ("Canvas").transform.Find ("UnlockScreen").gameObject.SetActive (true);
		Play.Tap ("ExitOffer");
		Assert.Contains ("design ExitFromBuyOffer", GameAnalytics.events);
		Assert.Equal ("levels", Application.loadedLevelName);
	}
}

public class SettingsTests : GameTest
{
	[Fact]
	public void SoundButtonTogglesTheSettingTheSpriteAndThePause ()
	{
		Play.Tap ("SettingsButton");
		Play.Tap ("SoundButton");
		Assert.Equal (1, PlayerPrefs.GetInt ("musicDisabled"));
		Assert.Contains ("image sound-off", Play.Look ());
		Play.Tap ("SettingsButton");
		// The first SoundButton tap paused the audio, so the second SettingsButton tap plays no
		// click and the count stays 1.
		Assert.Equal (1, Said ("sound click"));
		Play.Tap ("SoundButton");
		Assert.Contains ("image sound-on", Play.Look ());
		Assert.False (AudioListener.pause);
	}

	[Fact]
	public void SoundSettingIsAppliedAtASceneStart ()
	{
		// The setting is stored before the scene change, and the levels scene applies it when it
		// starts.
		PlayerPrefs.SetInt ("musicDisabled", 1);
		Play.Tap ("Play");
		Play.Tap ("SettingsButton");
		Assert.True (AudioListener.pause);
		Assert.Contains ("image sound-off", Play.Look ());
	}

	[Fact]
	public void SettingsOpensWithAClickAndClosesAMomentAfter ()
	{
		Play.Tap ("SettingsButton");
		Assert.True (Shown ("Settings"));
		Assert.Equal (1, Said ("sound click"));
		Play.Tap ("CloseSettings");
		Assert.True (Shown ("Settings"));
		// The popup is still shown right after the tap and is gone 0.15 s later.
		Play.Wait (.15f);
		Assert.False (Shown ("Settings"));
	}
}
