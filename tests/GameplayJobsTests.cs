/*
 * Drives the gameplay scene through the engine host and checks each job of play by what it leaves
 * behind: texts, slider values, states, saved progress, shown objects and playing clips. Most
 * tests first stage saved progress through Controller (a tutorial stage, found workers, killed
 * bosses), then start through Play, which forces a first launch and presses Resume. The bee is
 * moved by setting its transform, and then time is advanced with EngineHost.Run so the game's
 * updates and physics react to the new spot. RunUntil, Defeat and NextInvader step time in bounded
 * loops and assert once at the end, so a stuck game fails with a message instead of hanging.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Boss = Constants.EnemyBossType;
using Random = UnityEngine.Random;
using EnemyState = Constants.EnemyState;

// The jobs of the gameplay scene from its opening to the end of the game.
public class GameplayJobsTests : GameTest
{
	// A first launch played from the in-game menu's Resume; enemies are placed at random around the bee, the same each run.
	static GameController Play()
	{
		// Only the init flag is cleared, not the prefs file. Tests that call Controller before
		// Play rely on that staged progress being what the scene starts from.
		NewLaunch();
		return StartPlaying();
	}

	/// <summary>
	/// A clip counts if any AudioSource found by FindObjectsOfType is playing it. The base class
	/// relies on that search for active objects, so a source on a hidden object never counts.
	/// </summary>
	static bool Playing(string clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip); }

	static float Distance(Component a, Component b) { return Vector3.Distance(a.transform.position, b.transform.position); }

	/// <summary>
	/// Checks a distance under 0.05 rather than Vector3 ==, whose squared-difference tolerance of
	/// 1e-10 would fail on values that only approach the target. The failure message prints both
	/// vectors with one decimal, as Vector3.ToString formats them.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " expected, was " + actual); }

	static void RunUntil(Func<bool> done, float seconds, string what)
	{
		// Steps of 0.1 s, at most seconds × 10 of them, stopping as soon as done holds. For
		// example, seconds 5 gives up to 50 steps, or 5 s of game time.
		for (int i = 0; i < seconds * 10 && !done(); i++) EngineHost.Run(0.1f);
		// done is checked once more after the loop, so a condition first met on the last step
		// still passes; a timeout fails with what as the message.
		Assert.True(done(), what);
	}

	// The bee's walk ends against the thing: the physics tells both of the touch.
	static void Touch(KTPlayer bee, Component thing)
	{
		// The bee is put 1.3 units on the −z side of the thing, whichever way either of them
		// faces. The single 0.1 s step is what delivers the contact, so callers assert its effects
		// right after Touch returns.
		bee.transform.position = thing.transform.position + new Vector3(0, 0, -1.3f);
		EngineHost.Run(0.1f);
	}

	// The bee flies at the enemy and stings it, tap after tap, until it falls.
	static void Defeat(KTPlayer bee, Enemy enemy)
	{
		// At most 40 taps, each followed by 0.2 s. The loop ends early once the enemy is dead, and
		// the state is asserted afterwards so a survivor fails the test.
		for (int i = 0; i < 40 && enemy.State != EnemyState.kEnemyDead; i++)
		{
			// The bee is placed again before every tap because the enemy can move between taps. It
			// goes 3 units on the enemy's −z side.
			bee.transform.position = enemy.transform.position - new Vector3(0, 0, 3);
			Press("AttackClicked");
			EngineHost.Run(0.2f);
		}
		Assert.Equal(EnemyState.kEnemyDead, enemy.State);
	}

	[Fact]
	public void TheGameOpensOnThePlayersPageAndPausesWhileItShows()
	{
		NewLaunch();
		Controller.Init();
		Controller.SetUserName("Buzz");
		Controller.UpdateCurrency(1500);
		Controller.UnlockWorker(1, 1);
		Controller.UnlockSolider(2, 1);
		Controller.BookPicked(Constants.BookType.kBookNature);
		Controller.KillBoss(Boss.kBossMantis);
		// Screen is static and its size is set by the quality choice, so the width is saved here
		// and restored in finally whatever the asserts do.
		int w = Screen.width, h = Screen.height;
		try
		{
			Controller.SetQuality(Constants.Quality.kQualityLow);
			Load("GamePlayScene");
			var game = GameController.SharedController();
			var ui = game.uiController;
			// Low quality turns shadows off and halves the width. For example, a 1280-wide screen
			// is expected to be 640 here.
			Assert.Equal((LightShadows.None, w / 2), (game.shadowsLight.shadows, Screen.width));
			// 1500 currency shows level 2 with 2000 as the next mark. The progress slider holds
			// the raw currency (1500), not a fraction.
			Assert.Equal(("2", "1500/2000", 1500f), (ui.levelTextGameplay.text, ui.currencyText.text, ui.levelProgressSlider.value));
			// Adventure points are shown with a thousands separator ("1,500"). The counts come
			// from the one worker and one soldier unlocked above.
			Assert.Equal(new[] { "Buzz", "2", "1,500", "1", "1", "Nature Book" },
				new[] { ui.nameField.text, ui.levelText.text, ui.adventurePointsText[0].text, ui.workersCountText.text, ui.solidersCountText.text, ui.booksText.text });
			// Of the six boss avatars only the third is shown, matching the single boss killed
			// above.
			Assert.Equal(new[] { false, false, true, false, false, false }, ui.bossData.Select(b => b.avatar.gameObject.activeSelf));
			// The pause comes between 0.4 s and 0.6 s after the load: time still runs at the first
			// check and has stopped with the menu up at the second.
			EngineHost.Run(0.4f);
			Assert.Equal(1f, Time.timeScale);
			EngineHost.Run(0.2f);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(game.menuUI.activeSelf);
		}
		finally { Screen.SetResolution(w, h, true); }
	}

	[Fact]
	public void ResumeStartsPlayWithTheControlsAndInstructionsAndPauseOrMenuStopIt()
	{
		NewLaunch();
		Load("GamePlayScene");
		// A second of loading time runs before Resume, so the menu is already up when it is
		// pressed.
		EngineHost.Run(1);
		var game = GameController.SharedController();
		var ui = game.uiController;
		Press("ResumeClicked");
		// Right after Resume the joystick is still hidden; it and the mini map appear within the
		// next 0.6 s.
		Assert.Equal((1f, false, true, false), (Time.timeScale, game.menuUI.activeSelf, game.gameUI.activeSelf, game.joystick.activeSelf));
		EngineHost.Run(0.6f);
		Assert.True(game.joystick.activeSelf && game.miniMap.activeSelf);
		EngineHost.Run(5);
		Assert.Equal("Find a Mushroom: eat it or pick it up", ui.instructionsText.text);
		Assert.Equal("Part 1 : Establish your Bee Hive", ui.msgText.text);
		Assert.True(ui.instructionsText.gameObject.activeSelf && ui.msgText.gameObject.activeSelf);

		// Pause stops time and interaction. Going through Menu and then Resume gives interaction
		// back.
		Press("PauseClicked");
		Assert.Equal((0f, false), (Time.timeScale, game.CanInteract));
		Press("MenuPressed");
		Press("ResumeClicked");
		Assert.True(game.CanInteract);
		// Menu on its own also stops time, and it swaps the gameplay UI for the menu.
		Press("MenuPressed");
		Assert.Equal((0f, true, false), (Time.timeScale, game.menuUI.activeSelf, game.gameUI.activeSelf));
	}

	[Fact]
	public void AfterTheCameraIntroTheJoystickWalksRunsAndTurnsTheBeeThatFliesHighAndLands()
	{
		var game = Play();
		var bee = game.player;
		var stick = Find<EasyJoystick>();
		var camera = Camera.main.GetComponent<KTCamera>();
		// During the camera intro, one second on the stick leaves the bee where it stood on the z
		// axis.
		stick.Hold(new Vector2(0, 3));
		EngineHost.Run(1);
		Assert.InRange(bee.transform.position.z, -0.1f, 0.1f);
		stick.Release();
		EngineHost.Run(5);
		// Five seconds after release the camera has settled on its back-view target, so the stick
		// now drives the bee.
		Near(camera.targetPos, camera.transform.localPosition);

		stick.Hold(new Vector2(0, 3));
		EngineHost.Run(1);
		Assert.Equal(Constants.PlayerState.kPlayerWalking, bee.State);
		// One second of walking with the stick forward covers 2.5 to 3.5 units along +z.
		Assert.InRange(bee.transform.position.z, 2.5f, 3.5f);
		Press("DoubleRunPressed");
		EngineHost.Run(1);
		Assert.Equal(Constants.PlayerState.kPlayerRunning, bee.State);
		// A second of running costs stamina, leaving the slider between 0.8 and 0.9.
		Assert.InRange(game.uiController.gameMenuStaminaSlider.value, 0.8f, 0.9f);
		// Releases are called on the handler directly, because Press only raises a button's
		// onClick and a release is not a click.
		Find<GameplayClickHandler>().DoubleRunReleased();
		stick.Hold(new Vector2(30, 5));
		EngineHost.Run(1);
		// Running is still asserted after the run button's release, with the stick now turned to
		// the side, which turns the bee's heading to 55–65 degrees.
		Assert.Equal(Constants.PlayerState.kPlayerRunning, bee.State);
		Assert.InRange(bee.transform.eulerAngles.y, 55f, 65f);

		Press("FlyPressed");
		EngineHost.Run(5);
		// Five seconds of holding Fly lifts the bee to between 30 and 46 units.
		Assert.InRange(bee.transform.position.y, 30f, 46f);
		Find<GameplayClickHandler>().FlyReleased();
		stick.Release();
		EngineHost.Run(10);
		// Ten seconds after releasing Fly and the stick, the bee is back on the ground at about y
		// = 0.
		Assert.InRange(bee.transform.position.y, -0.1f, 0.1f);

		bee.transform.eulerAngles = new Vector3(0, 90, 20); // tipped over on the ground, it rights itself
		EngineHost.Run(4);
		Assert.InRange(Vector3.Angle(Vector3.up, bee.transform.up), 0f, 1f);
		stick.Hold(new Vector2(0, 3));
		EngineHost.Run(0.5f);
		Press("AttackClicked");
		EngineHost.Run(0.3f);
		Assert.Equal(Constants.PlayerState.kPlayerAttacking, bee.State); // the stick waits for the sting to end
		EngineHost.Run(0.5f);
		Assert.Equal(Constants.PlayerState.kPlayerWalking, bee.State);
	}

	[Fact]
	public void TheCameraSwitchesBetweenBackAndTopViewsAndADragTurnsItUntilItReturns()
	{
		Play();
		var camera = Camera.main.GetComponent<KTCamera>();
		var view = camera.transform;
		// Six seconds let the opening camera move finish before the view is switched.
		EngineHost.Run(6);
		Press("CameraClicked");
		EngineHost.Run(4);
		// Each switch is given 4 s to reach its target position and rotation before being
		// compared.
		Near(camera.topTargetPos, view.localPosition);
		Near(camera.topTargetRotation, view.localEulerAngles);
		Press("CameraClicked");
		EngineHost.Run(4);
		Near(camera.targetPos, view.localPosition);

		// A drag is mouse button 0 held with Mouse X at 1 for 0.3 s.
		HostInput.SetMouseButton(0, true);
		HostInput.SetAxis("Mouse X", 1);
		EngineHost.Run(0.3f);
		// Both inputs are cleared before the asserts, so the camera's return below happens with no
		// input held.
		HostInput.SetMouseButton(0, false);
		HostInput.SetAxis("Mouse X", 0);
		Assert.True(Vector3.Distance(camera.targetPos, view.localPosition) > 5, "the drag did not turn the camera");
		EngineHost.Run(3);
		Near(camera.targetPos, view.localPosition);
	}

	/// <summary>
	/// Only enemies under the generator's pool count as placed. The fixed enemies found by name in
	/// other tests are not in this list.
	/// </summary>
	static Enemy[] Placed(GameController game) { return game.enemyGenerator.enemyPool.GetComponentsInChildren<Enemy>(); }

	[Fact]
	public void EnemiesComeAfterTheIntroWanderChaseAndBiteTheBeeUntilItDies()
	{
		var game = Play();
		var ui = game.uiController;
		var health = ui.healthSlider.GetComponent<Slider>();
		// No enemy is placed before the intro ends; five seconds later at least one stands idle.
		Assert.Empty(Placed(game));
		EngineHost.Run(5);
		var enemy = Placed(game).First(e => e.IsIdle());
		var from = enemy.transform.position;
		EngineHost.Run(0.5f);
		Assert.True(Vector3.Distance(from, enemy.transform.position) > 1, "the enemy does not wander");

		// The bee is put 15 units to the enemy's right, which is enough to start a chase within
		// one 0.1 s step.
		game.player.transform.position = enemy.transform.position + enemy.transform.right * 15;
		EngineHost.Run(0.1f);
		Assert.Equal(EnemyState.kEnemyRunning, enemy.State);
		EngineHost.Run(3);
		// Three seconds of chasing bring the enemy close enough to attack.
		Assert.Equal(EnemyState.kEnemyAttacking, enemy.State);
		var spot = game.player.transform.position;
		game.player.transform.position = spot + Vector3.right * 60; // out of reach, the enemy gives up
		EngineHost.Run(2);
		// Sixty units away, the enemy drops back to idle within 2 s. The bee is then returned to
		// the same spot so the biting resumes.
		Assert.Equal(EnemyState.kEnemyIdle, enemy.State);
		game.player.transform.position = spot;
		// Health falling below 50 brings the low-energy message on the next frame, but not yet the
		// game-over items.
		RunUntil(() => health.value < 50, 30, "the bee is not bitten low");
		EngineHost.Run(0.1f);
		Assert.Equal("Energy Low,\nHunt Now!", ui.msgText.text);
		Assert.False(ui.gameOverItems.activeSelf);
		RunUntil(() => health.value <= 0, 30, "the bee does not die");
		Assert.Equal(Constants.PlayerState.kPlayerDead, game.player.State);
		Assert.True(ui.gameOverItems.activeSelf && ui.gameOverMessageText.gameObject.activeSelf);
	}

	[Fact]
	public void AFarEnemyIsRemovedAndPlacedAgainLater()
	{
		var game = Play();
		var bee = game.player.transform;
		EngineHost.Run(5);
		var enemy = Placed(game).First(e => e.IsIdle());
		bee.position = enemy.transform.position + Vector3.forward * 310; // still seen by the camera behind the bee
		// At 310 units away the enemy is marked dead within 2.1 s, before it is hidden.
		EngineHost.Run(2.1f);
		Assert.Equal(EnemyState.kEnemyDead, enemy.State);
		// A further 100 units and one step hide it and return it to the pool as free.
		bee.position += Vector3.forward * 100;
		EngineHost.Run(0.1f);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.True(enemy.IsFree());
		int placed = Placed(game).Length;
		EngineHost.Run(12);
		Assert.True(Placed(game).Length > placed, "no enemy was placed again");
		// The pool still holds 10 children after the new placement, so placing again reuses pooled
		// enemies rather than adding new ones.
		Assert.Equal(10, game.enemyGenerator.enemyPool.childCount);
	}

	[Fact]
	public void TheOnlyEnemyOfTheOnlyKindIsPlacedToo()
	{
		var game = Play();
		var generator = game.enemyGenerator;
		// One kind with a maxCount of 1, using the first kind's prefab, is the smallest data the
		// generator can get.
		generator.enemiesData = new[] { new EnemyData { prefab = generator.enemiesData[0].prefab, maxCount = 1 } };
		EngineHost.Run(5);
		Assert.Single(Placed(game));
	}

	[Fact]
	public void AttacksTakeTheAttackValueColourTheBarAndAKillGivesAPRefillsHealthAndLevelsUp()
	{
		// Currency staged before Play survives the forced first launch, so the bee starts at 900.
		Controller.UpdateCurrency(900);
		var game = Play();
		var ui = game.uiController;
		var health = ui.healthSlider.GetComponent<Slider>();
		var beetle = Named<Enemy>("FireBeetle");
		var bar = beetle.energyBar.GetComponent<EnergyBarToolkit.FilledRendererUGUI>();
		game.player.transform.position = beetle.transform.position + new Vector3(0, 0, -4);
		// Fighting starts only once the beetle has hurt the bee, bringing health below 250.
		RunUntil(() => health.value < 250, 5, "the beetle does not hurt the bee");
		var colours = new Color[4];
		for (int i = 0; i < 4; i++)
		{
			Press("AttackClicked");
			// Every tap takes 70: after the 1st, 2nd, 3rd and 4th taps the beetle has maxHealth −
			// 70, −140, −210 and −280.
			Assert.Equal(beetle.maxHealth - 70 * (i + 1), beetle.energyBar.valueCurrent);
			colours[i] = bar.spriteBarColor;
			EngineHost.Run(0.6f);
		}
		// The bar's colour steps from green to yellow to red as the beetle's health drops over
		// these four taps.
		Assert.Equal(new[] { Color.green, Color.green, Color.yellow, Color.red }, colours);

		// The fifth tap kills the beetle, so the test assumes a maxHealth above 280 and at most
		// 350 (5 × 70).
		Press("AttackClicked");
		Assert.Equal(EnemyState.kEnemyDead, beetle.State);
		// The kill pays 150: 900 + 150 = 1050. Level 2 and its 2000 mark then show, health is
		// refilled, and "Level Up" appears one frame later.
		Assert.Equal(1050, Controller.GetCurrency());
		Assert.Equal(("2", "1050/2000", 1050f), (ui.levelTextGameplay.text, ui.currencyText.text, ui.levelProgressSlider.value));
		Assert.Equal(health.maxValue, health.value);
		EngineHost.Run(0.1f);
		Assert.Equal("Level Up", ui.msgText.text);
	}

	[Fact]
	public void NearAMushroomTheBeeCanEatItWhichRefillsHungerAndMovesTheTutorialOn()
	{
		var game = Play();
		var ui = game.uiController;
		var water = ui.waterSlider.GetComponent<Slider>();
		var mushroom = Named<Food>("Mushroom1");
		// The eat and pick-up buttons appear only once the bee touches food.
		Assert.False(ui.eatButton.gameObject.activeSelf);
		Touch(game.player, mushroom);
		Assert.True(ui.eatButton.gameObject.activeSelf && ui.pickUpButton.gameObject.activeSelf);
		// Hunger, shown on the water slider, starts between 0.7 and 0.75, so eating visibly
		// refills it to 1.
		Assert.InRange(water.value, 0.7f, 0.75f);

		Press("EatPressed");
		Assert.False(mushroom.gameObject.activeSelf || ui.eatButton.gameObject.activeSelf || ui.pickUpButton.gameObject.activeSelf);
		Assert.Equal(1, water.value, 3);
		// Eating the first mushroom moves the tutorial to the first worker stage and shows every
		// worker of the first group.
		Assert.Equal(KTMessageType.kWorkers1, Controller.GetMessageType());
		Assert.All(game.workersController.workerData[0].workers, w => Assert.True(w.gameObject.activeSelf));
		EngineHost.Run(0.6f);
		Assert.Equal("Find 3 Worker Bees for your Colony", ui.instructionsText.text);
	}

	[Fact]
	public void AMushroomDroppedAtTheHiveBeforeTheQueenComesJustLiesThereButByHerItFeedsHer()
	{
		var bee = Play().player;
		var mushroom = Named<Food>("Mushroom4").transform;
		// Before the queen's stage, food dropped at the hive lands 0.5 up and 2.5 ahead of the
		// bee, and it pays nothing.
		Touch(bee, mushroom);
		Press("PickUpPressed");
		bee.transform.position = Named<Transform>("Hive").position;
		EngineHost.Run(0.1f);
		Press("DropDownPressed");
		Near(bee.transform.TransformPoint(new Vector3(0, 0.5f, 2.5f)), mushroom.position);
		Assert.Equal(0, Controller.GetCurrency());

		// The scene is restarted without a new launch, so the queen stage, the unlocked queen and
		// her move staged here are what the new scene reads.
		Stage(KTMessageType.kQueenFood1);
		Controller.UnlockQueen();
		Controller.MoveQueen();
		var game = StartPlaying();
		var ui = game.uiController;
		bee = game.player;
		var queenBar = ui.queenSlider.GetComponent<Slider>();
		mushroom = Named<Food>("Mushroom4").transform;
		Touch(bee, mushroom);
		Press("PickUpPressed");
		// The bee goes 3 units to the queen's −x side, and the queen's bar is checked to be below
		// full before the drop.
		bee.transform.position = bee.queen.transform.position + new Vector3(-3, 0, 0);
		EngineHost.Run(0.1f);
		Assert.True(queenBar.value < 1);
		Press("DropDownPressed");
		Assert.False(mushroom.gameObject.activeSelf);
		// Feeding the queen consumes the mushroom, pays 400, fills her bar and moves the tutorial
		// on to the soldier stage.
		Assert.Equal(400, Controller.GetCurrency());
		Assert.Equal(1, queenBar.value, 3);
		Assert.Equal(KTMessageType.kSoliders1, Controller.GetMessageType());
		EngineHost.Run(0.1f);
		Assert.Equal("Fed the Queen", ui.msgText.text);
	}

	[Fact]
	public void HungerFallingLowWarnsAndHoldingDrinkRefillsIt()
	{
		var game = Play();
		var ui = game.uiController;
		var water = ui.waterSlider.GetComponent<Slider>();
		water.value = 0.31f; // as two and a half minutes without food leave it
		// Starting at 0.31, four seconds bring the hunger warning.
		EngineHost.Run(4);
		Assert.Equal("Your Bee is getting hungry!", ui.msgText.text);

		game.player.transform.position = Named<Transform>("Pond").position;
		EngineHost.Run(0.5f);
		// Two seconds of holding Drink at the pond raise hunger to about 0.4.
		Press("DrinkButtonPressed");
		EngineHost.Run(2);
		Assert.InRange(water.value, 0.39f, 0.41f);
		Find<GameplayClickHandler>().DrinkButtonReleased();
		EngineHost.Run(1);
		// After the release it does not rise any more: a second later it is still between 0.39 and
		// 0.4.
		Assert.InRange(water.value, 0.39f, 0.4f);
	}

	[Fact]
	public void AWorkerFoundByTouchFollowsTheBeeAndACompleteGroupGoesHomeAlongItsPath()
	{
		// The stage is staged with the first worker of group 1 already found, so touching worker
		// index 1 makes two.
		Stage(KTMessageType.kWorkers1);
		Controller.UnlockWorker(1, 1);
		var game = Play();
		var bee = game.player;
		var group = game.workersController.workerData[0].workers;
		var home = Named<Transform>("WorkerHome");
		// UnlockWorker takes the worker's number and then its group, so touching index 1 saves
		// worker 2 of group 1.
		Touch(bee, group[1]);
		Assert.True(Controller.IsWorkerUnlocked(2, 1));
		bee.transform.position += new Vector3(20, 0, 0);
		EngineHost.Run(4);
		// A bee 20 units away is followed to between 5 and 7 units within 4 s.
		Assert.InRange(Distance(group[1], bee), 5, 7);

		Assert.False(game.workersController.workerData[1].workers[0].gameObject.activeSelf);
		// The third touch completes group 1, which advances the stage and shows the first worker
		// of group 2.
		Touch(bee, group[2]);
		Assert.Equal(KTMessageType.kWorkers2, Controller.GetMessageType());
		Assert.True(game.workersController.workerData[1].workers[0].gameObject.activeSelf);
		Assert.All(group, w => Assert.True(Distance(w, home) > 40));
		EngineHost.Run(12);
		Assert.All(group, w => Assert.InRange(Distance(w, home), 0, 11)); // the home area is 12 m wide: they stop on entering it
	}

	[Fact]
	public void TheLastWorkerBringsTheQueenWhoGoesHomeWhenTheBeeMeetsHerAndGetsHungry()
	{
		// Group 1 is complete, and workers 1 and 2 of group 2 are found; touching index 2 of group
		// 2 is the last worker.
		Stage(KTMessageType.kWorkers2);
		for (int n = 1; n <= 3; n++) Controller.UnlockWorker(n, 1);
		Controller.SetCurrentWorkerCategory(2);
		Controller.UnlockWorker(1, 2);
		Controller.UnlockWorker(2, 2);
		var game = Play();
		var ui = game.uiController;
		var queen = game.workersController.queen;
		Assert.False(queen.gameObject.activeSelf || ui.queenSlider.gameObject.activeSelf);
		Touch(game.player, game.workersController.workerData[1].workers[2]);
		Assert.Equal(KTMessageType.kQueenHi, Controller.GetMessageType());
		Assert.True(queen.gameObject.activeSelf && ui.queenSlider.gameObject.activeSelf);
		Assert.Equal("Your Queen has arrived!!", ui.msgText.text);

		// Touching the queen starts her follow stage; within 20 s she reaches the worker home.
		Touch(game.player, queen);
		Assert.Equal(KTMessageType.kQueenFollow, Controller.GetMessageType());
		EngineHost.Run(20);
		Assert.InRange(Distance(queen, Named<Transform>("WorkerHome")), 0, 11);
		Assert.Equal("Your Queen is hungry: bring her a Mushroom", ui.instructionsText.text);
		// Her bar has begun to fall but is not empty: 0.9 to 0.999 after those 20 s.
		Assert.InRange(ui.queenSlider.GetComponent<Slider>().value, 0.9f, 0.999f);
	}

	[Fact]
	public void AFoundAttackBeeFollowsOrStaysAsOrderedAndOnACallRunsToTheNearestEnemyAndAttacksIt()
	{
		Stage(KTMessageType.kSoliders1);
		var game = Play();
		var bee = game.player;
		var ui = game.uiController;
		var soldier = game.workersController.soliderData[0].workers[0];
		Touch(bee, soldier);
		Assert.Equal("You found a Attack Bee for your Colony", ui.msgText.text);
		// Each move is 20 units on +z, and the follow state is checked 3 s later. A follower ends
		// 5–7 units away; an ordered stay leaves the soldier where it was.
		bee.transform.position += new Vector3(0, 0, 20);
		Press("FollowUnfollowPressed");
		EngineHost.Run(3);
		Assert.Equal("The Attack Bees are Following You", ui.msgText.text);
		Assert.InRange(Distance(soldier, bee), 5, 7);
		Press("FollowUnfollowPressed");
		var stayed = soldier.transform.position;
		bee.transform.position += new Vector3(0, 0, 20);
		EngineHost.Run(3);
		Assert.Equal("You are on your Own", ui.msgText.text);
		Near(stayed, soldier.transform.position);

		// The bee is sent to (−40, 0, 20), and living enemies are ranked by their distance to it
		// before the call.
		bee.transform.position = new Vector3(-40, 0, 20);
		EngineHost.Run(0.1f);
		var near = UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => e.State != EnemyState.kEnemyDead).OrderBy(e => Distance(e, bee)).ToArray();
		Press("CallClicked");
		Assert.Equal("Help is on the Way", ui.helpText.text);
		// The call targets only the nearest enemy: the soldier kills it within 20 s and stays near
		// it.
		RunUntil(() => near[0].State == EnemyState.kEnemyDead, 20, "the attack bee does not kill the nearest enemy");
		Assert.InRange(Distance(soldier, near[0]), 0, 6);
		// The second nearest is left at full health.
		Assert.Equal(near[1].maxHealth, near[1].energyBar.valueCurrent);
	}

	[Fact]
	public void TasksAndMiniTasksRewardTheBeeAndTheLogsBuildItsHomeBase()
	{
		var game = Play();
		var bee = game.player;
		var ui = game.uiController;
		var honeyPot = Named<Task>("HoneyPot");
		Touch(bee, honeyPot);
		// The honey pot alone pays 1000, marks task 1 complete and turns its particle effect off.
		Assert.Equal((1000, true, false), (Controller.GetCurrency(), Controller.IsTaskCompleted(1), honeyPot.particleEffect.activeSelf));
		Assert.Equal("You found the Honey Pot!", ui.helpText.text);
		Assert.True(Playing("TaskDone"));
		Touch(bee, Named<Task>("Flower1"));
		// The first flower pays nothing; the second pays the 1000, so the flower task pays only
		// once both are touched.
		Assert.Equal(1000, Controller.GetCurrency());
		Touch(bee, Named<Task>("Flower2"));
		Assert.Equal(2000, Controller.GetCurrency());
		Assert.Equal("You pollinated the Flowers!", ui.helpText.text);

		var logs = UnityEngine.Object.FindObjectsOfType<Log>();
		Touch(bee, logs[0]);
		// Each log hides on touch; the first pays 100.
		Assert.Equal(2100, Controller.GetCurrency());
		Assert.True(Playing("logTouch") && !logs[0].gameObject.activeSelf);
		foreach (var log in logs.Skip(1)) Touch(bee, log);
		// The remaining logs bring the total to 4000, with the home-base message and sound.
		Assert.Equal(4000, Controller.GetCurrency());
		Assert.Equal("Your Home Base is Complete!", ui.msgText.text);
		Assert.True(Playing("homeComplete"));
	}

	[Fact]
	public void ABookEnablesItsPowerInTheShopTheCatTipsTheCaveFogsAndTheTrunkSounds()
	{
		var game = Play();
		var bee = game.player;
		var ui = game.uiController;
		var book = Named<Book>("ElectricityBook");
		// The lightning button in the menu stays disabled until its book is found.
		Assert.False(ui.menuLighteningButton.button.interactable);
		Touch(bee, book);
		Assert.False(book.gameObject.activeSelf);
		Assert.Equal("You found the Electricity Book! Its power is now in the shop", ui.msgText.text);
		Press("MenuPressed");
		// Only the found book's power is enabled; the fireball stays off. Resume is pressed next
		// because the menu pauses play.
		Assert.Equal((true, false), (ui.menuLighteningButton.button.interactable, ui.menuFireballButton.button.interactable));
		Press("ResumeClicked");

		var cat = Named<WiseObject>("WiseCat");
		Touch(bee, cat);
		// The cat's message is one of its tips, chosen from its tips list.
		Assert.Contains(ui.msgText.text, cat.tips);
		Assert.True(Playing("wise"));

		var cave = Named<CaveArea>("CaveEntrance");
		Assert.True(Playing("dayBackground"));
		Touch(bee, cave);
		// Entering the cave turns fog on and swaps the day background music for the cave music;
		// touching it again on the way out swaps them back.
		Assert.True(RenderSettings.fog && Playing("cave") && !Playing("dayBackground"));
		bee.transform.position += new Vector3(0, 0, -5); // out again, through the entrance
		EngineHost.Run(0.1f);
		Touch(bee, cave);
		Assert.False(RenderSettings.fog || Playing("cave") || !Playing("dayBackground"));

		var trunk = Named<Trunk>("Trunk").GetComponent<AudioSource>();
		Assert.False(trunk.isPlaying);
		// The trunk's sound starts once the bee is 1 below and 2.5 on the −z side of it.
		bee.transform.position = trunk.transform.position + new Vector3(0, -1, -2.5f);
		EngineHost.Run(0.1f);
		Assert.True(trunk.isPlaying);
	}

	static Enemy NextInvader()
	{
		// Only invaders not yet dead count, so the second call skips the first invader once it is
		// defeated.
		Func<Enemy> alive = () => UnityEngine.Object.FindObjectsOfType<InvadingEnemy>().Select(i => i.GetComponent<Enemy>()).FirstOrDefault(e => e.State != EnemyState.kEnemyDead);
		// Up to 16 s of waiting for an invader, checked in 0.1 s steps; the search runs once more
		// to return the one found.
		RunUntil(() => alive() != null, 16, "no invader comes");
		return alive();
	}

	[Fact]
	public void KillingTheAntBringsTheSpiderAndTheSpiderTheFirstBoss()
	{
		Stage(KTMessageType.kEnemyAnt);
		var game = Play();
		var ui = game.uiController;
		var spider = game.workersController.spider;
		Assert.False(spider.gameObject.activeSelf);
		// Defeating the ant moves the stage to the spider and shows it.
		Defeat(game.player, game.workersController.ant);
		Assert.Equal(KTMessageType.kEnemySpider, Controller.GetMessageType());
		Assert.True(spider.gameObject.activeSelf);
		EngineHost.Run(0.6f);
		Assert.Equal("A Spider is near your Hive: defeat it", ui.instructionsText.text);

		Assert.False(Shown("SpiderBossGroup"));
		Defeat(game.player, spider);
		// Defeating the spider ends part 1: the bosses stage begins, the spider boss group
		// appears, and the part-complete sound plays.
		Assert.Equal((KTMessageType.kBosses, true), (Controller.GetMessageType(), Shown("SpiderBossGroup")));
		Assert.Equal("Part 1 Complete!!", ui.msgText.text);
		Assert.True(Playing("partComplete"));
		// A bit over 3 s later the part message gives way to the next one and to the boss
		// instruction.
		EngineHost.Run(3.1f);
		Assert.Equal("Establish your Dominance", ui.msgText.text);
		Assert.Equal("Defeat the Spider Boss", ui.instructionsText.text);
	}

	[Fact]
	public void ABossIsFollowedByItsInvasionThenTheNextBossAndUnlocksItsClansOutpostLater()
	{
		Stage(KTMessageType.kBosses);
		Controller.SetUnlockBoss(Boss.kBossSpider);
		var game = Play();
		var ui = game.uiController;
		game.dependentUnlocker.scheduleTimeInMinutes = 0.25f; // the editor's 10 minutes, shortened
		// The clan outpost and the treasure are both hidden before the spider boss falls; the
		// treasure shows at once on the kill.
		Assert.False(Shown("SpiderClanOutpost") || Shown("SpiderBossTreasure"));
		Defeat(game.player, Named<Enemy>("SpiderBoss"));
		Assert.Equal(KTMessageType.kInvasion, Controller.GetMessageType());
		Assert.True(Playing("boss") && Playing("clanBossDefeat") && Shown("SpiderBossTreasure"));
		EngineHost.Run(0.6f);
		Assert.Equal("Spiders are invading! Defeat them", ui.instructionsText.text);

		Defeat(game.player, NextInvader());
		// One invader is not enough; the next boss group shows only after the second is defeated.
		Assert.False(Shown("LadybugBossGroup"));
		Defeat(game.player, NextInvader());
		Assert.Equal((KTMessageType.kBosses, true), (Controller.GetMessageType(), Shown("LadybugBossGroup")));
		EngineHost.Run(0.6f);
		Assert.Equal("Defeat the Ladybug Boss", ui.instructionsText.text);
		// The outpost comes later: 0.25 minutes is 15 s, which matches the 15 s RunUntil allows.
		RunUntil(() => Shown("SpiderClanOutpost"), 15, "the spider's clan outpost is not unlocked");
	}

	[Fact]
	public void TheClansEndInTheSuperBossesTheLastOneWinsTheGameAndResetBossesStartsThemAgain()
	{
		// All six bosses are killed, and all but the ant as super bosses (Take(5)), so only the
		// super ant is left to fight.
		var bosses = new[] { Boss.kBossSpider, Boss.kBossLadyBug, Boss.kBossMantis, Boss.kBossRhinoBeetle, Boss.kBossScorpion, Boss.kBossAnt };
		foreach (var b in bosses) Controller.KillBoss(b);
		foreach (var b in bosses.Take(5)) Controller.KillSuperBoss(b);
		Controller.KillEnemyClan(1);
		Controller.KillEnemyClan(2);
		// Message 26 is given instead of the clan-boss stage's own number.
		Stage(KTMessageType.kClanBosses, 26);
		Controller.SetUnlockClanBoss(3);
		var game = Play();
		var ui = game.uiController;
		Defeat(game.player, Named<Enemy>("Clan3Boss"));
		Assert.Equal(KTMessageType.kInvasion, Controller.GetMessageType());
		EngineHost.Run(0.6f);
		Assert.Equal("The Rhino Beetle Clan is invading! Defeat them", ui.instructionsText.text);
		Defeat(game.player, NextInvader());
		Defeat(game.player, NextInvader());
		// Two invaders end the rhino beetle clan's invasion and bring back the clan-boss stage for
		// clan 4.
		Assert.Equal(KTMessageType.kClanBosses, Controller.GetMessageType());

		Defeat(game.player, Named<Enemy>("Clan4Boss"));
		Assert.Equal(KTMessageType.kSuperBosses, Controller.GetMessageType());
		Assert.Equal("Part 3 Complete!!", ui.msgText.text);
		// Only the super ant's group is active, since the other five super bosses are staged as
		// killed.
		Assert.Equal(new[] { "SuperAntGroup" }, game.workersController.superBossesGroups.Where(g => g.activeInHierarchy).Select(g => g.name));
		Defeat(game.player, Named<Enemy>("SuperAnt"));
		Assert.Equal(KTMessageType.kGameWon, Controller.GetMessageType());
		EngineHost.Run(1.1f);
		Assert.Equal("You Won The Game!!!!", ui.msgText.text);
		Assert.True(Playing("gameWon"));

		// Reloaded without a new launch, so the won game's saved progress is what the menu's reset
		// acts on.
		Load("GamePlayScene"); // the next game
		EngineHost.Run(1);
		Press("MeResetBosses");
		// Resetting the bosses returns the stage to kBosses, clears the spider's kill and shows
		// its group again.
		Assert.Equal((KTMessageType.kBosses, false, true), (Controller.GetMessageType(), Controller.IsBossKilled(Boss.kBossSpider), Shown("SpiderBossGroup")));
		Press("ResumeClicked");
		EngineHost.Run(0.6f);
		Assert.Equal("Defeat the Spider Boss", GameController.SharedController().uiController.instructionsText.text);
	}

	[Fact]
	public void LairsOutpostsCampsAndSuperLairsShowAsTheSavedProgressUnlocksThem()
	{
		Controller.KillBoss(Boss.kBossSpider); // its outpost belongs to clan 1, still standing
		Controller.KillBoss(Boss.kBossLadyBug); // its outpost belongs to clan 2, defeated
		Controller.KillEnemyClan(2); // clan 2 unlocks the mantis and rhino beetle super bosses
		Controller.KillSuperBoss(Boss.kBossMantis);
		Play();
		var places = new[] { "SpiderBossLair", "LadybugBossLair", "MantisBossLair", "SpiderClanOutpost", "LadybugClanOutpost", "MantisClanOutpost",
			"Clan1Camp", "Clan2Camp", "SuperSpiderLair", "SuperMantisLair", "SuperRhinoBeetleLair" };
		// Lairs show only for living bosses (mantis). Outposts show for killed bosses whose clan
		// stands (spider), and camps for clans still standing (clan 1). Super lairs show only
		// where unlocked and not yet killed: rhino beetle shows, mantis's was killed, and the
		// spider's clan 1 is still standing.
		Assert.Equal(new[] { false, false, true, true, false, false, true, false, false, false, true }, places.Select(Shown));
	}
}
