/*
 * Drives the gameplay scene through its button handlers and engine ticks, then checks the UI, the
 * values saved through Controller and the printed output. Press calls a handler by name,
 * EngineHost.Run or Frame advances time, and Controller getters read saved state back. Tests that
 * need a blank save call NewLaunch first. StartPlaying returns the scene's GameController once
 * play has begun.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using BookType = Constants.BookType;
using EnemyState = Constants.EnemyState;

// The gameplay scene's shop, power-ups, settings, edit screen, game over, ads, effects, Escape and the phone-only links and store.
public class GameplayShopTests : GameTest
{
	/// <summary>
	/// Returns the first AudioSource in the scene whose clip has the given name. First throws when
	/// none matches, so a renamed clip fails at the lookup rather than at a volume check.
	/// </summary>
	static AudioSource Source(string clip)
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == clip);
	}

	/// <summary>
	/// Reads the bee's health from the HUD slider, so each check sees what the player sees.
	/// </summary>
	static float Health(UIController ui) { return ui.healthSlider.GetComponent<Slider>().value; }

	[Fact]
	public void TheShopSpendsAPOrShowsThePopupAndGreysItemsUntilTheirBookIsFound()
	{
		// A blank save means no book has been found, so every shop item is greyed out and can't be
		// pressed.
		NewLaunch();
		Load("GamePlayScene");
		var ui = GameController.SharedController().uiController;
		var items = new[] { ui.menuInvincibilityButton, ui.menuHealButton, ui.menuFireballButton, ui.menuLighteningButton };
		Assert.All(items, i => Assert.False(i.button.interactable));
		Assert.All(items, i => Assert.Equal(Color.gray, i.text.color));

		foreach (BookType b in Enum.GetValues(typeof(BookType))) Controller.BookPicked(b); // a saved game that found the books
		// The shop reads the found books when the scene builds it, which is why a reload is needed
		// before the items can be bought.
		Load("GamePlayScene");
		ui = GameController.SharedController().uiController;
		// 14100 AP is exactly the five prices added up: 100 for the first strength level, 2000
		// each for invincibility and healing, 6000 for fireballs and 4000 for lightning. That is
		// why the points reach 0 after the loop.
		Controller.UpdateCurrency(100 + 2000 + 2000 + 6000 + 4000);
		foreach (var button in new[] { "UpgradeStrength", "InvincibilityMenuPressed", "HealingMenuPressed", "FireballMenuPressed", "LighteningMenuPressed" })
			Press(button);
		Assert.Equal((2f, "200"), (ui.strengthSlider.value, ui.strengthUpgradeText.text));
		// Fireballs and lightning bolts come three to a purchase; the other two items come one
		// each. A count whose panel is hidden reads as "hidden", so stale text can't pass the
		// check.
		Assert.Equal(new[] { "1", "1", "3", "3" }, new[] { ui.currentInvincibilitiesText, ui.currentHealingsText, ui.currentFireballsText, ui.currentLighteningBoltsText }
			.Select(t => t.transform.parent.gameObject.activeSelf ? t.text : "hidden"));
		Assert.All(ui.adventurePointsText, t => Assert.Equal("0", t.text));
		Assert.True(ui.upgradeSource.isPlaying);

		// With 0 AP left, a second healing is refused: the popup shows and the stock stays at the
		// one bought.
		Press("HealingMenuPressed");
		Assert.True(ui.popup.IsPopupActive());
		Assert.Equal("Not enough Adventure\nPoints to purchase this item.", ui.popup.messageLabel.text);
		Press("OkButtonClicked");
		Assert.False(ui.popup.IsPopupActive());
		Assert.Equal(1, Controller.GetHealings());

		// Strength is at level 2 with price 200, and the price doubles each time. Eight upgrades
		// cost 200 + 400 + ... + 25600 = 51000 and take the bar from 2 to 10.
		Controller.UpdateCurrency(51000);
		for (int i = 0; i < 8; i++) Press("UpgradeStrength");
		Assert.Equal(10f, ui.strengthSlider.value);
		Assert.False(Shown("UpgradeStrength")); // the button went with its price
	}

	// The heart, floor and thunder effects are the power-ups' own: they show and go here.
	[Fact]
	public void EachPowerUpTakesOneFromTheStockActsAndShowsItsEffect()
	{
		// Each power-up gets a stock of one, so a single press empties it.
		NewLaunch();
		Controller.UpdateInvincibilites(1);
		Controller.UpdateHealings(1);
		Controller.UpdateFireballs(1);
		Controller.UpdateLightenings(1);
		var game = StartPlaying();
		var ui = game.uiController;
		var effects = game.effectsHandler;
		var guardian = Named<Enemy>("NestGuardian");
		game.player.transform.position = guardian.transform.position + new Vector3(0, 0, -16); // facing it
		EngineHost.Frame();

		// Healing after 100 damage brings the bar back to 250, the first-run strength.
		// Invincibility then stops a second 100 damage from landing.
		game.ApplyPlayerDamage(100);
		Press("HealingPressed");
		Assert.Equal(250f, Health(ui));
		Assert.True(effects.heartEffect.activeSelf);
		Press("InvincibilityPressed");
		game.ApplyPlayerDamage(100);
		Assert.Equal(250f, Health(ui));
		Assert.True(effects.floorEffect.activeSelf);

		// Each attack hits the guardian for 70, the first-run attack value. Half a second is
		// enough for the fireball; the lightning needs a little longer, while the Propeller it
		// spawns exists.
		Press("FireballPressed");
		EngineHost.Run(0.5f);
		Assert.Equal(guardian.maxHealth - 70, guardian.energyBar.valueCurrent);
		Press("LighteningPressed");
		var propeller = Find<Propeller>();
		// Unity's overloaded == treats a destroyed object as null, which Assert.Null and
		// Assert.NotNull would not see. That is why these checks compare with null directly.
		Assert.True(propeller != null);
		EngineHost.Run(0.6f);
		Assert.Equal(guardian.maxHealth - 140, guardian.energyBar.valueCurrent);

		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Controller.GetInvincibilites(), Controller.GetHealings(), Controller.GetFireballs(), Controller.GetLightenings() });
		Assert.All(new[] { ui.invincibilityButton, ui.healButton, ui.fireballButton, ui.lighteningButton }, b => Assert.False(b.gameObject.activeSelf));
		// Three more seconds let the Propeller be destroyed and the heart and floor effects switch
		// off.
		EngineHost.Run(3f);
		Assert.True(propeller == null);
		Assert.False(effects.heartEffect.activeSelf || effects.floorEffect.activeSelf);
	}

	[Fact]
	public void SoundSlidersShowTheirPercentMusicSetsTheBackgroundAndPersistingAppliesBoth()
	{
		NewLaunch();
		Load("GamePlayScene");
		EngineHost.Run(1);
		var ui = GameController.SharedController().uiController;
		// Moving a slider updates its percent label at once. The music slider also sets both
		// background sources, but the effects slider leaves the eat sound at 1 until the values
		// are persisted.
		ui.musicSlider.value = 0.5f;
		ui.sfxSlider.value = 0.3f;
		Assert.Equal(("50 %", "30 %"), (ui.musicText.text, ui.sfxText.text));
		Assert.Equal((0.5f, 0.5f), (Source("dayBackground").volume, Source("Ambience").volume));
		Assert.Equal(1f, Source("eat").volume);

		// Persisting writes both values to the save, and only then applies the effects volume to
		// the eat sound and the rain's source.
		Press("PersistSoundValues");
		Assert.Equal((0.5f, 0.3f), (Controller.GetMusicValue(), Controller.GetSFXValue()));
		Assert.Equal(0.3f, Source("eat").volume);
		Assert.Equal(0.3f, GameController.SharedController().effectsHandler.rainEffects[0].GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void QualityTogglesSetTheShadows()
	{
		Load("GamePlayScene");
		// The quality presses change the resolution as well as the shadows. The size is taken here
		// and put back in finally, even when an assert fails.
		int w = Screen.width, h = Screen.height;
		var light = GameController.SharedController().shadowsLight;
		try
		{
			// The scene opens on high quality, which gives soft shadows. Low turns them off and
			// ticks its own toggle.
			Assert.Equal(LightShadows.Soft, light.shadows);
			Press("LowPressed");
			Assert.Equal(LightShadows.None, light.shadows);
			Assert.True(Named<Toggle>("LowToggle").isOn);
			Press("HighPressed");
			Assert.Equal(LightShadows.Soft, light.shadows);
		}
		finally { Screen.SetResolution(w, h, true); }
	}

	[Fact]
	public void TheChosenMaterialAndTheTypedNameAreShownAndKept()
	{
		Load("GamePlayScene");
		var game = GameController.SharedController();
		// While open, the edit screen replaces the default HUD and hides the mini map.
		Press("EditPressed");
		Assert.Equal((false, true, false), (game.defaultUI.activeSelf, game.editUI.activeSelf, game.miniMap.activeSelf));
		Press("Mat2");
		var edit = game.editUI.GetComponent<EditPanel>();
		Assert.Equal("BeeBlue", edit.avatarRenderer.material.name);
		Press("EditBackPressed");
		Assert.Equal((true, false), (game.defaultUI.activeSelf, game.editUI.activeSelf));
		Assert.Equal("BeeBlue", game.player.myRenderer.material.name);
		// Invoking onEndEdit runs the handler as if typing had ended, without setting the field's
		// text. The text seen after the reload must therefore come from the saved name.
		game.uiController.nameField.onEndEdit.Invoke("Maya");

		// After a reload and 0.3 s, the chosen material and name come back on the player, the name
		// field and the edit screen's avatar.
		Load("GamePlayScene");
		EngineHost.Run(0.3f);
		game = GameController.SharedController();
		Assert.Equal("BeeBlue", game.player.myRenderer.material.name);
		Assert.Equal("Maya", game.uiController.nameField.text);
		Press("EditPressed");
		Assert.Equal("BeeBlue", game.editUI.GetComponent<EditPanel>().avatarRenderer.material.name);
	}

	[Fact]
	public void GameOverShowsItsItemsRestartReloadsHomeAndUpgradesGoToTheMenu()
	{
		var game = StartPlaying();
		// 1000 damage is more than the full 250 health. One frame later the bee is dead, the
		// game-over items show, and the boss-reset control stays hidden.
		game.ApplyPlayerDamage(1000);
		EngineHost.Frame();
		var ui = game.uiController;
		Assert.True(ui.gameOverItems.activeSelf);
		Assert.True(ui.gameOverMessageText.gameObject.activeSelf);
		Assert.False(game.resetBossesRectTransform.gameObject.activeSelf);
		Assert.Equal(Constants.PlayerState.kPlayerDead, game.player.State);

		// Restart adds one to the saved restart count and reloads the scene, which gives a new
		// GameController with the game-over items hidden again.
		Press("RestartClicked");
		Assert.Equal(1, Controller.GetRestartCount());
		Assert.NotSame(game, GameController.SharedController());
		game = GameController.SharedController();
		Assert.False(game.uiController.gameOverItems.activeSelf);
		game.ApplyPlayerDamage(1000);
		EngineHost.Frame();
		// Home and Upgrades both load the menu; they differ only in which panel ends at the
		// origin, main menu or upgrades.
		Press("HomeClicked");
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(Vector3.zero, Find<Menu>().mainMenuTransform.localPosition);

		Load("GamePlayScene");
		GameController.SharedController().ApplyPlayerDamage(1000);
		EngineHost.Frame();
		Press("UpgradesClicked");
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(Vector3.zero, Find<Menu>().upgradesMenuTransform.localPosition);
	}

	[Fact]
	public void TheFreeVideoAddsAPWithAPopupOrSaysNoneIsAvailableAndMoreGamesShowsAnAd()
	{
		Load("GamePlayScene");
		var ui = GameController.SharedController().uiController;
		// A rewarded video adds 800 AP, updates the points label and reports the reward in the
		// popup, which OK closes.
		Press("ShowRewardedVideo");
		Assert.Equal(800, Controller.GetCurrency());
		Assert.Equal("800", Named<Text>("PointsAP").text);
		Assert.Equal("Video Complete.\nYou earned 800.", ui.popup.messageLabel.text);
		Press("OkButtonClicked");

		// With no video available, the press only shows the popup and the points stay at 800.
		AdManager.rewardedVideoAvailable = false;
		Press("ShowRewardedVideo");
		Assert.True(ui.popup.IsPopupActive());
		Assert.Equal("No Video Available\nTry Again Later.", ui.popup.messageLabel.text);
		Assert.Equal(800, Controller.GetCurrency());

		// More games prints exactly one interstitial line.
		Assert.Equal(new[] { "[ads] interstitial shown" }, Printed(() => Press("ShowMoreGames")));
	}

	[Fact]
	public void TheAdsCountdownEndsInAnInterstitial()
	{
		var game = StartPlaying();
		var text = game.uiController.adShowText;
		EngineHost.Run(57); // the scene checks for an ad every 60 s of play; 2.5 s are played
		Assert.False(text.gameObject.activeSelf);
		// One more second passes the 60 s mark, and the countdown starts at 5.
		EngineHost.Run(1);
		Assert.True(text.gameObject.activeSelf);
		Assert.Equal("Ad will be shown in\n5 seconds", text.text);
		// Three seconds take the count from 5 to 2. Another 2.1 s take it past zero, which shows
		// the interstitial and hides the text.
		EngineHost.Run(3);
		Assert.Equal("Ad will be shown in\n2 seconds", text.text);
		Assert.Equal(new[] { "[ads] interstitial shown" }, Printed(() => EngineHost.Run(2.1f)));
		Assert.False(text.gameObject.activeSelf);
	}

	[Fact]
	public void RainComesOnATimerWithLightningAndGoes()
	{
		var game = StartPlaying();
		var rain = game.effectsHandler.rainEffects;
		// There is no rain in the first 27 s. By 28 s exactly one rain effect is on with its sound
		// playing, and Single fails if none or several are on.
		EngineHost.Run(27);
		Assert.All(rain, r => Assert.False(r.activeSelf));
		EngineHost.Run(1);
		var shown = rain.Single(r => r.activeSelf);
		Assert.True(shown.GetComponent<AudioSource>().isPlaying);
		var thunder = game.effectsHandler.thunderAndLightening.GetComponent<AudioSource>();
		Assert.False(thunder.isPlaying);
		// Thunder starts within 5 s of the rain, and 25 s after that all the rain is off.
		EngineHost.Run(5);
		Assert.True(thunder.isPlaying);
		EngineHost.Run(25);
		Assert.All(rain, r => Assert.False(r.activeSelf));
	}

	[Fact]
	public void ASpecialEnemyShootsAtTheBeeAndNestsProvokeTheirEnemies()
	{
		NewLaunch();
		var game = StartPlaying();
		var ui = game.uiController;
		var bee = game.player.transform;
		var beetle = Named<Enemy>("FireBeetle").transform;
		// The bee is placed 22 units along the beetle's negative x side. After 4 s the beetle's
		// yaw is near 270, turned toward the bee.
		bee.position = beetle.position + new Vector3(-22, 0, 0);
		EngineHost.Run(4);
		Assert.InRange(beetle.eulerAngles.y, 269, 271);
		Assert.InRange(Health(ui), 1, 240); // each bolt that strikes takes 10

		// The nest has two reach distances. At 12 units the small enemies leave idle while the big
		// one stays put; at 5 units the big one is provoked too.
		var place = Find<EnemyCreatorPlace>();
		Assert.All(place.smallEnemies, e => Assert.Equal(EnemyState.kEnemyIdle, e.State));
		bee.position = place.transform.position + new Vector3(12, 0.1f, 0);
		EngineHost.Run(0.2f);
		Assert.All(place.smallEnemies, e => Assert.NotEqual(EnemyState.kEnemyIdle, e.State));
		Assert.Equal(EnemyState.kEnemyIdle, place.bigEnemy.State);
		bee.position = place.transform.position + new Vector3(5, 0.1f, 0);
		EngineHost.Run(0.2f);
		Assert.NotEqual(EnemyState.kEnemyIdle, place.bigEnemy.State);
	}

	[Fact]
	public void EscapeQuits()
	{
		Load("GamePlayScene");
		Assert.False(EngineHost.QuitRequested);
		// Escape is read on the next frame, not at the key press itself.
		HostInput.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void OnThisPlatformOnlyTheLinksRunAndTheStorePaysOnlyWhenItReportsAPurchase()
	{
		Load("GamePlayScene");
		EngineHost.Run(1);
		// Three presses print only two lines, so one of the three handlers opens nothing on this
		// platform.
		Assert.Equal(new[] { "[OpenURL] ", "[OpenURL] https://www.facebook.com/examplestudio/" },
			Printed(() => { Press("SharePressed"); Press("GoToRate"); Press("LikeUsPressed"); }));
		var clicks = Find<GameplayClickHandler>(); // the menu hides these buttons; their handlers reach the store on iPhone only
		Assert.Empty(Printed(() => { clicks.PurchaseInApp1(); clicks.PurchaseInApp2(); clicks.RemoveAdsPressed(); clicks.RestorePurchasesPressed(); }));

		// what the iPhone branches of SharePressed, PurchaseInApp1 and RestorePurchasesPressed call
		Assert.Empty(Printed(() => ShareController.SharedController().ShowView("Come check out Honey Bee.")));
		var store = KTInApp.SharedController();
		// Without a reported purchase, buying and restoring each print a failure and add no
		// points.
		Assert.Contains("purchase failed with error stand-in store: unpaid", Printed(() => store.Purchase(Controller.adventurePoints30000InApp, null)));
		Assert.Contains("restore failed with error stand-in store: unpaid", Printed(() => store.RestorePurchases()));
		Assert.Equal(0, Controller.GetCurrency());

		try
		{
			// A reported purchase of the 30000 AP item credits it, and the label shows it with n0
			// grouping, which follows the current culture's separator. Restoring remove-ads marks
			// it bought and sets isProVersion, which finally clears so later tests start without
			// it.
			store.ReportPurchaseForTest(Controller.adventurePoints30000InApp);
			Assert.Equal(30000, Controller.GetCurrency());
			Assert.Equal(30000.ToString("n0"), Named<Text>("PointsAP").text);
			store.ReportRestoreForTest(Controller.removeAdsInApp);
			Assert.True(Controller.IsRemoveAdsPurchased());
			Assert.True(Controller.isProVersion);
		}
		finally { Controller.isProVersion = false; }
	}
}
