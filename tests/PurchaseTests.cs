// Purchases and the store answers, through Locks, the store classes and the app store.
using UnityEngine;
using Xunit;

/// <summary>
/// Covers purchases from the lock alerts through the app store double and back into Locks and the
/// saved prefs. Each test primes the store with Own, Fail or Unsupported before a purchase click,
/// and the store's answer picks the branch: unlock and save, an already-owned alert, an error
/// alert, or a cancel that only closes the alert. Restore and Reset are checked for what they write
/// and for what survives Restart.
/// </summary>
public class PurchaseTests : PlayerTest
{
	/// <summary>
	/// Store items for plane 2 (F35) and environment 1 (dusk), as the asserts below pair them.
	/// </summary>
	const string F35 = "com.ixranor.airplaneflyhawaii.f35", Dusk = "com.ixranor.airplaneflyhawaii.dusk";

	[Fact]
	public void UnpaidPurchaseEndsCancelledAndReenablesTheMenu ()
	{
		// With nothing owned, the store reports a user cancel; the plane stays locked and no
		// planelock_2 pref is written.
		Run("click Play", "click day", "click F35", "click PurchasePlane");
		Assert.Contains("PurchaseCancelled called with error: User cancelled", Log);
		Assert.False(Active("UnlockAlert"));
		Assert.False(Active("PleaseWait"));
		Assert.True(Get<UIButton>("Cessna182S").isEnabled);
		Assert.True(Locks.IsLocked(2));
		Assert.False(PlayerPrefs.HasKey("planelock_2"));
	}

	[Fact]
	public void OwnedPurchasesUnlockAndSaveThePlaneEnvironmentOrFullGame ()
	{
		AppStore.Own(F35);
		AppStore.Own(Dusk);
		AppStore.Own(Locks.FullgameSKU);
		// Buying dusk saves 0 under environmentlock_1 and hides its lock, and buying F35 does the
		// same for plane 2 and sets somethingBought.
		Run("click Play", "click dusk", "click PurchaseEnvironment");
		Assert.False(Locks.IsEnvLocked(1));
		Assert.Equal(0, PlayerPrefs.GetInt("environmentlock_1"));
		Assert.False(Active("duskLock"));
		Run("click dusk", "click F35", "click PurchasePlane");
		Assert.False(Locks.IsLocked(2));
		Assert.Equal(0, PlayerPrefs.GetInt("planelock_2"));
		Assert.False(Active("F35Lock"));
		Assert.True(Locks.somethingBought);
		// The full game is saved as 1 under fullgameunlocked, and all three unlocks are read back
		// after Restart.
		Run("click F16", "click PurchaseFullGame");
		Assert.True(Locks.fullgameUnlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("fullgameunlocked"));
		Restart();
		Assert.False(Locks.IsLocked(2));
		Assert.False(Locks.IsEnvLocked(1));
		Assert.True(Locks.fullgameUnlocked);
	}

	[Fact]
	public void AlreadyOwnedFailedAndCancelledErrorsTakeTheirOwnBranches ()
	{
		// An error whose text says Already Owned still unlocks the plane and shows
		// PurchasedAlready, while a network error shows IapError.
		AppStore.Fail("7:Item Already Owned");
		Run("click Play", "click day", "click F35", "click PurchasePlane");
		Assert.False(Locks.IsLocked(2));
		Assert.True(Active("PurchasedAlready"));
		AppStore.Fail("Network down");
		Run("click PurchasedAlreadyOk", "click F16", "click PurchasePlane");
		Assert.True(Active("IapError"));
		// An error mentioning User cancelled is handled as a cancel, not as an error alert.
		AppStore.Fail("User cancelled by the store");
		Run("click IapErrorOk", "click F16", "click PurchasePlane");
		Assert.False(Active("IapError"));
		Assert.Contains("PurchaseCancelled called with error: User cancelled by the store", Log);
		AppStore.Unsupported();
		Run("click F16", "click PurchasePlane");
		Assert.True(Active("IapError"));
	}

	[Fact]
	public void RestoreUnlocksWhatTheStoreOwnsAndNothingWhenUnpaid ()
	{
		// A restore with nothing owned still finishes after the wait, but it unlocks nothing.
		Run("click Restore", "frames 310");
		Assert.True(Active("RestoreFinished"));
		Assert.True(Locks.IsLocked(2));
		Assert.False(Locks.somethingBought);
		Restart();
		AppStore.Own(F35);
		AppStore.Own(Dusk);
		// When the store owns both items, restore unlocks them and saves plane 2 as 0 right after
		// the click, with no frames stepped.
		Run("click Restore");
		Assert.False(Locks.IsLocked(2));
		Assert.False(Locks.IsEnvLocked(1));
		Assert.Equal(0, PlayerPrefs.GetInt("planelock_2"));
	}

	[Fact]
	public void SavedLocksStoreStatusFourAsUnlockedAndRestoreResetsThem ()
	{
		// SaveToPrefs writes status 4 as 0 and a plane still locked as 1. After Restart plane 5
		// reads 0 and somethingBought is set, and Reset puts plane 5 back to 1.
		Locks.planeLockStatus[5] = 4;
		Run("send Locks SaveToPrefs");
		Assert.Equal(0, PlayerPrefs.GetInt("planelock_5"));
		Assert.Equal(1, PlayerPrefs.GetInt("planelock_7"));
		Restart();
		Assert.Equal(0, Locks.planeLockStatus[5]);
		Assert.True(Locks.somethingBought);
		Run("click Reset");
		Assert.Equal(1, Locks.planeLockStatus[5]);
		Assert.False(Locks.somethingBought);
	}
}
