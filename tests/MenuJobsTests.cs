/*
 * Checks the Splash and menu scenes through MenuClickHandler, Menu and related components, and
 * checks that saved progress survives a simulated relaunch. OpenMenu gives a blank save with the
 * menu loaded. Relaunch restarts the engine on a copy of the prefs file it wrote, so a later Load
 * reads what earlier steps saved. Panel positions are checked after the engine has run long enough
 * for slides to finish. The last test builds an IXTADOR.Player by hand next to the gameplay
 * scene's guardian.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Boss = Constants.EnemyBossType;
using PlayerState = Constants.PlayerState;

// The jobs of the Splash and menu scenes, progress kept between launches and IXTADOR.Player.
public class MenuJobsTests : GameTest
{
	static Menu OpenMenu()
	{
		// The blank save comes first, so the menu shows first-run values.
		NewLaunch();
		Load("MenuScene");
		return Find<Menu>();
	}

	// A new process: the engine starts empty and reads the PlayerPrefs file the last one left.
	static void Relaunch()
	{
		// Any exception logged so far fails the test here, before the engine is reset.
		Assert.Empty(EngineHost.Exceptions);
		// The next engine reads the copy, so it starts from what the last one wrote. File.Copy
		// without overwrite throws if the .next file already exists.
		string saved = Environment.GetEnvironmentVariable("HONEYBEE_PREFS"), copy = saved + ".next";
		File.Copy(saved, copy);
		Environment.SetEnvironmentVariable("HONEYBEE_PREFS", copy);
		EngineHost.Reset();
		NewLaunch();
	}

	static void At(Transform panel, float x, float y)
	{
		// Compares local positions within 0.01 and puts the panel's name and actual position in
		// the failure message.
		Assert.True(Vector3.Distance(panel.localPosition, new Vector3(x, y, 0)) < 0.01f, panel.name + " at " + panel.localPosition);
	}

	[Fact]
	public void SplashWaitsASecondThenLoadsTheGame()
	{
		Load("Splash");
		// The splash waits about a second: it is still showing at 0.9 s, and the game has loaded
		// by 1.1 s.
		EngineHost.Run(0.9f);
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
		EngineHost.Run(0.2f);
		Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheFirstOpeningShowsTheFirstRunValues()
	{
		var menu = OpenMenu();
		// First-run values are strength 250, attack 70, both volumes full, no AP, and every
		// upgrade at level 1 with price 100.
		Assert.Equal(250, Controller.GetStrength());
		Assert.Equal(70, Controller.GetAttack());
		Assert.Equal(1f, Controller.GetMusicValue());
		Assert.Equal(1f, Controller.GetSFXValue());
		Assert.Equal("0", menu.adventurePointsText.text);
		Assert.Equal(new[] { "100", "100", "100" }, new[] { menu.strengthUpgradeText.text, menu.attackUpgradeText.text, menu.magicUpgradeText.text });
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { menu.strengthSlider.value, menu.attackSlider.value, menu.magicSlider.value });
	}

	[Fact]
	public void UpgradesSpendAPDoubleThePriceGrowTheBarAndHideThePriceAtTen()
	{
		var menu = OpenMenu();
		var click = Find<MenuClickHandler>();
		// 400 AP pays the three first upgrades at 100 each, leaving 100, and each price doubles to
		// 200.
		Controller.UpdateCurrency(400);
		click.UpgradeStrength();
		click.UpgradeAttack();
		click.UpgradeMagic();
		Assert.Equal("100", menu.adventurePointsText.text);
		Assert.Equal(new[] { "200", "200", "200" }, new[] { menu.strengthUpgradeText.text, menu.attackUpgradeText.text, menu.magicUpgradeText.text });
		Assert.Equal(new[] { 2f, 2f, 2f }, new[] { menu.strengthSlider.value, menu.attackSlider.value, menu.magicSlider.value });
		Assert.True(menu.GetComponent<AudioSource>().isPlaying);

		// 100 AP can't pay 200, so the popup shows. Strength, price and AP stay where they were,
		// with strength at 270 after its one upgrade.
		click.UpgradeStrength();
		Assert.True(menu.popup.IsPopupActive());
		Assert.Equal("Not enough Adventure\nPoints to Upgrade.", menu.popup.messageLabel.text);
		Assert.Equal((270, 200, "100"), (Controller.GetStrength(), Controller.GetStrengthUpgradePrice(), menu.adventurePointsText.text));
		menu.popup.OkButtonClicked();
		Assert.False(menu.popup.IsPopupActive());

		// 100 + 50900 = 51000, which equals 200 + 400 + ... + 25600, the eight doublings from
		// level 2 to 10. The AP therefore ends at 0.
		Controller.UpdateCurrency(50900);
		for (int i = 0; i < 8; i++) click.UpgradeStrength();
		Assert.Equal(10f, menu.strengthSlider.value);
		Assert.Equal("0", menu.adventurePointsText.text);
		Assert.False(Shown("UpgradeStrength")); // the button went with its price
		// Only the maxed upgrade loses its price; attack's price is still shown.
		Assert.True(menu.attackUpgradeText.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void EachPanelSlidesInAndBackOutButNothingMovesWhileThePopupShows()
	{
		var menu = OpenMenu();
		var click = Find<MenuClickHandler>();
		var main = menu.mainMenuTransform;
		// Checked after the loop: of the six clan members, only the second is shown.
		Controller.UnlockFamilyMember(2);
		// Each row holds a panel's show and hide handlers, the panel itself, and where the main
		// menu goes while it is in. For upgrades and AP the menu moves up by YPosValue; for the
		// others it moves sideways by XNegValue or XPosValue.
		var panels = new (Action show, Action hide, Transform panel, float mainX, float mainY)[]
		{
			(click.ShowUpgradesMenu, click.HideUpgradesMenu, menu.upgradesMenuTransform, 0, menu.YPosValue),
			(click.ShowAdventurePointsFromMainMenu, click.HideAdventurePoints, menu.adventurePointsMenuTransform, 0, menu.YPosValue),
			(click.ShowMyClan, click.HideMyClan, menu.myClanMenu.transform, menu.XNegValue, 0),
			(click.ShowEnemyClan, click.HideEnemyClan, menu.enemyClanMenu.transform, menu.XNegValue, 0),
			(click.ShowSettings, click.HideSettings, menu.settingsMenuTransform, menu.XPosValue, 0),
			(click.ShowBosses, click.HideBosses, menu.bossesMenuTransform, menu.XNegValue, 0),
			(click.ShowSuperBosses, click.HideSuperBosses, menu.superBossesMenuTransform, menu.XNegValue, 0),
		};
		foreach (var p in panels)
		{
			var home = p.panel.localPosition;
			p.show();
			// After 0.25 s the panel has left home but is still moving; by 0.6 s it is at the
			// origin. 0.6 s after hiding, it is home again and the main menu is back at the
			// origin.
			EngineHost.Run(0.25f);
			Assert.NotEqual(home, p.panel.localPosition);
			EngineHost.Run(0.35f);
			At(p.panel, 0, 0);
			At(main, p.mainX, p.mainY);
			p.hide();
			EngineHost.Run(0.6f);
			At(p.panel, home.x, home.y);
			At(main, 0, 0);
		}
		Assert.Equal(new[] { false, true, false, false, false, false }, menu.myClanMenu.clanMembers.Select(m => m.activeSelf));
		Assert.All(menu.enemyClanMenu.clanMembers, m => Assert.True(m.GetComponent<Animation>().IsPlaying("idle")));

		// adventure points from the upgrades, which come back after
		var upgrades = menu.upgradesMenuTransform;
		// Opened from upgrades, the AP panel pushes upgrades up by YPosValue. Hiding it brings
		// upgrades back rather than the main menu, and returns the AP panel to YNegValue.
		click.ShowUpgradesMenu();
		EngineHost.Run(0.6f);
		click.ShowAdventurePointsFromUpgradesMenu();
		EngineHost.Run(0.6f);
		At(menu.adventurePointsMenuTransform, 0, 0);
		At(upgrades, 0, menu.YPosValue);
		click.HideAdventurePoints();
		EngineHost.Run(0.6f);
		At(upgrades, 0, 0);
		At(menu.adventurePointsMenuTransform, 0, menu.YNegValue);

		// With 0 AP the upgrade shows the popup, and while the popup is open HideUpgradesMenu does
		// nothing. After OK, the same call slides upgrades out.
		click.UpgradeStrength();
		Assert.True(menu.popup.IsPopupActive());
		click.HideUpgradesMenu();
		EngineHost.Run(0.6f);
		At(upgrades, 0, 0);
		menu.popup.OkButtonClicked();
		click.HideUpgradesMenu();
		EngineHost.Run(0.6f);
		At(main, 0, 0);
	}

	[Fact]
	public void QualityScalesTheScreenSetsTheTogglesAndIsKept()
	{
		OpenMenu();
		int w = Screen.width, h = Screen.height;
		try
		{
			Find<MenuClickHandler>().ShowSettings();
			var quality = Find<QualityButton>();
			Assert.True(quality.highToggle.isOn);
			quality.LowPressed();
			// Low halves both sides and medium keeps three quarters, using integer division; 1920
			// x 1080 gives 960 x 540 and 1440 x 810. Only one toggle is on at a time.
			Assert.Equal((w / 2, h / 2), (Screen.width, Screen.height));
			Assert.Equal((true, false, false), (quality.lowToggle.isOn, quality.mediumToggle.isOn, quality.highToggle.isOn));
			quality.MediumPressed();
			Assert.Equal((w * 3 / 4, h * 3 / 4), (Screen.width, Screen.height));
			Assert.Equal((false, true, false), (quality.lowToggle.isOn, quality.mediumToggle.isOn, quality.highToggle.isOn));

			Screen.SetResolution(w, h, true); // the next process starts with the full window
			Relaunch();
			Load("MenuScene");
			// The relaunched menu applies the saved medium setting to the full size, so the width
			// is again w * 3 / 4 and medium is ticked.
			Assert.Equal(w * 3 / 4, Screen.width);
			Find<MenuClickHandler>().ShowSettings();
			var kept = Find<QualityButton>();
			Assert.Equal((false, true, false), (kept.lowToggle.isOn, kept.mediumToggle.isOn, kept.highToggle.isOn));
		}
		finally { Screen.SetResolution(w, h, true); }
	}

	[Fact]
	public void TheFreeVideoAdds800APAndTheFiguresUpdate()
	{
		var menu = OpenMenu();
		Controller.UpdateCurrency(50);
		Find<MenuClickHandler>().ShowAdventurePointsFromMainMenu();
		EngineHost.Run(0.6f);
		// 50 + 800 = 850, and the label shows it with no further engine time.
		menu.ShowRewardedVideo();
		Assert.Equal(850, Controller.GetCurrency());
		Assert.Equal("850", menu.adventurePointsText.text);
	}

	[Fact]
	public void StartSlidesTheLoadingPanelInThenLoadsTheGame()
	{
		var menu = OpenMenu();
		var loading = menu.loadingMenuTransform;
		Find<MenuClickHandler>().StartGame();
		// At 0.4 s the loading panel is still sliding up from YNegValue toward 0, strictly between
		// the two. By 0.7 s the game scene has loaded.
		EngineHost.Run(0.4f);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.InRange(loading.localPosition.y, menu.YNegValue + 1, -1);
		EngineHost.Run(0.3f);
		Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ComingFromGameOversUpgradesTheUpgradesPanelShowsAtOnce()
	{
		NewLaunch();
		Controller.shouldSwitchToUpgrades = true; // GameController.UpgradesPressed, before it loads the menu
		Load("MenuScene");
		var menu = Find<Menu>();
		// The upgrades panel is already in place at load, with no engine time run, and the flag is
		// cleared once used.
		At(menu.upgradesMenuTransform, 0, 0);
		At(menu.mainMenuTransform, 0, menu.YPosValue);
		Assert.False(Controller.shouldSwitchToUpgrades);
	}

	[Fact]
	public void MoreGamesShowsTheAdsRateOpensTheURLAndEscapeQuits()
	{
		OpenMenu();
		var click = Find<MenuClickHandler>();
		// More games prints the more-apps line, and rate opens the URL that GetRateURL returns.
		Assert.Equal(new[] { "[ads] more apps shown", "[OpenURL] " + GameplayClickHandler.GetRateURL() },
			Printed(() => { click.ShowMoreGames(); click.GoToRate(); }));

		// A frame with no key pressed must not quit; only the frame after Escape does.
		EngineHost.Frame();
		Assert.False(EngineHost.QuitRequested);
		HostInput.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TheLiveSceneTakesTurnsChasesCyclesTheAvatarAndTheLevelButtonShowsNumberAndLock()
	{
		OpenMenu();
		// There are two live combinations, and on a first launch only the first is active.
		var combos = Find<LiveSceneHandler>().liveCombinations;
		Assert.Equal(new[] { true, false }, combos.Select(c => c.activeSelf));
		var bee = combos[0].GetComponentInChildren<MenuPlayer>().GetComponent<Animation>();
		var enemy = combos[0].GetComponentInChildren<MenuEnemy>().GetComponent<Animation>();
		var avatar = Find<MenuAvatar>().myAnimation;
		// In the chase the bee runs at speed 1.5 and the enemy at 1.2.
		Assert.Equal((1.5f, 1.2f), (bee["run"].speed, enemy["run"].speed));
		Assert.True(avatar.IsPlaying("idle"));

		// The combination takes turns: by 0.6 s the bee runs alone, and by 3.6 s the enemy runs
		// too. Meanwhile the avatar cycles through fly at 3.6 s, attack at 5.6 s and idle again at
		// 6.6 s.
		EngineHost.Run(0.6f);
		Assert.True(bee.IsPlaying("run"));
		Assert.False(enemy.IsPlaying("run"));
		EngineHost.Run(3f);
		Assert.True(enemy.IsPlaying("run"));
		Assert.True(avatar.IsPlaying("fly"));
		EngineHost.Run(2f);
		Assert.True(avatar.IsPlaying("attack"));
		EngineHost.Run(1f);
		Assert.True(avatar.IsPlaying("idle"));

		// LevelButton.Init is called by no script: its caller here is the test.
		var level = Find<LevelButton>();
		Assert.Equal(("1", false), (level.numberLabel.text, level.lockSprite.gameObject.activeSelf)); // level 1 is always open
		// Init sets the number label and shows the lock only when the level is closed: closed
		// level 3 shows it, open level 2 hides it.
		level.Init(3, false, 0);
		Assert.Equal("3", level.numberLabel.text);
		Assert.True(level.lockSprite.gameObject.activeSelf);
		level.Init(2, true, 1);
		Assert.False(level.lockSprite.gameObject.activeSelf);

		// After a relaunch the second combination is the active one, so the choice moves on from
		// one launch to the next.
		Relaunch();
		Load("MenuScene");
		Assert.Equal(new[] { false, true }, Find<LiveSceneHandler>().liveCombinations.Select(c => c.activeSelf));
	}

	[Fact]
	public void ProgressIsKeptBetweenLaunches()
	{
		OpenMenu();
		// 1000 AP minus the 100 attack upgrade leaves 900 to find after the relaunch.
		Controller.UpdateCurrency(1000);
		Find<MenuClickHandler>().UpgradeAttack();
		Controller.SetMessageType(KTMessageType.kEnemySpider, false);
		Controller.UnlockWorker(2, 1);
		Controller.UnlockSolider(1, 1);
		Controller.UnlockQueen();
		Controller.UnlockFamilyMember(3);
		Controller.KillBoss(Boss.kBossMantis);
		// The message number is taken before the relaunch and must come back unchanged.
		int stageNumber = Controller.GetMessageNumber();

		Relaunch();
		Load("MenuScene");
		var menu = Find<Menu>();
		Assert.Equal("900", menu.adventurePointsText.text);
		Assert.Equal(2f, menu.attackSlider.value);
		Assert.Equal("200", menu.attackUpgradeText.text);
		Assert.Equal(KTMessageType.kEnemySpider, Controller.GetMessageType());
		Assert.Equal(stageNumber, Controller.GetMessageNumber());
		Assert.True(Controller.IsWorkerUnlocked(2, 1));
		// The unset worker and boss are checked too, so a key shared between entries would show
		// up.
		Assert.False(Controller.IsWorkerUnlocked(1, 1));
		Assert.True(Controller.IsSoliderUnlocked(1, 1));
		Assert.True(Controller.IsQueenUnlocked());
		Assert.True(Controller.IsFamilyMemberUnlocked(3));
		Assert.True(Controller.IsBossKilled(Boss.kBossMantis));
		Assert.False(Controller.IsBossKilled(Boss.kBossSpider));
	}

	[Fact]
	public void TheLegacyPlayerMovesAttacksAnEnemyInReachTakesDamageAndDies()
	{
		NewLaunch();
		Load("GamePlayScene");
		EngineHost.Run(1f);
		Named<Button>("ResumeClicked").onClick.Invoke();
		var guardian = Named<Enemy>("NestGuardian");

		// Built 5 units in front of the guardian along -z, with a collider, a rotation-locked body
		// and a model whose clips each last 0.5 s.
		var go = Build.Obj("LegacyBee", null, guardian.transform.position + new Vector3(0, 0, -5));
		Build.Add<BoxCollider>(go, b => { b.size = new Vector3(1, 1, 1); b.center = new Vector3(0, 0.5f, 0); });
		Build.Add<Rigidbody>(go, r => r.constraints = RigidbodyConstraints.FreezeRotation);
		var model = Build.Obj("Model", go.transform);
		var anim = Build.Animation(model, 0.5f, "idle", "walk", "run", "attack1", "attack2", "hit", "death", "swim");
		var player = Build.Add<IXTADOR.Player>(go, p =>
		{
			p.model = model;
			p.sphereRadius = 3f;
			// A bit mask with only the Enemy layer's bit set.
			p.enemyLayer = 1 << LayerMask.NameToLayer("Enemy");
			p.startingClip = new[] { Build.Clip("Hello") };
			p.attackingClip = new[] { Build.Clip("Sting1"), Build.Clip("Sting2") };
			p.runningClip = Build.Clip("Run");
			p.deathClip = Build.Clip("Death");
		});
		// One frame runs the new components before CameraRotationComplete is called and before any
		// move is made.
		EngineHost.Frame();
		player.CameraRotationComplete();

		float z = go.transform.position.z;
		// Running forward for 1 s moves the bee 0.2 to 0.4 along z and plays run.
		player.Move(new Vector2(0, 1), PlayerState.kPlayerRunning);
		EngineHost.Run(1f);
		Assert.Equal(PlayerState.kPlayerRunning, player.State);
		Assert.True(anim.IsPlaying("run"));
		Assert.InRange(go.transform.position.z - z, 0.2f, 0.4f);

		// The attack lands at once on the guardian, now in reach, for DamageValue. The state goes
		// back to idle when the 0.5 s clip ends.
		player.Attack();
		Assert.Equal(PlayerState.kPlayerAttacking, player.State);
		Assert.Equal(guardian.maxHealth - player.DamageValue, guardian.energyBar.valueCurrent);
		EngineHost.Run(0.5f);
		Assert.Equal(PlayerState.kPlayerIdle, player.State);

		// Taking damage plays hit, and the state is back to idle within 0.6 s.
		player.TakeDamage();
		Assert.Equal(PlayerState.kPlayerTakingDamage, player.State);
		Assert.True(anim.IsPlaying("hit"));
		EngineHost.Run(0.6f);
		Assert.Equal(PlayerState.kPlayerIdle, player.State);

		// Once dead, the player takes no damage and Move leaves the state at dead.
		player.Die();
		Assert.True(anim.IsPlaying("death"));
		Assert.False(player.CanTakeDamage());
		player.Move(new Vector2(0, 1), PlayerState.kPlayerRunning);
		Assert.Equal(PlayerState.kPlayerDead, player.State);
	}
}
