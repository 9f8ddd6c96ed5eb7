/*
 * Drives the cover screen through Host clicks and timed waits, then checks panel visibility,
 * button sprites, the saved GameData.xml and the console output. Each test calls GameTest.Start,
 * which builds the scene in the test's own save folder. The tests cover accepting the terms, the
 * item, setup, staff and privacy menus, and role selection with unlocking, buying candy and
 * starting a run from the selection panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoverTests : GameTest {
	[Fact]
	public void TermsKeepSoundOffUntilAccepted() {
		// Until the terms are accepted, the panel stays up and sound stays off. The second Start
		// reuses the same save folder, so the acceptance written by the first start keeps the
		// panel hidden and sound on.
		Start (accept: false);
		Assert.True (Cover.SafePanel.activeSelf);
		Assert.False (Data.isSound);
		Host.Click ("Click_Accept");
		Assert.True (Data.isSound);
		Assert.False (Cover.SafePanel.activeSelf);
		Start (accept: false);
		Assert.False (Cover.SafePanel.activeSelf);
		Assert.True (Data.isSound);
	}

	[Fact]
	public void MenuSetupStaffAndPrivacy() {
		Start ();
		Host.Click ("Click_ShowItem");
		// The one-second wait lets the menu finish opening before the role button is checked.
		Host.Wait (1);
		Assert.True (Cover.RolerButton.activeSelf);
		Host.Click ("Click_SetupButton");
		Assert.True (Cover.MusicButton.activeSelf);
		Host.Click ("Click_MusicButton");
		Host.Click ("Click_SoundButton");
		// Music then sound are switched off, as the saved XML below confirms, and the music button
		// then shows Music_N.
		Assert.Equal (Cover.Music_N, Cover.MusicButton.GetComponent<Image> ().sprite);
		// Closed and opened again at once, the setup menu and then the item menu stay shown.
		Host.Click ("Click_SetupButton");
		// At 0.2 s the second click lands while the setup menu is still closing.
		Host.Wait (0.2f);
		Host.Click ("Click_SetupButton");
		Host.Wait (1);
		Assert.True (Cover.MusicButton.activeSelf);
		string saved = Saved ();
		Assert.Contains ("<isMusic>false</isMusic>", saved);
		Assert.Contains ("<isSound>false</isSound>", saved);
		Host.Click ("Click_StaffButton");
		Assert.True (Cover.StaffPanel.activeSelf);
		Host.Click ("Click_StaffPanel");
		Assert.False (Cover.StaffPanel.activeSelf);
		// Only the start of the "[open]" line that the host prints is checked.
		Host.Click ("Click_SafeUrl");
		Assert.Contains ("[open] https://", Output.ToString ());
		// Closing the item menu also hides the setup menu's buttons.
		Host.Click ("Click_ShowItem");
		Host.Wait (1);
		Assert.False (Cover.RolerButton.activeSelf);
		Assert.False (Cover.MusicButton.activeSelf);
		Host.Click ("Click_ShowItem");
		Host.Wait (1);
		Host.Click ("Click_SetupButton");
		Host.Wait (1);
		// Two item-menu clicks 0.1 s apart with the setup menu open are expected to leave the role
		// button fully opaque and the setup menu closed.
		Host.Click ("Click_ShowItem");
		Host.Wait (0.1f);
		Host.Click ("Click_ShowItem");
		Host.Wait (1);
		Assert.Equal (1f, Cover.RolerButton.GetComponent<Image> ().color.a);
		Assert.False (Cover.MusicButton.activeSelf);
	}

	[Fact]
	public void RoleSelectionUnlocksSelectsAndPlays() {
		Start ();
		// With 60 candy, unlocking role 1 takes the count to 40. Role 6 stays locked and the count
		// stays at 40. With ads off, role 5 unlocks and role 3 stays locked, matching its "0/50"
		// jump progress text.
		Data.curSuger = 60;
		Host.Click ("Click_RolerButton");
		Host.Wait (2);
		Assert.Equal (3, Gm.CurState);
		Assert.True (Cover.SelectPanel.activeSelf);
		// There is one entry per role, one for each character of RolerConfig.
		Assert.Equal (16, Cover.Select_RolerContent.transform.childCount);
		Assert.Equal ("jumped\n0/50", Under (Cover.Select_RolerContent, "3/Text").GetComponent<Text> ().text);
		Assert.Equal ("SELECT", Under (Cover.Select_RolerContent, "0/Text").GetComponent<Text> ().text);

		Host.Click ("Click_RolerByView", "1");
		Assert.Equal ('1', Data.RolerConfig [1]);
		Assert.Equal (40, Data.curSuger);
		Host.Click ("Click_RolerByView", "6");
		Assert.Equal ('0', Data.RolerConfig [6]);
		Assert.Equal (40, Data.curSuger);
		Data.isShowAds = false;
		Host.Click ("Click_RolerByView", "5");
		Assert.Equal ('1', Data.RolerConfig [5]);
		Host.Click ("Click_RolerByView", "3");
		Assert.Equal ('0', Data.RolerConfig [3]);

		// Clicking an unlocked role selects it. The choice is saved, and the role's clone is added
		// last under the cover's Roler.
		Host.Click ("Click_RolerByView", "1");
		Assert.Equal (1, Data.curRoler);
		Assert.Contains ("<curRoler>1</curRoler>", Saved ());
		Transform coverRole = Gm.transform.Find ("Cover(Clone)/Roler");
		Assert.Equal ("Roler1(Clone)", coverRole.GetChild (coverRole.childCount - 1).name);

		// Each BuySuger click flips the candy button between Suger_N and Suger_Y.
		Host.Click ("Click_BuySuger");
		Host.Wait (1);
		Assert.Equal (Cover.Suger_N, Cover.SugerBugButton.GetComponent<Image> ().sprite);
		Host.Click ("Click_BuySuger");
		Host.Wait (1);
		Assert.Equal (Cover.Suger_Y, Cover.SugerBugButton.GetComponent<Image> ().sprite);

		// Leaving the selection returns to cover state 0, where the selected role's jump sound is
		// printed.
		Host.Click ("Click_ShowItem");
		Host.Wait (2);
		Assert.Equal (0, Gm.CurState);
		Host.Wait (2);
		Assert.Contains ("[sound] Jump_Man 0.6", Output.ToString ());
		Host.Click ("Click_RolerButton");
		Host.Wait (2);
		// Played with the buy-candy panel in view, then back to the selection from the over panel.
		Host.Click ("Click_BuySuger");
		Host.Wait (1);
		// Play is pressed while the candy panel is open. The run still starts with role 1.
		Host.Click ("Click_SelectTapPlay");
		Host.Wait (5);
		Assert.Equal (1, Gm.CurState);
		Assert.True (Gm.IsStart);
		Assert.Equal ("Roler1(Clone)", Gm.RolerContent.transform.GetChild (Gm.RolerContent.transform.childCount - 1).name);
		Miss ();
		// From the over panel, Roler leads back to the selection, and picking role 1 there starts
		// a new run.
		Host.Click ("Click_Roler");
		Host.Wait (3);
		Host.Click ("Click_RolerByView", "1");
		Host.Wait (5);
		Assert.Equal (1, Gm.CurState);
	}
}
