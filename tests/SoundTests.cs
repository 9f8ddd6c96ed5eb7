/*
 * Checks the music and sound lines printed during runs, the sound switch, and the escape key per
 * version.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest {
	[Fact]
	public void JumpsPlayTheRoleSoundAndARunPlaysTheTheme() {
		Start ();
		// Role 1 is unlocked and selected so that its jump sound plays. The music stops only after
		// the miss.
		Data.RolerConfig = "1100000000000000";
		Data.curRoler = 1;
		Play ();
		Assert.Contains ("[music] BGM_Hallow 0.5 loop", Output.ToString ());
		Jump ();
		Assert.Contains ("[sound] Jump_Man 0.6", Output.ToString ());
		Assert.DoesNotContain ("[music] stop", Output.ToString ());
		Miss ();
		Host.Wait (2);
		Assert.Contains ("[music] stop", Output.ToString ());
	}

	[Fact]
	public void SoundOffPlaysNothing() {
		Start ();
		Host.Click ("Click_SoundButton");
		Play ();
		// The output is cleared after Play so only the two jumps are checked.
		Output.GetStringBuilder ().Clear ();
		Jump ();
		Jump ();
		Assert.DoesNotContain ("[sound]", Output.ToString ());
	}

	[Fact]
	public void TheBackKeyQuitsOnlyWhereTheStoreVersionListensForIt() {
		Start ();
		// PC ignores escape, while Google requests a quit.
		Host.Key ("escape");
		Assert.False (Application.quitRequested);
		Start (GameManager.VersionType.Google);
		Host.Key ("escape");
		Assert.True (Application.quitRequested);
	}
}
