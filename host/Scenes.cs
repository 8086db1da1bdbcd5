// Host scenes: builds the objects of the Splash and MenuScene scenes as the Unity editor had set them up.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Build method here is called by the engine's scene loading, after the previous scene's root
/// objects are destroyed and before the new objects are woken.
/// </summary>
public static class Scenes
{
	// Off-screen offsets of the menu's panels (a panel at 0,0 is on screen).
	const float PanelX = 1500, PanelY = 1000;

	public static void Register()
	{
		// This only maps names to builders; nothing is built until a scene of that name is loaded.
		// Registering a name again replaces its builder.
		EngineHost.RegisterScene("Splash", BuildSplash);
		EngineHost.RegisterScene("MenuScene", BuildMenu);
		EngineHost.RegisterScene("GamePlayScene", GamePlayScene.Build);
	}

	static void BuildSplash()
	{
		// The Splash component sits on its own root object, and the title Text goes under a
		// separate Canvas root.
		Build.Add<Splash>(Build.Obj("Splash"));
		Build.Text("Title", Build.Obj("Canvas").transform, "Honey Bee");
	}

	static void BuildMenu()
	{
		var canvas = Build.Obj("Canvas").transform;
		var menuGo = Build.Obj("Menu");
		// The upgrade sound is a 0.5 s clip on the Menu's own object. It does not loop and does
		// not play on enable.
		Build.Audio(menuGo, "UpgradeSound", 0.5f);
		var menu = Build.Add<Menu>(menuGo, m =>
		{
			// Menu gets both signs of each offset, e.g. XNegValue -1500 and XPosValue 1500, the
			// same values used to park the panels below.
			m.XNegValue = -PanelX; m.XPosValue = PanelX;
			m.YNegValue = -PanelY; m.YPosValue = PanelY;
		});
		// Most buttons below message the handler's GameObject, not the component. The handler's
		// menu field links it to the Menu built above.
		var handler = Build.Add<MenuClickHandler>(Build.Obj("MenuClickHandler"), h => h.menu = menu).gameObject;
		menu.adventurePointsText = Build.Text("AdventurePoints", Build.Obj("TopBar", canvas).transform);

		// Each button is named after the handler method its OnClick calls.
		var main = Panel("MainMenu", canvas, 0, 0);
		Buttons(main, handler, "StartGame", "ShowUpgradesMenu", "ShowAdventurePointsFromMainMenu", "ShowMyClan", "ShowEnemyClan",
			"ShowSettings", "ShowBosses", "ShowSuperBosses", "ShowMoreGames", "GoToRate");
		// The main menu is placed at 0,0, so it is the panel on screen at the start; every other
		// panel starts at an off-screen offset.
		menu.mainMenuTransform = main;

		// The upgrades, adventure points and loading panels are all parked 1000 units below (y =
		// -PanelY).
		var upgrades = Panel("UpgradesMenu", canvas, 0, -PanelY);
		// The slider is returned into the matching slider field, while its price Text is written
		// into the matching text field through out.
		menu.strengthSlider = UpgradeBar(upgrades, handler, "Strength", out menu.strengthUpgradeText);
		menu.attackSlider = UpgradeBar(upgrades, handler, "Attack", out menu.attackUpgradeText);
		menu.magicSlider = UpgradeBar(upgrades, handler, "Magic", out menu.magicUpgradeText);
		Buttons(upgrades, handler, "ShowAdventurePointsFromUpgradesMenu", "HideUpgradesMenu");
		menu.upgradesMenuTransform = upgrades;

		var points = Panel("AdventurePointsMenu", canvas, 0, -PanelY);
		Build.Text("FreeVideoLabel", points, "Watch a video for free Adventure Points");
		// This button messages the Menu's object rather than the click handler, so
		// ShowRewardedVideo goes to the components on Menu's object.
		Buttons(points, menuGo, "ShowRewardedVideo");
		Buttons(points, handler, "HideAdventurePoints");
		menu.adventurePointsMenuTransform = points;

		var loading = Panel("LoadingMenu", canvas, 0, -PanelY);
		Build.Text("LoadingLabel", loading, "Loading...");
		menu.loadingMenuTransform = loading;

		// Settings is parked to the left (x = -PanelX); the clan, bosses and super bosses panels
		// are parked to the right.
		var settings = Panel("SettingsMenu", canvas, -PanelX, 0);
		menu.qualityButton = Build.Child<QualityButton>("Quality", settings, q =>
		{
			// The toggles show the level; the buttons beside them set it.
			q.highToggle = Build.Toggle("HighToggle", q.transform);
			q.mediumToggle = Build.Toggle("MediumToggle", q.transform);
			q.lowToggle = Build.Toggle("LowToggle", q.transform);
			foreach (var t in new[] { q.highToggle, q.mediumToggle, q.lowToggle }) t.interactable = false;
			// These buttons message the QualityButton's own object, so HighPressed, MediumPressed
			// and LowPressed never reach the click handler.
			Buttons(q.transform, q.gameObject, "HighPressed", "MediumPressed", "LowPressed");
		});
		Buttons(settings, handler, "HideSettings");
		menu.settingsMenuTransform = settings;

		menu.myClanMenu = Clan("MyClanMenu", canvas, handler, false, "HideMyClan",
			"Worker Bee", "Soldier Bee", "Queen Bee", "Drone Bee", "Nurse Bee", "Scout Bee");
		menu.enemyClanMenu = Clan("EnemyClanMenu", canvas, handler, true, "HideEnemyClan",
			"Ladybug Clan", "Mantis Clan", "Rhino Beetle Clan", "Scorpion Clan");

		var bosses = Panel("BossesMenu", canvas, PanelX, 0);
		// Object names drop spaces, e.g. "Rhino Beetle" gives an object named RhinoBeetleBoss
		// labelled "Rhino Beetle Boss".
		foreach (var b in new[] { "Spider", "Ladybug", "Bee", "Mantis", "Rhino Beetle", "Scorpion", "Ant" })
			Build.Text(b.Replace(" ", "") + "Boss", bosses, b + " Boss");
		Buttons(bosses, handler, "HideBosses");
		menu.bossesMenuTransform = bosses;

		var superBosses = Panel("SuperBossesMenu", canvas, PanelX, 0);
		foreach (var b in new[] { "Lion", "Pteranodon", "Fire Ant" })
			Build.Text(b.Replace(" ", "") + "SuperBoss", superBosses, "Super " + b);
		Buttons(superBosses, handler, "HideSuperBosses");
		menu.superBossesMenuTransform = superBosses;

		// A single level button is built under the main menu: a number label, three star Images
		// and a lock Image with its own label.
		var level = Build.Child<LevelButton>("LevelButton", main);
		level.numberLabel = Build.Text("Number", level.transform, "1");
		level.starSprites = new[] { Build.Image("Star1", level.transform, "Star"), Build.Image("Star2", level.transform, "Star"), Build.Image("Star3", level.transform, "Star") };
		level.lockSprite = Build.Image("Lock", level.transform, "Lock");
		Build.Text("LockLabel", level.lockSprite.transform, "locked");
		level.lockSprite.gameObject.SetActive(false); // level 1 is always open, as Init(1, true, 0) leaves it

		// The message Text is created inside init, so it is already set when the popup is stored
		// on the menu.
		menu.popup = Build.Child<Popup>("Popup", canvas, p => p.messageLabel = Build.Text("PopupMessage", p.transform));
		Buttons(menu.popup.transform, menu.popup.gameObject, "OkButtonClicked");
		// The popup is hidden only after its OK button is wired to OkButtonClicked on the popup's
		// own object.
		menu.popup.gameObject.SetActive(false);

		// The live scene is built last, as root objects beside the canvas rather than under it.
		BuildLiveScene();
	}

	/// <summary>
	/// Each panel is an object under the canvas at the given local offset. It gets a Background
	/// Image whose sprite is named after the panel, e.g. MainMenuBackground.
	/// </summary>
	static Transform Panel(string name, Transform canvas, float x, float y)
	{
		var panel = Build.Obj(name, canvas, new Vector3(x, y, 0)).transform;
		Build.Image("Background", panel, name + "Background");
		return panel;
	}

	// Buttons whose OnClick calls the method of their name on the target, as the editor's OnClick entries do.
	static void Buttons(Transform parent, GameObject target, params string[] names)
	{
		foreach (var n in names) Button(parent, target, n);
	}

	static Button Button(Transform parent, GameObject target, string name)
	{
		var button = Build.Button(name, parent);
		// The lambda captures this button's own name and target, so each click sends exactly that
		// name.
		button.onClick.AddListener(() => target.SendMessage(name));
		return button;
	}

	// An upgrade's bar (1..10 points) and its button with the price inside, which Menu hides at 10 points.
	static Slider UpgradeBar(Transform panel, GameObject handler, string name, out Text price)
	{
		// The bar spans 0 to 10 and starts empty. Its button is named UpgradeStrength,
		// UpgradeAttack or UpgradeMagic and messages the handler.
		var bar = Build.Slider(name + "Bar", panel, 0, 10, 0);
		price = Build.Text(name + "Price", Button(panel, handler, "Upgrade" + name).transform);
		return bar;
	}

	static ClanMenu Clan(string name, Transform canvas, GameObject handler, bool isEnemy, string back, params string[] members)
	{
		// Clan panels are parked to the right like the bosses panels, and their back button is
		// added before the members.
		var panel = Panel(name, canvas, PanelX, 0);
		Buttons(panel, handler, back);
		return Build.Add<ClanMenu>(panel.gameObject, c =>
		{
			c.isEnemyClan = isEnemy;
			c.idleAnimName = "idle";
			c.deathAnimName = "death";
			// clanMembers keeps the order of members, so index 0 is the first name given.
			c.clanMembers = new GameObject[members.Length];
			for (int i = 0; i < members.Length; i++)
			{
				var m = Build.Text("Member" + (i + 1), panel, members[i]).gameObject;
				// Only enemy members get a legacy Animation, with 1 s idle and death clips
				// matching idleAnimName and deathAnimName.
				if (isEnemy) Build.Animation(m, 1f, "idle", "death");
				c.clanMembers[i] = m;
			}
		});
	}

	// The 3D scene behind the menu: one of two chase combinations per launch, and the avatar.
	static void BuildLiveScene()
	{
		var live = Build.Obj("LiveScene");
		var combos = new GameObject[2];
		for (int i = 0; i < combos.Length; i++)
		{
			// The two combinations sit 20 units apart along z (0 and 20). Each holds an enemy 5
			// units ahead of a bee at the combination's origin.
			combos[i] = Build.Obj("Combination" + (i + 1), live.transform, new Vector3(0, 0, 20 * i));
			var enemyGo = Build.Obj(i == 0 ? "MenuAnt" : "MenuSpider", combos[i].transform, new Vector3(0, 0, 5));
			Build.Animation(enemyGo, 0.8f, "idle", "run");
			var enemy = Build.Add<MenuEnemy>(enemyGo, e => { e.runAnimName = "run"; e.runAnimSpeed = 1.2f; });
			var beeGo = Build.Obj("MenuBee", combos[i].transform);
			Build.Animation(beeGo, 0.6f, "idle", "run");
			// Each bee is given the enemy of its own combination.
			Build.Add<MenuPlayer>(beeGo, p => { p.enemy = enemy; p.runAnimName = "run"; p.runSpeed = 1.5f; });
			// Both combinations start inactive; nothing in this method turns either one on.
			combos[i].SetActive(false);
		}
		Build.Add<LiveSceneHandler>(live, h => h.liveCombinations = combos);

		// The avatar is a root object at x = 3, outside LiveScene.
		var avatar = Build.Obj("MenuAvatar", null, new Vector3(3, 0, 0));
		Build.Add<MenuAvatar>(avatar, a =>
		{
			a.myAnimation = Build.Animation(avatar, 1f, "idle", "fly", "attack");
			a.anims = new[] { "idle", "fly", "attack" };
			// animTimes pairs with anims by index: idle 3, fly 2, attack 1.
			a.animTimes = new[] { 3, 2, 1 };
		});
	}
}
