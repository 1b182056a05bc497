// Boot, the main menu, tutorial, options and choosing a flight.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game from boot through the menus to the start of a flight, using text commands passed
/// to Run (clicks, taps, pref changes, frame steps). It then checks the loaded level, widget state,
/// static Locks, Settings and Game fields, and saved prefs. Restart boots again, so a test can show
/// which values are read back from saved state, such as coins, quality, language and unlocks. Some
/// tests set static fields like Locks.coins or numberOfPlays directly before driving the menus, and
/// the app store double is primed with Fail or Own to choose the store's answer to a click.
/// </summary>
public class MenuTests : PlayerTest
{
	[Fact]
	public void BootBuildsCataloguesReadsSavedStateAndLoadsMainMenu ()
	{
		Assert.Equal("MenuMain", Host.LoadedLevel);
		// Boot has filled the plane name catalogue, and index 22 is checked as one sample entry.
		Assert.Equal("Citation", Locks.planeNames[22]);
		// With no saved quality pref, boot picks the last entry of the quality list, which is the
		// highest level.
		Assert.Equal(QualitySettings.names.Length - 1, QualitySettings.GetQualityLevel());
		// The coin change and the quality pref are both written before Restart, so the asserts
		// that follow show they are read back at boot; one MorePoints click gives 20000 coins.
		Run("click MorePoints", "pref optionquality Low");
		Restart();
		Assert.Equal(20000, Locks.coins);
		Assert.Equal(Quality.Low, Locks.quality);
		// The Low pref maps to quality level 1, not 0.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal("MenuMain", Host.LoadedLevel);
		Run("pref optionquality Highest");
		Restart();
		// The Highest pref is looked up by name and resolves to the index of the iOSHigh entry in
		// the quality names.
		Assert.Equal(System.Array.IndexOf(QualitySettings.names, "iOSHigh"), QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void MainMenuShowsVersionAndTitleAndLeadsOn ()
	{
		Assert.Equal("Version 2.6", Text("Version"));
		Assert.Equal("Island Flight", Text("Title"));
		Run("click Options");
		Assert.Equal("MenuOptions", Host.LoadedLevel);
		Run("click Back", "click Tutorial");
		Assert.Equal("Tutorial", Host.LoadedLevel);
		Run("frames 1");
		Restart();
		// After Restart the main menu hides Ad and shows Company.
		Assert.False(Active("Ad"));
		Assert.True(Active("Company"));
		Run("click Website", "click RateLink");
		// Website and RateLink both open store pages through OpenURL, and the host records each
		// call in Log, so the asserts match the exact addresses.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Sample%20Studio", Log);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.examplegames.airplaneflyhawaii", Log);
		Run("click Play");
		Assert.Equal("MenuEnvironment", Host.LoadedLevel);
		Restart();
		// Quit loads no level and only sets the host's quit flag.
		Run("click Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ChangeLanguageSavesTheNextLanguageAndLabelsRereadTheirTerms ()
	{
		// ChangeLanguage moves to the next entry of Locks.languages, saves it under optionlanguage
		// and relabels at once; from the first language the next one is German.
		Run("click ChangeLanguage");
		Assert.Equal("German", PlayerPrefs.GetString("optionlanguage"));
		Assert.Equal("Inselflug", Text("Title"));
		Restart();
		Assert.Equal("Inselflug", Text("Title"));
		// German is index 1, so Length - 1 more clicks wrap around to index 0. For example, with
		// three languages the clicks go 1 to 2, then 2 to 0.
		for (int i = 1; i < Locks.languages.Length; i++)
			Run("click ChangeLanguage");
		Assert.Equal(Locks.languages[0], PlayerPrefs.GetString("optionlanguage"));
		Assert.Equal("Island Flight", Text("Title"));
	}

	[Fact]
	public void RestoreWaitsThenShowsFinishedAndCloseReenablesTheMenu ()
	{
		// Restore shows PleaseWait and disables the menu buttons until the store answers.
		Run("click Restore");
		Assert.True(Active("PleaseWait"));
		Assert.False(Get<UIButton>("Play").isEnabled);
		// The finished alert appears between 290 and 310 frames after the click, and the two frame
		// steps bracket that moment.
		Run("frames 290");
		Assert.False(Active("RestoreFinished"));
		Run("frames 20");
		Assert.False(Active("PleaseWait"));
		Assert.True(Active("RestoreFinished"));
		Run("click RestoreFinishedOk");
		Assert.False(Active("RestoreFinished"));
		Assert.True(Get<UIButton>("Play").isEnabled);
	}

	[Fact]
	public void RestoreFailureShowsTheFailedAlertAndOkReenablesTheMenu ()
	{
		// A failing store skips the wait: the failed alert shows right after the click and
		// PleaseWait is not shown.
		AppStore.Fail("Network down");
		Run("click Restore");
		Assert.True(Active("RestoreFailed"));
		Assert.False(Active("PleaseWait"));
		Run("click RestoreFailedOk");
		Assert.False(Active("RestoreFailed"));
		Assert.True(Get<UIButton>("Play").isEnabled);
	}

	[Fact]
	public void DebugPointsAndLocksChangeCoinsAndUnlocks ()
	{
		// Each MorePoints click adds 20000, and the total is written both to the coins pref and to
		// Locks.coins.
		Run("click MorePoints", "click MorePoints");
		Assert.Equal("Points: 40000", Text("DebugPoints"));
		Assert.Equal(40000, PlayerPrefs.GetInt("coins"));
		Assert.Equal(40000, Locks.coins);
		// Three LessPoints clicks from 40000 end at 0, not below it.
		Run("click LessPoints", "click LessPoints", "click LessPoints");
		Assert.Equal("Points: 0", Text("DebugPoints"));
		Assert.Equal(0, Locks.coins);
		// Tapping the UnlockAllText label unlocks the full game, hides the label and frees plane
		// 2, which is locked at boot.
		Run("tap UnlockAllText");
		Assert.True(Locks.fullgameUnlocked);
		Assert.False(Active("UnlockAllText"));
		Assert.False(Locks.IsLocked(2));
		// Reset clears the coins, locks environment 1 and plane 2 again, and deletes the
		// fullgameunlocked key instead of storing a false value.
		Run("click MorePoints", "click MorePoints", "click MorePoints", "click Reset");
		Assert.Equal(0, Locks.coins);
		Assert.True(Locks.IsEnvLocked(1));
		Assert.False(Locks.fullgameUnlocked);
		Assert.True(Locks.IsLocked(2));
		Assert.False(PlayerPrefs.HasKey("fullgameunlocked"));
		Run("click UnlockAll");
		Assert.True(Locks.fullgameUnlocked);
		// Tapping ResetPreferencesText undoes the full-game unlock as well.
		Run("tap ResetPreferencesText");
		Assert.False(Locks.fullgameUnlocked);
	}

	[Fact]
	public void TutorialShowsScreensInTurnAndRelabelsTheLastButton ()
	{
		// One frame is stepped after the tutorial loads, before its screens are checked.
		Run("click Tutorial", "frames 1");
		Assert.True(Active("Screen1"));
		Assert.False(Active("Screen2"));
		Run("click Next");
		Assert.True(Active("Screen2"));
		Assert.Equal("Next", Text("Next"));
		Run("click Next");
		Assert.True(Active("Screen3"));
		// On the last screen the Next button reads Done, and its click returns to the main menu.
		Assert.Equal("Done", Text("Next"));
		Run("click Next");
		Assert.Equal("MenuMain", Host.LoadedLevel);
	}

	[Fact]
	public void OptionsAreThePrefsThatTheFlightReads ()
	{
		// Each option is stored as a pref while the options menu is open, and the flight reads all
		// of them when it starts.
		Run("click Options", "pref optionhelps off", "pref optionsound off", "pref optionwarp 2x", "pref optiondifficulty hard", "pref optionjoystick reversed", "click Back");
		Assert.Equal("MenuMain", Host.LoadedLevel);
		Fly();
		var settings = Get<Settings>("Settings");
		Assert.False(settings.helpsOn);
		Assert.False(settings.soundOn);
		// Sound off also pauses the global AudioListener, not only the Settings flag.
		Assert.True(AudioListener.pause);
		Assert.True(settings.hardDifficulty);
		Assert.True(settings.joystickReversed);
		// With the 2x warp pref saved, the Warp1x control is the one shown when the flight starts.
		Assert.True(Active("Warp1x"));
		Assert.Equal(3000, Plane.minimumAirspeed);
	}

	[Fact]
	public void EnvironmentUnlockedLoadsPlanesAndLockedOpensTheUnlockAlert ()
	{
		// Dusk is locked at boot, so clicking it opens the unlock alert on the same level and
		// disables the other environment buttons until Cancel.
		Run("click Play", "click dusk");
		Assert.Equal("MenuEnvironment", Host.LoadedLevel);
		Assert.True(Active("UnlockAlert"));
		Assert.Equal("Unlock Dusk", Text("UnlockTitle"));
		// StartsWith limits the check to the cost sentence, which is 50,000 points for dusk.
		Assert.StartsWith("Unlock it with 50,000 points", Text("UnlockDescription"));
		Assert.False(Get<UIButton>("day").isEnabled);
		Run("click Cancel");
		Assert.False(Active("UnlockAlert"));
		Assert.True(Get<UIButton>("day").isEnabled);
		Run("click day");
		Assert.Equal("MenuPlane", Host.LoadedLevel);
		// Choosing an unlocked environment saves its name under optionenvironment before the plane
		// menu loads.
		Assert.Equal("day", PlayerPrefs.GetString("optionenvironment"));
	}

	[Fact]
	public void EnvironmentLocksFollowCoinsAndPurchases ()
	{
		// Environment 1 is locked when there are no coins, while environment 4 is open from the
		// start.
		Assert.True(Locks.IsEnvLocked(1));
		Assert.False(Locks.IsEnvLocked(4));
		// 50000 coins open environment 1 but not environment 2, so each environment has its own
		// coin threshold.
		Locks.coins = 50000;
		Assert.False(Locks.IsEnvLocked(1));
		Assert.True(Locks.IsEnvLocked(2));
		// A lock status of 0 opens environment 2 whatever the coin count.
		Locks.envLockStatus[2] = 0;
		Assert.False(Locks.IsEnvLocked(2));
	}

	[Fact]
	public void PlaneMenuLaysOutPagesAndLoadsTheMissionMenu ()
	{
		Run("click Play", "click day");
		Assert.Equal(21, Get<MenuPlane>("MenuPlane").planeButtons.Length);
		var first = Get<UITexture>("Cessna182S");
		var second = Get<UITexture>("F35");
		// In the layout the first button's left inset is 25, the gap to the next button equals
		// that inset, and each button is as tall as it is wide.
		Assert.Equal(25, first.leftAnchor.absolute);
		Assert.Equal(second.leftAnchor.absolute - first.rightAnchor.absolute, first.leftAnchor.absolute);
		Assert.Equal(first.rightAnchor.absolute - first.leftAnchor.absolute, first.topAnchor.absolute - first.bottomAnchor.absolute);
		Assert.True(Active("F35Lock"));
		Assert.False(Active("Cessna182SLock"));
		// Page2 swaps which plane buttons are visible, and picking a plane saves the current page
		// under Page, which is 2 here.
		Run("click Page2");
		Assert.True(Active("TwinOtter"));
		Assert.False(Active("Cessna182S"));
		Run("click TwinOtter");
		Assert.Equal("MenuMission", Host.LoadedLevel);
		Assert.Equal("TwinOtter", Settings.planeName);
		Assert.Equal(2, PlayerPrefs.GetInt("Page"));
	}

	[Fact]
	public void LockedPlaneOpensTheUnlockAlertWithCostAndName ()
	{
		// F35 costs 150,000 points and is titled F-35; while the alert is open the other plane
		// buttons are disabled.
		Run("click Play", "click day", "click F35");
		Assert.True(Active("UnlockAlert"));
		Assert.Equal("Unlock F-35", Text("UnlockTitle"));
		Assert.StartsWith("Unlock it with 150,000 points", Text("UnlockDescription"));
		Assert.False(Get<UIButton>("Cessna182S").isEnabled);
		Run("click Cancel");
		Assert.True(Get<UIButton>("Cessna182S").isEnabled);
		Assert.Equal("MenuPlane", Host.LoadedLevel);
	}

	[Fact]
	public void PlaneLocksFollowCoinsStatusAndFullGame ()
	{
		// Index -1 counts as unlocked, and plane 36 is locked when there are no coins.
		Assert.False(Locks.IsLocked(-1));
		Assert.True(Locks.IsLocked(36));
		// 15000 coins open plane 36 but not plane 32.
		Locks.coins = 15000;
		Assert.False(Locks.IsLocked(36));
		Assert.True(Locks.IsLocked(32));
		// Status 4 opens plane 32, status 0 opens plane 2, and the full-game flag opens plane 38.
		Locks.planeLockStatus[32] = 4;
		Assert.False(Locks.IsLocked(32));
		Locks.planeLockStatus[2] = 0;
		Assert.False(Locks.IsLocked(2));
		Locks.fullgameUnlocked = true;
		Assert.False(Locks.IsLocked(38));
	}

	[Fact]
	public void RateAlertShowsOnceForTheFirstPlaneAfterTwoPlays ()
	{
		// With numberOfPlays at 2 on a fresh state, picking a plane opens RateAlert and saves
		// rate_shown as 1.
		Locks.numberOfPlays = 2;
		Run("click Play", "click day", "click Cessna182S");
		Assert.True(Active("RateAlert"));
		Assert.Equal(1, PlayerPrefs.GetInt("rate_shown"));
		// RateYes opens the store page and then goes on to the mission menu.
		Run("click RateYes");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.examplegames.airplaneflyhawaii", Log);
		Assert.Equal("MenuMission", Host.LoadedLevel);
		Run("click Mission1");
		Assert.Equal(2, Locks.numberOfPlays);
		Restart();
		// After Restart with 3 plays, the plane click goes straight to the mission menu without
		// the alert.
		Locks.numberOfPlays = 3;
		Run("click Play", "click day", "click Cessna182S");
		Assert.Equal("MenuMission", Host.LoadedLevel);
	}

	[Fact]
	public void MissionButtonSetsTheDestinationAndRewardAndLoadsTheFlight ()
	{
		// missionReward is zeroed first, so the 100 seen after the click comes from the Mission2
		// button.
		Game.missionReward = 0;
		Run("click Play", "click day", "click Cessna182S", "click Mission2");
		Assert.Equal("Game", Host.LoadedLevel);
		// Mission2 from a fresh start sets both the takeoff and the destination airport to 2, and
		// saves plays as 1.
		Assert.Equal(2, Game.destinationAirport);
		Assert.Equal(100, Game.missionReward);
		Assert.Equal(2, Game.takeoffAirport);
		Assert.Equal(1, PlayerPrefs.GetInt("plays"));
	}

	[Fact]
	public void MissionMenuShowsTheChosenPlanesLockUntilItIsUnlocked ()
	{
		Run("click Play", "click day", "click TestPlane");
		Assert.Equal("MenuMission", Host.LoadedLevel);
		// The chosen plane's lock is shown on the mission menu, and clicking it opens the unlock
		// alert titled F-16.
		Assert.True(Active("PlaneLock"));
		Run("click PlaneLock");
		Assert.Equal("Unlock F-16", Text("UnlockTitle"));
		Assert.False(Get<UIButton>("Mission1").isEnabled);
		// With nothing owned, the store cancels the purchase; the alert closes and the missions
		// are enabled again, but the lock stays.
		Run("click PurchasePlane");
		Assert.Contains("PurchaseCancelled called with error: User cancelled", Log);
		Assert.False(Active("UnlockAlert"));
		Assert.True(Active("PlaneLock"));
		Assert.True(Get<UIButton>("Mission1").isEnabled);
		// Once the store owns the F-16 item, the same purchase removes the lock.
		AppStore.Own("com.ixranor.airplaneflyhawaii.f16");
		Run("click PlaneLock", "click PurchasePlane");
		Assert.False(Active("PlaneLock"));
		Assert.True(Get<UIButton>("Mission1").isEnabled);
	}
}
