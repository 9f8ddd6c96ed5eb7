/*
 * Plays runs with key presses, taps and waits after fixing the map's item odds, then checks the
 * road index, object positions, the over panel, saved data and the power-up states. Jump and Miss
 * read the next cube's lane through Host.Step, so each move lands on the road or leaves it as the
 * test needs. Odds is called before Play or Restart so the odds are in place when the map is used.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTest {
	/// <summary>
	/// The four values are written straight to MapManager. The tests give one kind 1 and the others
	/// 0, or all 0 for a bare road.
	/// </summary>
	void Odds(float trap, float suger, float fly, float super) {
		Map.TrapOdds = trap;
		Map.SugerOdds = suger;
		Map.FlyOdds = fly;
		Map.SuperOdds = super;
	}

	[Fact]
	public void KeysAndTapsJumpAlongTheRoadAndTheCameraFollows() {
		Start ();
		Odds (0, 0, 0, 0);
		Play ();
		Assert.Equal (1, Gm.CurState);
		Assert.True (Gm.IsStart);
		Assert.True (Gm.TipPanel.activeSelf);
		// The first cube carries a Tip child while the tip panel shows, and the first jump removes
		// both.
		Assert.Equal ("Tip", Map.transform.Find ("Cube_1").GetChild (0).name);
		Jump ("down");
		Host.Wait (1);
		Assert.False (Gm.TipPanel.activeSelf);
		Assert.Equal (0, Map.transform.Find ("Cube_1").childCount);
		Jumps (9);
		// Tap positions 0.1, 0.9 and 0.5 of the screen pick the left, right and middle lanes.
		for (int i = 0; i < 12; i++) {
			string step = Host.Step (Map.CurIndex + 1);
			Host.Tap (step == "L" ? 0.1f : (step == "R" ? 0.9f : 0.5f));
			Host.Wait (0.5f);
		}
		for (int i = 0; i < 3; i++) {
			string step = Host.Step (Map.CurIndex + 1);
			Host.Key (step == "L" ? "left" : (step == "R" ? "right" : "down"));
			Host.Wait (0.5f);
		}
		// 1 + 9 + 12 + 3 = 25 jumps, one cube each.
		Assert.Equal (25, Map.CurIndex);
		Host.Wait (2);
		Vector3 cube = Map.transform.Find ("Cube_25").position;
		Assert.Equal (cube, Gm.RolerContent.transform.position);
		// The camera x is checked to one decimal place, four units past the cube. The shadow x is
		// checked to three places, directly under it.
		Assert.Equal (cube.x + 4f, Gm.MCamera.transform.position.x, 1);
		Assert.Equal (cube.x, Gm.Shadow.transform.position.x, 3);
		Assert.False (Canvas ("OverPanel").activeSelf);
	}

	[Fact]
	public void CandyIsBankedAtGameOverAndTheOverPanelLeadsOn() {
		Start ();
		// With candy odds 1, eight jumps then a miss show 8 as the distance and 3 as the candy.
		// The candy is banked into curSuger and maxDis is saved.
		Odds (0, 1, 0, 0);
		Play ();
		Jumps (8);
		Miss ();
		Assert.True (Canvas ("OverPanel").activeSelf);
		Assert.Equal ("8", OverText ("DisText"));
		Assert.Equal ("3", OverText ("SugerText"));
		Assert.Equal (3, Data.curSuger);
		Assert.Equal (8, Data.maxDis);
		Assert.Contains ("<maxDis>8</maxDis>", Saved ());

		// Restart begins again at cube 0, Home returns to cover state 0, and Roler opens the
		// selection in state 3.
		Host.Click ("Click_Restart");
		Host.Wait (2);
		Assert.False (Canvas ("OverPanel").activeSelf);
		Assert.Equal (1, Gm.CurState);
		Assert.True (Gm.IsStart);
		Assert.Equal (0, Map.CurIndex);
		Miss ();
		Host.Click ("Click_Home");
		Host.Wait (2);
		Assert.True (Canvas ("CoverPanel").activeSelf);
		Assert.Equal (0, Gm.CurState);
		Play ();
		Miss ();
		Host.Click ("Click_Roler");
		Host.Wait (3);
		Assert.Equal (3, Gm.CurState);
		Assert.True (Cover.SelectPanel.activeSelf);
	}

	[Fact]
	public void ATrapBouncesIntoAForcedJumpThatLands() {
		Start ();
		// With trap odds 1, cube 6 holds a trap. Jumping onto it carries the role on to cube 7 and
		// leaves the trap in place.
		Odds (1, 0, 0, 0);
		Play ();
		Jumps (5);
		Assert.Equal ("Trap", Host.Item (6));
		Jump ();
		Host.Wait (1);
		Assert.Equal (7, Map.CurIndex);
		Assert.Equal (Map.transform.Find ("Cube_7").position, Gm.RolerContent.transform.position);
		Assert.True (Gm.IsStart);
		Assert.Equal ("Trap", Host.Item (6));
	}

	[Fact]
	public void AFlightLandsFlyReadyCubesOn() {
		Start ();
		// The flight ends FlyCount cubes past cube 6 with the role on that cube, and maxFly
		// becomes 1.
		Odds (0, 0, 1, 0);
		Play ();
		Jumps (6);
		Assert.True (Gm.IsFly);
		Host.Wait (3);
		Assert.False (Gm.IsFly);
		Assert.Equal (6 + Map.FlyCount, Map.CurIndex);
		Assert.Equal (Map.transform.Find ("Cube_" + Map.CurIndex).position, Gm.RolerContent.transform.position);
		Assert.Equal (1, Data.maxFly);
	}

	[Fact]
	public void AGiantGrowsCrushesTrapsForTwoCandiesAndShrinksInTime() {
		Start ();
		Odds (0, 0, 0, 1);
		Play ();
		Jumps (6);
		Host.Wait (2);
		Assert.True (Gm.IsSuper);
		Transform role = Gm.RolerContent.transform.Find ("Roler0(Clone)");
		Assert.Equal (Gm.RoleSize_Super, role.localScale.x, 3);

		// A 2 s giant time still shows a giant at 1.5 s and the default size by 3 s.
		Gm.SuperTimeMax = 2f;
		Host.Wait (1.5f);
		Assert.True (Gm.IsSuper);
		Host.Wait (1.5f);
		Assert.False (Gm.IsSuper);
		Assert.Equal (Gm.RoleSize_Def, role.localScale.x, 3);

		Miss ();
		Odds (1, 0, 0, 0);
		Host.Click ("Click_Restart");
		Host.Wait (2);
		Jumps (5);
		// A forced giant crushes the trap on cube 6 and stops there. The crush counts as 2 candies
		// on the over panel.
		Gm.IsSuper = true;
		Jump ();
		Host.Wait (1);
		Assert.Null (Host.Item (6));
		Assert.Equal (6, Map.CurIndex);
		Miss ();
		Assert.Equal ("2", OverText ("SugerText"));

		// A flight taken before the giant has grown ends the giant at its own size.
		Odds (0, 0, 0, 1);
		Host.Click ("Click_Restart");
		Host.Wait (2);
		// Giant odds hold for the restart and flight odds for the jumps that follow.
		Odds (0, 0, 1, 0);
		Jumps (17);
		Host.Wait (3);
		Assert.False (Gm.IsSuper);
		Assert.Equal (Gm.RoleSize_Def, Gm.RolerContent.transform.Find ("Roler0(Clone)").localScale.x, 3);
	}
}
