/*
 * Checks the first start's save file, reading it back on a second start in the same folder, and
 * the role unlock rules through Raises.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void FirstStartOpensTheCoverAndSavesRoleZero() {
		Start (accept: false);
		CanvasGroup group = Canvas ("CoverPanel").GetComponent<CanvasGroup> ();
		Assert.True (Canvas ("CoverPanel").activeSelf);
		Assert.Equal (1f, group.alpha);
		Assert.True (group.interactable);
		Assert.Equal (0, Gm.CurState);
		string saved = Saved ();
		// A fresh save has only role 0 unlocked, the terms not accepted and ads on.
		Assert.Contains ("<RolerConfig>1000000000000000</RolerConfig>", saved);
		Assert.Contains ("<isAccept>false</isAccept>", saved);
		Assert.Contains ("<isShowAds>true</isShowAds>", saved);
	}

	[Fact]
	public void ASecondStartReadsWhatTheFirstWrote() {
		Start ();
		Host.Click ("Click_MusicButton");
		Data.curSuger = 7;
		// The data is written before the second Start reads it back.
		GameDataManager.Instance.writeData ();
		Start ();
		Assert.False (Data.isMusic);
		Assert.True (Data.isAccept);
		Assert.Equal (7, Data.curSuger);
	}

	[Fact]
	public void UnlockRulesRaiseTheNewRoleFlag() {
		Start ();
		Assert.Equal ('1', Data.RolerConfig [0]);
		// Candy 20, distance 50, adsTime 5 and removed ads each raise the flag, while 19 and 49 do
		// not. RolerConfig itself stays unchanged.
		Assert.True (Raises (p => p.curSuger = 20));
		Assert.False (Raises (p => p.curSuger = 19));
		Assert.True (Raises (p => p.maxDis = 50));
		Assert.False (Raises (p => p.maxDis = 49));
		Assert.True (Raises (p => p.adsTime = 5));
		Assert.True (Raises (p => p.isShowAds = false));
		Assert.Equal ("1000000000000000", Data.RolerConfig);
		// With rules 1 to 15 replaced by {"E","0"}, even 1000 candy raises nothing.
		for (int i = 1; i < 16; i++) {
			Gm.AllUnlockParam [i] = new string[] { "E", "0" };
		}
		Assert.False (Raises (p => p.curSuger = 1000));
	}

	bool Raises(System.Action<GameDataManager.GameParam> set) {
		// All four values and the flag are reset first, so each case is tested alone.
		Data.curSuger = Data.maxDis = Data.adsTime = 0;
		Data.isShowAds = true;
		Data.hasNew = false;
		set (Data);
		Gm.CheckRolerUnlock ();
		return Data.hasNew;
	}
}
