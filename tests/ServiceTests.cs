/*
 * Checks how each VersionType answers store and game-service actions, through the "[popup]" and
 * "[game service]" lines printed to the console. GameTest.Start clears the service singletons
 * first, so each version begins with fresh services.
 */
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest {
	[Fact]
	public void GoogleCandyPurchaseIsCanceledUntilPaid() {
		Start (GameManager.VersionType.Google);
		Host.Click ("Click_RolerButton");
		Host.Wait (2);
		Host.Click ("Click_BuySuger");
		Host.Wait (1);
		// On Google, a purchase before Pay is canceled, the candy stays at 0 and the buy panel
		// stays usable.
		Host.Click ("Click_Buy_A");
		Assert.Contains ("[popup] Purchase canceled.", Output.ToString ());
		Assert.Equal (0, Data.curSuger);
		Assert.True (Cover.Select_BuySugerContent.GetComponent<CanvasGroup> ().interactable);

		// After Pay, the next purchase adds 300 to both current and most candy, and 300Candy does
		// not read as purchased afterward.
		BillingServerManager.Instance.Pay ();
		Host.Click ("Click_Buy_A");
		Host.Wait (1);
		Assert.Equal (300, Data.curSuger);
		Assert.Equal (300, Data.maxSuger);
		Assert.False (BillingServerManager.Instance.IsProductPurchased ("300Candy"));

		// Remove-ads is canceled again, making two cancels in all, and ads stay on.
		Host.Click ("Click_RemoveAds");
		Assert.Equal (2, Count ("Purchase canceled."));
		Assert.True (Data.isShowAds);
		Host.Click ("Click_Restore");
		Assert.Contains ("You have not purchased any products", Output.ToString ());
	}

	[Fact]
	public void DesktopAndBetaVersionsAnswerWithNotices() {
		// The PC version answers each of the four clicks with a notice, and Taptap answers the
		// candy button with its own.
		Start ();
		Host.Click ("Click_RemoveAds");
		Host.Click ("Click_Restore");
		Host.Click ("Click_Buy_A");
		Host.Click ("Click_AchievementsButton");
		Assert.Contains ("[popup] Beta version can not Remove ads", Output.ToString ());
		Assert.Contains ("[popup] Beta version can not restore", Output.ToString ());
		Assert.Contains ("[popup] No internet connection", Output.ToString ());
		Assert.Contains ("[popup] PC version can't unlock achievements", Output.ToString ());
		Start (GameManager.VersionType.Taptap);
		Host.Click ("Click_BuySuger");
		Assert.Contains ("[popup] Beta version not include purchase function", Output.ToString ());
	}

	[Fact]
	public void IosOpensTheGameServiceAndUnlocksAchievementsOnce() {
		// The iOS service works from the start. Two checks at distance 50 fill only 50points and
		// print the notification once.
		Start (GameManager.VersionType.Ios);
		Assert.True (GameServerManager.Instance.IsWorking);
		Data.maxDis = 50;
		Gm.CheckAchievements ();
		Gm.CheckAchievements ();
		Assert.Equal (100f, GameServerManager.Instance.GetAchievementProgress ("50points"));
		Assert.Equal (0f, GameServerManager.Instance.GetAchievementProgress ("100points"));
		Assert.Equal (1, Count ("Notification_Smooth"));
	}

	[Fact]
	public void GoogleSignsInFromTheAchievementsButton() {
		// Google's service is off until the achievements button is clicked.
		Start (GameManager.VersionType.Google);
		Assert.False (GameServerManager.Instance.IsWorking);
		Host.Click ("Click_AchievementsButton");
		Assert.True (GameServerManager.Instance.IsWorking);
		Assert.Contains ("[game service] achievements", Output.ToString ());
	}
}
