// Host scene "GamePlayScene": the gameplay scene's objects, built in code with the values the Unity editor had set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EnergyBarToolkit;
using DigitalRuby.ThunderAndLightning;
using B = Build;
using Boss = Constants.EnemyBossType;
using Foe = Constants.EnemyType;

/// <summary>
/// Builds the gameplay scene in code. The static fields below are how one builder hands objects to
/// the next, so the builders depend on the order Build runs them in.
/// </summary>
public static class GamePlayScene
{
	/// <summary>
	/// Bosses and BossNames are parallel arrays: entry i of one names entry i of the other. Groups
	/// and Menu size their boss arrays from Bosses.Length, which is six.
	/// </summary>
	static readonly Boss[] Bosses = { Boss.kBossSpider, Boss.kBossLadyBug, Boss.kBossMantis, Boss.kBossRhinoBeetle, Boss.kBossScorpion, Boss.kBossAnt };
	static readonly string[] BossNames = { "Spider", "Ladybug", "Mantis", "Rhino Beetle", "Scorpion", "Ant" };
	/// <summary>
	/// The four clans are numbered 1 to 4 by their position here plus one. Systems, Menu and Groups
	/// size their clan arrays from this array's length.
	/// </summary>
	static readonly string[] ClanNames = { "Ladybug Clan", "Mantis Clan", "Rhino Beetle Clan", "Scorpion Clan" };

	// The objects the builders below join, for the scene being built.
	static GameController game;
	/// <summary>
	/// Each of these fields is null until the builder that creates it has run. For example, ui is
	/// set in BuildUI, items in Systems, bee in BuildBee, and hive and cameraPath in World.
	/// </summary>
	static UIController ui;
	static GameplayClickHandler clicks;
	static InteractableItemsController items;
	static KTPlayer bee;
	static Transform prefabs, hive;
	static GameObject mapIcon;
	static SWS.PathManager cameraPath;

	/// <summary>
	/// Order matters here. game, clicks, prefabs and mapIcon must exist before World and BuildUI
	/// use them. BuildBee needs cameraPath from World. Helpers, WorldEnemies and Groups need items
	/// and game.dependentUnlocker from Systems, and Helpers also needs bee.
	/// </summary>
	public static void Build()
	{
		B.Add<KTInApp>(Obj("KTInApp")); // awake before GameController.OnEnable looks for it
		B.Add<ShareController>(Obj("ShareController"));
		// The callback sets the ad interval to 60 seconds on the new GameController.
		game = B.Add<GameController>(Obj("GameController"), g => g.adShowTimeInSeconds = 60f);
		clicks = B.Add<GameplayClickHandler>(Obj("GameplayClickHandler"), h =>
		{
			h.followSprite = B.Sprite("Follow");
			h.unFollowSprite = B.Sprite("Unfollow");
		});
		// Fireball, Template, MagicBolt and ElectricityPropeller parent their objects under this
		// transform, so they stay inactive in the hierarchy.
		prefabs = Obj("Prefabs").transform;
		prefabs.gameObject.SetActive(false); // templates: only their copies live
		// This one image object is the graphic prefab shared by every minimap item, enemy and
		// helper built below.
		mapIcon = Obj("MapIcon", prefabs);
		B.Add<Image>(mapIcon);

		// The light sits 50 units up at the origin. It is handed to GameController as its shadows
		// light.
		game.shadowsLight = B.Add<Light>(Obj("Directional Light", null, V(0, 50, 0)), l => l.shadows = LightShadows.Soft);
		World();
		BuildBee();
		BuildUI();
		Systems();
		Helpers();
		WorldEnemies();
		Groups();
	}

	// ---- helpers

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// When layer is null the object goes on layer 0. Otherwise the layer name is looked up with
	/// LayerMask.NameToLayer.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, Vector3? pos = null, string tag = null, string layer = null)
	{
		return B.Obj(name, parent, pos, tag, layer == null ? 0 : LayerMask.NameToLayer(layer));
	}

	/// <summary>
	/// Combines layers into one bitmask by setting bit n for each layer number n. For example, if
	/// Terrain were layer 8 and Water layer 4, Mask("Terrain", "Water") would be 256 | 16 = 272.
	/// With no names the mask is 0.
	/// </summary>
	static int Mask(params string[] layers)
	{
		int mask = 0;
		foreach (var l in layers) mask |= 1 << LayerMask.NameToLayer(l);
		return mask;
	}

	/// <summary>
	/// Box makes a solid collider unless trigger is passed, while Sphere below makes a trigger by
	/// default.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false)
	{
		return B.Add<BoxCollider>(go, c => { c.size = size; c.center = center; c.isTrigger = trigger; });
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger = true)
	{
		return B.Add<SphereCollider>(go, c => { c.radius = radius; c.isTrigger = trigger; });
	}

	/// <summary>
	/// Defaults: mass 1, a non-kinematic body, and rotation frozen so that collisions cannot tip
	/// the object over.
	/// </summary>
	static Rigidbody Body(GameObject go, float mass = 1f, bool kinematic = false, RigidbodyConstraints c = RigidbodyConstraints.FreezeRotation)
	{
		return B.Add<Rigidbody>(go, r => { r.mass = mass; r.isKinematic = kinematic; r.constraints = c; });
	}

	/// <summary>
	/// The material is looked up by name. Callers pass a material name, or reuse the object's own
	/// name, as Spot and MakeEnemy do.
	/// </summary>
	static MeshRenderer Mesh(GameObject go, string material)
	{
		return B.Add<MeshRenderer>(go, r => r.material = B.Material(material));
	}

	// A trigger object of the world that the bee finds by its tag.
	static GameObject Spot(string name, Transform parent, Vector3 pos, Vector3 size, string tag)
	{
		// The tag is what the bee's code matches on. The material reuses the object's name, so
		// Mushroom1 to Mushroom5 each get a material of their own name.
		var go = Obj(name, parent, pos, tag);
		// The box is centred on the object and is a trigger, so the bee passes through it.
		Box(go, size, Vector3.zero, true);
		Mesh(go, name);
		return go;
	}

	static bl_MiniMapItem MapItem(GameObject go, string icon)
	{
		return B.Add<bl_MiniMapItem>(go, m => { m.GraphicPrefab = mapIcon; m.Icon = B.Sprite(icon); });
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new RectTransform's local values. This is
	/// the usual way to place a UI element under its parent.
	/// </summary>
	static Transform Rect(string name, Transform parent)
	{
		var t = new GameObject(name, typeof(RectTransform)).transform;
		t.SetParent(parent, false);
		return t;
	}

	// A button named after the handler method its OnClick calls; the extra listeners are the editor's other OnClick entries.
	static Button Btn(string name, Transform parent, params UnityAction[] onClick)
	{
		// Each listener is added in turn, so a click runs them in the order they are passed.
		var b = B.Button(name, parent);
		foreach (var a in onClick) b.onClick.AddListener(a);
		return b;
	}

	// An animator whose controller has these triggers (each state 1 s long unless set).
	static Animator Animator(GameObject go, params string[] triggers)
	{
		// Passes the trigger names to SetParameters on the new Animator.
		return B.Add<Animator>(go, a => a.SetParameters(triggers));
	}

	/// <summary>
	/// A Slider and a KTSlider are added to the same RectTransform object, and the KTSlider is
	/// returned for the UI fields.
	/// </summary>
	static KTSlider Bar(string name, Transform parent)
	{
		var t = Rect(name, parent);
		B.Add<Slider>(t.gameObject);
		return B.Add<KTSlider>(t.gameObject);
	}

	// ---- world

	static void World()
	{
		// The ground uses the Terrain tag and the Terrain layer. The Terrain layer is one of the
		// two layers EnemyGenerator places enemies on.
		var ground = Obj("Terrain", null, null, "Terrain", "Terrain");
		// The box is 10 tall and centred 5 below the object, so its top face lies at y = 0, where
		// the world's objects stand.
		Box(ground, V(2000, 10, 2000), V(0, -5, 0));
		Mesh(ground, "Grass");
		// The pond's 0.2-tall box is centred at -0.1, so its top is also at y = 0. It is on the
		// Water layer, the other layer used for enemy placement.
		Box(Obj("Pond", null, V(-12, 0, -28), "Water", "Water"), V(6, 0.2f, 6), V(0, -0.1f, 0));

		var food = Obj("Mushrooms");
		// Five mushrooms, each standing 0.5 above the ground. Their objects are named Mushroom1 to
		// Mushroom5.
		Vector3[] mushrooms = { V(0, 0.5f, 8), V(-4, 0.5f, 8), V(0, 0.5f, -8), V(14, 0.5f, -24), V(14, 0.5f, -30) };
		for (int i = 0; i < mushrooms.Length; i++)
		{
			var m = Spot("Mushroom" + (i + 1), food.transform, mushrooms[i], V(1.5f, 1.5f, 1.5f), "Mushroom");
			B.Add<Food>(m);
			MapItem(m, "MushroomIcon");
		}
		// The arrow sits at (0, 4, 8), 3.5 above the first mushroom at (0, 0.5, 8).
		game.arrow = B.Add<BackAndForth>(Obj("Arrow", null, V(0, 4, 8)));
		Mesh(game.arrow.gameObject, "Arrow");

		// The home base: the bee's 4 logs and 4 for each of the 4 family members, in a row the bee can fly along.
		var logs = Obj("HomeBaseLogs");
		// Twenty logs along x = -12, spaced 2 apart from z = 6 to z = 44.
		for (int i = 0; i < 20; i++)
		{
			var go = Obj("Log" + (i + 1), logs.transform, V(-12, 0.5f, 6 + 2 * i), "Log");
			Box(go, V(1.2f, 1, 1), Vector3.zero);
			Mesh(go, "Wood");
			B.Add<Log>(go, l =>
			{
				// For example, log i = 9 belongs to a mate: logNumber is (9 - 4) % 4 + 1 = 2 and
				// mateNumber is (9 - 4) / 4 + 1 = 2. The bee's logs, i = 0 to 3, get numbers 1 to
				// 4 and mateNumber -1.
				l.owner = i < 4 ? Constants.LogOwner.kOwnerPlayer : Constants.LogOwner.kOwnerPlayerMate;
				l.logNumber = i < 4 ? i + 1 : (i - 4) % 4 + 1;
				l.mateNumber = i < 4 ? -1 : (i - 4) / 4 + 1;
			});
		}

		// Each book's type is cast from its index, so this list must follow the order of
		// Constants.BookType.
		string[] books = { "Electricity Book", "Light Book", "Nature Book", "Earth Book" };
		for (int i = 0; i < books.Length; i++)
		{
			// The object name drops the spaces ("Electricity Book" becomes "ElectricityBook"),
			// while bookName keeps them. The books stand at x = 12, z = 6, 10, 14 and 18.
			var go = Spot(books[i].Replace(" ", ""), null, V(12, 1, 6 + 4 * i), V(1, 1, 1), "Book");
			B.Add<Book>(go, b => { b.type = (Constants.BookType)i; b.bookName = books[i]; });
			MapItem(go, "BookIcon");
		}

		var cat = Spot("WiseCat", null, V(18, 1, -6), V(3, 3, 3), "WiseCat");
		// The tips are given as plain strings on the cat's WiseObject.
		B.Add<WiseObject>(cat, w => w.tips = new[] {
			"Eat Mushrooms to keep your strength up.",
			"Worker Bees follow you home once you have found them all.",
			"Bring your Queen Mushrooms when she is hungry.",
			"Call your Attack Bees when enemies come close.",
			"Books give you new powers in the shop." });

		// The entrance is a thin trigger wall, 14 wide and 1 deep, at z = -40. The cave's rock
		// mesh stands 10 further back.
		var cave = Spot("CaveEntrance", null, V(0, 3, -40), V(14, 6, 1), "CaveArea");
		B.Add<CaveArea>(cave);
		Mesh(Obj("Cave", null, V(0, 3, -50)), "Rock");

		var trunk = Obj("Trunk", null, V(20, 1, 20));
		Box(trunk, V(2, 2, 4), Vector3.zero);
		// The trunk is a mass-20 dynamic body with its rotation frozen by Body's default, and it
		// carries the TrunkHit sound.
		Body(trunk, 20f);
		Mesh(trunk, "Bark");
		B.Audio(trunk, "TrunkHit", 0.8f);
		B.Add<Trunk>(trunk);

		// Task 1 is one object; task 2 has two mini tasks.
		TaskSpot("HoneyPot", V(-22, 1, 0), 1, -1, 1, "You found the Honey Pot!");
		// The mini task number comes before the count: Flower1 is mini task 1 of 2 and Flower2 is
		// mini task 2 of 2, both under task 2. The honey pot passes -1 with a count of 1.
		TaskSpot("Flower1", V(-22, 1, -8), 2, 1, 2, "You pollinated the Flowers!");
		TaskSpot("Flower2", V(-22, 1, -14), 2, 2, 2, "You pollinated the Flowers!");

		var fire = Obj("Bonfire", null, V(-22, 0, 16));
		Mesh(fire, "Bonfire");
		// The bonfire has only a mesh and its controller, which GameController holds.
		game.bonfireController = B.Add<BonfireController>(fire);

		// The hive is created here and kept in a field because Helpers later puts each worker's
		// home and the work point under it.
		hive = Obj("Hive", null, V(30, 0, -30)).transform;
		Mesh(hive.gameObject, "Hive");
		// WorkerHome is a 12 × 6 × 12 trigger centred 2 above the hive.
		Spot("WorkerHome", hive, V(0, 2, 0), V(12, 6, 12), "WorkerHome");

		// The camera path starts with no points of its own. BuildBee gives it to the camera's
		// splineMove.
		cameraPath = B.Add<SWS.PathManager>(Obj("CameraPath"));
	}

	static Task TaskSpot(string name, Vector3 pos, int number, int mini, int minis, string text)
	{
		// Task spots are Untagged, unlike the other spots. The Sparkle child becomes the task's
		// particle effect.
		var go = Spot(name, null, pos, V(2, 2, 2), "Untagged");
		var sparkle = Obj("Sparkle", go.transform);
		MapItem(go, "TaskIcon");
		return B.Add<Task>(go, t =>
		{
			t.taskNumber = number; t.miniTaskNumber = mini; t.maxMiniTasks = minis;
			// Every task built here pays 1000, plays a 1.5 s TaskDone clip, and hides its object
			// when completed.
			t.rewardValue = 1000; t.taskText = text; t.particleEffect = sparkle;
			t.taskClip = B.Clip("TaskDone", 1.5f); t.hideGameObjectOnCompletion = true;
		});
	}

	// ---- the bee and the camera

	static void BuildBee()
	{
		// The bee uses the Player tag and the Player layer, and starts 0.1 above the ground.
		var go = Obj("Bee", null, V(0, 0.1f, 0), "Player", "Player");
		Box(go, V(1.6f, 1.2f, 2), V(0, 0.6f, 0));
		Body(go, 40f, false, RigidbodyConstraints.FreezeAll); // GameController frees it once loaded
		var model = Obj("BeeModel", go.transform, V(0, 0.3f, 0));
		// Attack and GotHit are shortened to 0.5 s and 0.4 s. The other three states keep the 1 s
		// default.
		var anim = Animator(model, "Idle", "InAir", "Attack", "Dead", "GotHit");
		anim.SetStateLength("Attack", 0.5f);
		anim.SetStateLength("GotHit", 0.4f);

		// The bee's sensing spheres, each with its own kinematic body so that only the objects they meet hear of them.
		PlayerTrigger(go, "EnemyGeneratorTrigger", 20f);
		PlayerTrigger(go, "AttackCheckCollider", 4f);
		PlayerTrigger(go, "WorkerFollowCollider", 6f);

		bee = B.Add<KTPlayer>(go, p =>
		{
			// sphereRadius (60) is ten times attackRadius (6).
			p.sphereRadius = 60f; p.attackRadius = 6f;
			p.flyingModelYPos = 1f;
			p.canFly = true; p.canHighFly = true;
			p.model = model;
			// Mesh adds the model's renderer and returns it, so the same call builds the component
			// and fills myRenderer.
			p.myRenderer = Mesh(model, "BeeYellow");
			// This mask matches the Enemy layer that MakeEnemy puts every enemy on.
			p.enemyLayer = Mask("Enemy");
			p.startingClip = new[] { B.Clip("BeeHello1", 2), B.Clip("BeeHello2", 2) };
			p.attackingClip = new[] { B.Clip("Sting1", 0.5f), B.Clip("Sting2", 0.5f), B.Clip("Sting3", 0.5f) };
			p.randomSoundClip = new[] { B.Clip("Buzz1", 2), B.Clip("Buzz2", 2) };
			p.runningClip = B.Clip("Walk", 1); p.flyingClip = B.Clip("Wings", 1);
			p.deathClip = B.Clip("BeeDeath", 2); p.eatingClip = B.Clip("Munch", 1);
			p.foodPickUpClip = B.Clip("PickUp", 0.5f); p.foodDropClip = B.Clip("Drop", 0.5f);
			p.throwHandTransform = Obj("Hand", go.transform, V(0.5f, 0.6f, 1)).transform;
			p.homeTransform = Obj("BeeHome", go.transform).transform;
			p.faceTransform = Obj("Face", go.transform, V(0, 0.8f, 1)).transform;
			p.effectHitTarget = Obj("HitTarget", go.transform, V(0, 0.6f, 0));
			// Food is carried 1.4 above the bee's origin and dropped 2.5 in front of it.
			p.foodPickupLocation = Obj("FoodPickup", go.transform, V(0, 1.4f, 0.6f)).transform;
			p.foodDropLocation = Obj("FoodDrop", go.transform, V(0, 0.5f, 2.5f)).transform;
			// The fireball template is built under the inactive prefabs object.
			p.fireballPrefab = Fireball();
		});
		game.player = bee;

		var target = Obj("CameraTarget", go.transform, V(0, 1, 0)).transform;
		// The camera is a child of the bee, 22 up and 40 behind it, pitched down 25 degrees.
		// CameraTarget, 1 above the bee, is what it looks at.
		var cam = Obj("Main Camera", go.transform, V(0, 22, -40), "MainCamera");
		cam.transform.localEulerAngles = V(25, 0, 0);
		B.Add<Camera>(cam, c => c.farClipPlane = 320f); // beyond EnemyGenerator's 300 m removal distance
		B.Add<CameraLookAt>(cam, l => l.target = target);
		B.Add<SWS.splineMove>(cam, s => s.pathContainer = cameraPath);
		B.Add<KTCamera>(cam, k =>
		{
			k.target = k.targetTransform = target;
			k.speed = 0.5f;
			// Two framings for KTCamera: a normal view 12 behind and 5 up at 15 degrees, and a top
			// view 30 up at 75 degrees.
			k.targetPos = V(0, 5, -12); k.targetRotation = V(15, 0, 0);
			k.topTargetPos = V(0, 30, -6); k.topTargetRotation = V(75, 0, 0);
		});
	}

	static void PlayerTrigger(GameObject player, string tag, float radius)
	{
		// Each trigger sits at the bee's mid-height, 0.6 up. It is on Unity's built-in Ignore
		// Raycast layer, which default raycasts skip.
		var go = Obj(tag, player.transform, V(0, 0.6f, 0), tag, "Ignore Raycast");
		Sphere(go, radius);
		Body(go, 1f, true);
	}

	static Fireball Fireball()
	{
		var go = Obj("Fireball", prefabs);
		// A 0.5-radius trigger sphere with a Fire material. It has no body of its own.
		Sphere(go, 0.5f);
		Mesh(go, "Fire");
		return B.Add<Fireball>(go);
	}

	// ---- user interface

	static void BuildUI()
	{
		var canvas = Obj("Canvas").transform;
		// DefaultUI holds the game HUD and the menu as siblings. EditUI sits beside DefaultUI
		// directly under the canvas, so DefaultUI can be hidden while editing.
		var main = Obj("DefaultUI", canvas);
		var gameUI = Obj("GameUI", main.transform);
		var menuUI = Obj("MenuUI", main.transform);
		var edit = Obj("EditUI", canvas);
		game.defaultUI = main; game.gameUI = gameUI; game.menuUI = menuUI; game.editUI = edit;
		game.gameUITransform = gameUI.transform; game.menuUITransform = menuUI.transform;

		// ui must be assigned before Hud and Menu run, because both write UIController fields.
		ui = B.Add<UIController>(Obj("UIController"));
		game.uiController = ui;
		Hud(gameUI.transform);
		Menu(menuUI, gameUI);
		gameUI.SetActive(false); // the game opens on its menu
		Messages(main.transform);
		GameOver(main.transform);
		// The popup's message label is a child text of the popup itself.
		ui.popup = B.Child<Popup>("Popup", main.transform, p => p.messageLabel = B.Text("PopupMessage", p.transform));
		// The OK button lives inside the popup and calls the popup's own handler. The popup then
		// starts hidden.
		Btn("OkButtonClicked", ui.popup.transform, ui.popup.OkButtonClicked);
		ui.popup.gameObject.SetActive(false);

		var joystick = Obj("Joystick", main.transform);
		// Joystick events go to the GameController's object.
		B.Add<EasyJoystick>(joystick, j => j.receiverGameObject = game.gameObject);
		joystick.SetActive(false); // GameController shows it once loaded
		game.joystick = joystick;

		game.miniMapUITransform = Obj("MiniMapUI", main.transform).transform;
		game.miniMap = Obj("MiniMap", game.miniMapUITransform);
		// Both maps get a bl_MiniMap, but only the small one's component is kept on
		// GameController. The full map is known only as an object.
		game.smallMiniMap = B.Add<bl_MiniMap>(game.miniMap);
		game.miniMap.SetActive(false);
		game.fullMiniMap = Obj("FullMiniMap", game.miniMapUITransform);
		B.Add<bl_MiniMap>(game.fullMiniMap);
		game.fullMiniMap.SetActive(false);

		var avatar = Obj("EditAvatar", edit.transform);
		B.Add<EditPanel>(edit, e =>
		{
			// Four coat materials. The avatar starts in BeeYellow, the first of them and the same
			// material the bee is built with.
			e.catMats = new[] { B.Material("BeeYellow"), B.Material("BeeRed"), B.Material("BeeBlue"), B.Material("BeeGreen") };
			e.avatarRenderer = Mesh(avatar, "BeeYellow");
			e.modelAnimator = Animator(avatar, "Idle");
			for (int i = 0; i < e.catMats.Length; i++)
			{
				// The copy gives each button its own number, 0 to 3. A lambda reading i directly
				// would share the loop's single variable and see its last value, 4.
				int index = i;
				Btn("Mat" + i, edit.transform, () => e.MatButtonPressed(index));
			}
		});
		Btn("EditBackPressed", edit.transform, clicks.EditBackPressed);
	}

	static void Hud(Transform hud)
	{
		ui.levelTextGameplay = B.Text("Level", hud);
		ui.currencyText = B.Text("LevelPoints", hud);
		ui.levelProgressSlider = B.Slider("LevelProgress", hud);
		ui.healthSlider = Bar("Health", hud);
		ui.waterSlider = Bar("Water", hud);
		ui.queenSlider = Bar("QueenHealth", hud);
		// Only the health and water bars are listed here; the queen's bar is not.
		ui.sliderTransforms = new[] { (RectTransform)ui.healthSlider.transform, (RectTransform)ui.waterSlider.transform };
		ui.gameMenuMagicSlider = B.Slider("Magic", hud, 0, 10);
		ui.gameMenuStaminaSlider = B.Slider("Stamina", hud, 0, 1, 1);

		Btn("AttackClicked", hud, clicks.AttackClicked);
		Btn("PauseClicked", hud, clicks.PauseClicked);
		// This click runs the handler first and then ui.UpdateMenuUI.
		Btn("MenuPressed", hud, clicks.MenuPressed, ui.UpdateMenuUI);
		Btn("CameraClicked", hud, clicks.CameraClicked);
		Btn("CallClicked", hud, clicks.CallClicked);
		Btn("FlyPressed", hud, clicks.FlyPressed);
		ui.runButton = Btn("DoubleRunPressed", hud, clicks.DoubleRunPressed);
		ui.drinkButton = Btn("DrinkButtonPressed", hud, clicks.DrinkButtonPressed);
		ui.eatButton = Btn("EatPressed", hud, clicks.EatPressed);
		ui.pickUpButton = Btn("PickUpPressed", hud, clicks.PickUpPressed);
		ui.dropButton = Btn("DropDownPressed", hud, clicks.DropDownPressed);
		ui.invincibilityButton = Btn("InvincibilityPressed", hud, clicks.InvincibilityPressed);
		ui.healButton = Btn("HealingPressed", hud, clicks.HealingPressed);
		ui.fireballButton = Btn("FireballPressed", hud, clicks.FireballPressed);
		ui.lighteningButton = Btn("LighteningPressed", hud, clicks.LighteningPressed);
		var follow = Btn("FollowUnfollowPressed", hud);
		// The button's image starts with the unfollow sprite, and that Image is passed to the
		// handler on every click.
		var image = B.Add<Image>(follow.gameObject, i => i.sprite = clicks.unFollowSprite);
		follow.onClick.AddListener(() => clicks.FollowUnfollowPressed(image));
	}

	static void Menu(GameObject menuUI, GameObject gameUI)
	{
		var menu = menuUI.transform;
		ui.upgradeSource = B.Audio(menuUI, "Upgrade", 0.5f);
		// The four listeners run in order: hide the menu, show the HUD, then call the two
		// handlers.
		Btn("ResumeClicked", menu, () => menuUI.SetActive(false), () => gameUI.SetActive(true), clicks.ResumeClicked, clicks.MenuClosePressed);

		var player = Obj("PlayerPage", menu).transform;
		ui.nameField = B.Input("NameField", player);
		ui.nameField.onEndEdit.AddListener(ui.OnEndEditName);
		ui.levelText = B.Text("PlayerLevel", player);
		ui.workersCountText = B.Text("Workers", player);
		ui.solidersCountText = B.Text("Soldiers", player);
		ui.booksText = B.Text("Books", player);
		ui.meResetBossesButton = Btn("MeResetBosses", player);
		// The button passes its own object to ResetBosses. The game-over screen's reset button
		// does the same.
		ui.meResetBossesButton.onClick.AddListener(() => clicks.ResetBosses(ui.meResetBossesButton.gameObject));
		Btn("EditPressed", player, clicks.EditPressed);
		var defeated = Obj("Defeated", player).transform;
		// The normal and super boss arrays both follow the Bosses order, so entry i of either
		// describes the same creature.
		ui.bossData = new BossAvatarData[Bosses.Length];
		ui.superBossData = new BossAvatarData[Bosses.Length];
		for (int i = 0; i < Bosses.Length; i++)
		{
			// For example, i = 3 gives the name "Rhino Beetle Boss", the sprite "Rhino Beetle" and
			// an avatar object named "Rhino BeetleBoss". The super entry uses "Super Rhino Beetle"
			// and the sprite "SuperRhino Beetle".
			ui.bossData[i] = new BossAvatarData { name = BossNames[i] + " Boss", type = Bosses[i], icon = B.Sprite(BossNames[i]), avatar = Avatar(BossNames[i] + "Boss", defeated) };
			ui.superBossData[i] = new BossAvatarData { name = "Super " + BossNames[i], type = Bosses[i], icon = B.Sprite("Super" + BossNames[i]), avatar = Avatar("Super" + BossNames[i], defeated) };
		}
		ui.enemyClanData = new SimpleAvatarData[ClanNames.Length];
		for (int i = 0; i < ClanNames.Length; i++)
			ui.enemyClanData[i] = new SimpleAvatarData { name = ClanNames[i], icon = B.Sprite(ClanNames[i]), avatar = Avatar("Clan" + (i + 1), defeated) };

		var shop = Obj("ShopPage", menu).transform;
		// Each stat bar runs from 0 to 10, the same 10 points at which the price comment above
		// hides the upgrade button.
		ui.strengthSlider = B.Slider("StrengthBar", shop, 0, 10);
		ui.attackSlider = B.Slider("AttackBar", shop, 0, 10);
		ui.magicSlider = B.Slider("MagicBar", shop, 0, 10);
		// each price sits inside its upgrade button, which UIController hides at 10 points
		ui.strengthUpgradeText = B.Text("StrengthPrice", Btn("UpgradeStrength", shop, clicks.UpgradeStrength).transform);
		ui.attackUpgradeText = B.Text("AttackPrice", Btn("UpgradeAttack", shop, clicks.UpgradeAttack).transform);
		ui.magicUpgradeText = B.Text("MagicPrice", Btn("UpgradeMagic", shop, clicks.UpgradeMagic).transform);
		// PowerUp fills both text fields through out parameters and returns the item's
		// EnableDisableButton.
		ui.menuInvincibilityButton = PowerUp("Invincibility", shop, clicks.InvincibilityMenuPressed, out ui.invincibilityButtonText, out ui.currentInvincibilitiesText);
		ui.menuHealButton = PowerUp("Healing", shop, clicks.HealingMenuPressed, out ui.healingButtonText, out ui.currentHealingsText);
		ui.menuFireballButton = PowerUp("Fireball", shop, clicks.FireballMenuPressed, out ui.fireballButtonText, out ui.currentFireballsText);
		ui.menuLighteningButton = PowerUp("Lightening", shop, clicks.LighteningMenuPressed, out ui.lighteningButtonText, out ui.currentLighteningBoltsText);

		var settings = Obj("SettingsPage", menu).transform;
		ui.musicSlider = B.Slider("MusicSlider", settings);
		// These listeners discard the slider's new value and call the handler with no arguments.
		ui.musicSlider.onValueChanged.AddListener(v => clicks.MusicValueChanged());
		ui.musicText = B.Text("MusicValue", settings);
		ui.sfxSlider = B.Slider("SFXSlider", settings);
		ui.sfxSlider.onValueChanged.AddListener(v => clicks.SFXValueChanged());
		ui.sfxText = B.Text("SFXValue", settings);
		Btn("PersistSoundValues", settings, clicks.PersistSoundValues);
		// The quality toggles and their buttons are all children of the QualityButton's own
		// object.
		ui.qualityButton = B.Child<QualityButton>("Quality", settings, q =>
		{
			q.highToggle = B.Toggle("HighToggle", q.transform);
			q.mediumToggle = B.Toggle("MediumToggle", q.transform);
			q.lowToggle = B.Toggle("LowToggle", q.transform);
			Btn("HighPressed", q.transform, q.HighPressed);
			Btn("MediumPressed", q.transform, q.MediumPressed);
			Btn("LowPressed", q.transform, q.LowPressed);
		});

		var points = Obj("AdventurePointsPage", menu).transform;
		ui.freeItems = Obj("FreeItems", points);
		ui.freeVideoBonusPointsText = B.Text("FreeVideoPoints", ui.freeItems.transform);
		Btn("ShowRewardedVideo", ui.freeItems.transform, clicks.ShowRewardedVideo);
		ui.paidItems = Obj("PaidItems", points);
		ui.inApp1PointsText = B.Text("InApp1Points", ui.paidItems.transform);
		Btn("PurchaseInApp1", ui.paidItems.transform, clicks.PurchaseInApp1);
		ui.inApp2PointsText = B.Text("InApp2Points", ui.paidItems.transform);
		Btn("PurchaseInApp2", ui.paidItems.transform, clicks.PurchaseInApp2);
		ui.removeAdsButton = Btn("RemoveAdsPressed", points, clicks.RemoveAdsPressed).gameObject;
		// The bonus text sits inside the remove-ads button, so hiding that button also hides the
		// text.
		ui.removeAdsBonusPointsText = B.Text("RemoveAdsPoints", ui.removeAdsButton.transform);
		ui.restorePurchasesButton = Btn("RestorePurchasesPressed", points, clicks.RestorePurchasesPressed).gameObject;
		Btn("SharePressed", points, clicks.SharePressed);
		Btn("GoToRate", points, clicks.GoToRate);
		Btn("LikeUsPressed", points, clicks.LikeUsPressed);
		Btn("ShowMoreGames", points, clicks.ShowMoreGames);

		// These are built last because each needs its page (player, shop, points) to exist. The
		// three texts are kept together so they can be updated as a group.
		ui.adventurePointsText = new[] { B.Text("PlayerAP", player), B.Text("ShopAP", shop), B.Text("PointsAP", points) };
	}

	static Avatar Avatar(string name, Transform parent)
	{
		var go = Obj(name, parent);
		// The avatar's name text is named after the avatar, for example "SpiderBossName".
		return B.Add<Avatar>(go, a => { a.iconImage = B.Image("Icon", go.transform); a.nameText = B.Text(name + "Name", go.transform); });
	}

	// A shop item: its button (greyed until its book is found), price, and the stock badge the UI hides at 0.
	static EnableDisableButton PowerUp(string name, Transform shop, UnityAction buy, out Text price, out Text stock)
	{
		var item = Obj(name + "Item", shop).transform;
		var button = Btn(name + "MenuPressed", item, buy);
		var icon = B.Add<Image>(button.gameObject);
		price = B.Text(name + "Price", item);
		stock = B.Text(name + "Stock", Obj(name + "StockBadge", item).transform);
		// C# forbids using an out parameter inside a lambda, so the price text is copied into a
		// local first.
		var text = price;
		return B.Add<EnableDisableButton>(item.gameObject, e =>
		{
			// The button's icon and price text are what this component greys out.
			e.disabledColor = Color.gray; e.images = new[] { icon }; e.text = text; e.button = button;
		});
	}

	static void Messages(Transform parent)
	{
		var box = Obj("Messages", parent).transform;
		ui.msgText = B.Text("Message", box);
		ui.helpText = B.Text("Help", box);
		ui.adShowText = B.Text("AdCountdown", box);
		ui.instructionsText = B.Text("Instructions", box);
		// All four message texts start hidden.
		foreach (var t in new[] { ui.msgText, ui.helpText, ui.adShowText, ui.instructionsText }) t.gameObject.SetActive(false);
	}

	static void GameOver(Transform parent)
	{
		var over = Obj("GameOverItems", parent);
		var t = over.transform;
		ui.gameOverItems = over;
		game.gameOverUITransform = t;
		ui.gameOverMessageText = B.Text("GameOverMessage", t, "Game Over");
		// The game-over buttons are kept on GameController as RectTransforms, not as Buttons.
		game.restartButtonRectTransform = RectButton("RestartClicked", t, clicks.RestartClicked);
		game.moreGamesButtonRectTransform = RectButton("ShowMoreGames", t, clicks.ShowMoreGames);
		game.removeAdsButtonRectTransform = RectButton("GameOverRemoveAds", t, clicks.RemoveAdsPressed);
		// This button is created without a listener. The next two lines add one that passes the
		// button's own object to ResetBosses.
		game.resetBossesRectTransform = RectButton("ResetBosses", t);
		var reset = game.resetBossesRectTransform.gameObject;
		reset.GetComponent<Button>().onClick.AddListener(() => clicks.ResetBosses(reset));
		Btn("HomeClicked", t, clicks.HomeClicked);
		Btn("UpgradesClicked", t, clicks.UpgradesClicked);
		over.SetActive(false);
	}

	static RectTransform RectButton(string name, Transform parent, UnityAction onClick = null)
	{
		// Unlike Btn, this adds a bare Button to a fresh RectTransform object. The cast below
		// works because Rect creates the object with a RectTransform.
		var t = Rect(name, parent);
		var b = B.Add<Button>(t.gameObject);
		if (onClick != null) b.onClick.AddListener(onClick);
		return (RectTransform)t;
	}

	// ---- the game's managers

	static void Systems()
	{
		var sound = Obj("SoundManager");
		game.soundManager = B.Add<SoundManager>(sound, s =>
		{
			// every clip field, as the editor assigned them: a placeholder named after the field
			foreach (var f in typeof(SoundManager).GetFields())
				if (f.FieldType == typeof(AudioClip)) f.SetValue(s, B.Clip(f.Name.Replace("Clip", ""), 2f));
			// The ambience source is a 30 s looping clip on its own child object.
			s.extraBackgroundSources = new[] { B.Audio(Obj("Ambience", sound.transform), "Ambience", 30f, true) };
		});

		var effects = Obj("EffectsHandler");
		game.effectsHandler = B.Add<EffectsHandler>(effects, e =>
		{
			// The first rain comes after 0.5, later rains after 3, and each lasts 0.5, all in
			// EffectsHandler's own units.
			e.firstRainTime = 0.5f; e.otherRainTime = 3f; e.rainDuration = 0.5f;
			// The two rain effects loop their sounds. The thunderbolt, heart and floor effects do
			// not.
			e.rainEffects = new[] { Effect("LightRain", effects.transform, "Rain", true), Effect("HeavyRain", effects.transform, "Downpour", true) };
			e.thunderboltEffect = Effect("ThunderboltEffect", effects.transform, "Thunderbolt", false);
			e.heartEffect = Effect("HeartEffect", effects.transform, "Hearts", false);
			e.floorEffect = Effect("FloorEffect", effects.transform, "Shield", false);
			var thunder = Obj("ThunderAndLightning", effects.transform);
			B.Audio(thunder, "Thunder", 3f);
			e.thunderAndLightening = B.Add<ThunderAndLightningScript>(thunder);
			var propeller = Obj("ElectricityPropeller", prefabs);
			Mesh(propeller, "Electricity");
			// The propeller template goes under the prefabs object, so only its copies are active.
			e.electricityPropellerPrefab = B.Add<Propeller>(propeller);
		});

		items = B.Add<InteractableItemsController>(Obj("InteractableItems"));
		game.workersController = items;
		var foes = new[]
		{
			Template("Spider", Foe.kEnemySpider, 200, 60, 20), Template("LadyBug", Foe.kEnemyLadyBug, 230, 80, 16),
			Template("Mantis", Foe.kEnemyMantis, 260, 90, 24), Template("RhinoBeetle", Foe.kEnemyRhinoBeetle, 320, 110, 28),
			Template("Scorpion", Foe.kEnemyScorpion, 300, 100, 30),
		};
		items.invadingEnemyPrefabs = foes;
		items.invadingClanPrefabs = new Enemy[ClanNames.Length];
		// Each clan has one template, ClanBee1 to ClanBee4, all of type kEnemyClan with the same
		// 220 / 120 / 20 stats.
		for (int i = 0; i < ClanNames.Length; i++) items.invadingClanPrefabs[i] = Template("ClanBee" + (i + 1), Foe.kEnemyClan, 220, 120, 20);
		game.enemyGenerator = B.Add<EnemyGenerator>(Obj("EnemyGenerator"), g =>
		{
			g.enemyPool = Obj("EnemyPool").transform;
			g.placementDifference = 20f;
			// Enemies are placed only on ground or water colliders, matching the layers of the
			// Terrain and Pond objects.
			g.enemyPlacementLayer = Mask("Terrain", "Water");
			// Only the Spider (foes[0], up to 4), the LadyBug (foes[1], up to 3) and the Scorpion
			// (foes[4], up to 3) are spawned here. The Mantis and RhinoBeetle templates appear
			// only in invadingEnemyPrefabs.
			g.enemiesData = new[]
			{
				new EnemyData { prefab = foes[0], maxCount = 4 },
				new EnemyData { prefab = foes[1], maxCount = 3 },
				new EnemyData { prefab = foes[4], maxCount = 3 },
			};
		});
		// The message list is built once here, with each entry's index already set by
		// GameMessages.Data.
		game.messageController = B.Add<MessageController>(Obj("MessageController"), m => m.messagesData = GameMessages.Data());
		game.dependentUnlocker = B.Add<DependentUnlocker>(Obj("DependentUnlocker"));
	}

	// An effect object, hidden until shown, whose sound plays when it shows.
	static GameObject Effect(string name, Transform parent, string clip, bool loop)
	{
		var go = Obj(name, parent);
		// The clip is 3 s long and loops only when loop is true.
		B.Audio(go, clip, 3f, loop).playOnAwake = true;
		go.SetActive(false);
		return go;
	}

	// An enemy as its prefab held it: collider, body, animated model seen by the camera, health bar, sounds, wandering.
	static Enemy Template(string name, Foe type, int health, int reward, int damage)
	{
		// Templates sit at the origin under prefabs, all at size 1.5, and they wander.
		return MakeEnemy(name, type, health, reward, damage, prefabs, Vector3.zero, 1.5f, true);
	}

	// An enemy placed in the world (it does not wander).
	static Enemy Placed(string name, Foe type, int health, int reward, int damage, Transform parent, Vector3 pos, float size)
	{
		return MakeEnemy(name, type, health, reward, damage, parent, pos, size, false);
	}

	static Enemy MakeEnemy(string name, Foe type, int health, int reward, int damage, Transform parent, Vector3 pos, float size, bool wanders)
	{
		var go = Obj(name, parent, pos, "Enemy", "Enemy");
		// For size 2, the box is 2 wide, 1.2 tall and 2.8 long, centred 0.6 up so that its base
		// rests on the object's origin.
		Box(go, V(size, size * 0.6f, size * 1.4f), V(0, size * 0.3f, 0));
		Body(go);
		var model = Obj("Model", go.transform);
		Animator(model, "Idle", "Run", "Attack", "Dead");
		Mesh(model, name);
		// The health bar floats 0.5 above the box's nominal size. For size 2 that is at y = 2.5.
		var bar = Obj("EnergyBar", go.transform, V(0, size + 0.5f, 0));
		var energy = B.Add<EnergyBar>(bar);
		B.Add<FilledRendererUGUI>(bar);
		// Only templates wander. Placed enemies get no PhysicalIdleMovement.
		if (wanders) B.Add<PhysicalIdleMovement>(go);
		var enemy = B.Add<Enemy>(go, e =>
		{
			e.type = type; e.maxHealth = health; e.rewardValue = reward; e.damageValue = damage;
			e.speed = 400; e.canAttack = true;
			e.model = model; e.energyBar = energy;
			// The line cast end sits at mid-height, one size-length in front. For size 2 that is
			// (0, 0.6, 2).
			e.lineCastEnd = Obj("LineCastEnd", go.transform, V(0, size * 0.3f, size)).transform;
			e.graphicPrefab = mapIcon; e.icon = B.Sprite(name + "Icon");
			e.deathSource = B.Audio(go, name + "Death", 1f);
			e.attackSource = B.Audio(go, name + "Bite", 0.5f);
		});
		// EnemyRenderer lives on the model and is pointed back at the Enemy on the parent.
		B.Add<EnemyRenderer>(model, r => r.parent = enemy);
		return enemy;
	}

	static void InWorld(Enemy e, bool provokedByBee)
	{
		e.isColliderTriggerEnemy = true;
		// World enemies with provokedByBee set to false (the nest's spiders and guardian) have
		// this flag off. The bosses, the ant, the spider and the FireBeetle have it on.
		e.canColliderTriggerEnemyBeAttacked = provokedByBee;
	}

	// ---- the colony

	static void Helpers()
	{
		// The worker path has two points, shared by both worker groups.
		var workerPath = Path("WorkerPath", "Worker", V(10, 1, 0), V(20, 1, -15));
		var workPoint = Obj("WorkPoint", hive, V(-4, 0.5f, 6)).transform;
		// Two groups of three workers, categories 1 and 2, starting 3 either side of x = 0 near z
		// = 28 and z = -14.
		items.workerData = new[]
		{
			new HelperData { category = 1, workers = Group("Worker", HelperType.kWorker, 1, workerPath, workPoint, V(-4, 0.1f, 28), V(0, 0.1f, 31), V(4, 0.1f, 28)) },
			new HelperData { category = 2, workers = Group("Worker", HelperType.kWorker, 2, workerPath, workPoint, V(-4, 0.1f, -14), V(0, 0.1f, -17), V(4, 0.1f, -14)) },
		};
		// Each soldier path is a square of four points, one per side of the map. Each group starts
		// at three of its edges.
		var path1 = Path("SoldierPath1", "Soldier", V(-26, 1, 36), V(-34, 1, 36), V(-34, 1, 44), V(-26, 1, 44));
		var path2 = Path("SoldierPath2", "Soldier", V(26, 1, 36), V(34, 1, 36), V(34, 1, 44), V(26, 1, 44));
		items.soliderData = new[]
		{
			new HelperData { category = 1, workers = Group("Soldier", HelperType.kSoldier, 1, path1, null, V(-30, 0.1f, 36), V(-34, 0.1f, 40), V(-30, 0.1f, 44)) },
			new HelperData { category = 2, workers = Group("Soldier", HelperType.kSoldier, 2, path2, null, V(30, 0.1f, 36), V(34, 0.1f, 40), V(30, 0.1f, 44)) },
		};
		// The bee gets all six soldiers: category 1 first, then category 2.
		var soldiers = new List<Helper>(items.soliderData[0].workers);
		soldiers.AddRange(items.soliderData[1].workers);
		bee.soliders = soldiers.ToArray();
		var queenPath = Path("QueenPath", "Queen", V(15, 1, 10), V(45, 1, -10), V(45, 1, -30));
		// The queen is category 0, number 0. She is stored on both InteractableItemsController and
		// the bee.
		items.queen = bee.queen = MakeHelper("Queen", "Queen", HelperType.kQueen, 0, 0, queenPath, null, V(10, 0.1f, 30));
		// The feeding area is a child 8 × 6 × 8 trigger, 2 above the queen, tagged QueenFoodEater.
		Box(Obj("QueenFeedingArea", items.queen.transform, V(0, 2, 0), "QueenFoodEater"), V(8, 6, 8), Vector3.zero, true); // her eating limit goes with her
	}

	static Helper[] Group(string kind, HelperType type, int category, KTPath path, Transform work, params Vector3[] at)
	{
		var group = new Helper[at.Length];
		// Numbers start at 1, so the third soldier of category 2 is named "Soldier2_3".
		for (int i = 0; i < at.Length; i++) group[i] = MakeHelper(kind + category + "_" + (i + 1), kind, type, category, i + 1, path, work, at[i]);
		return group;
	}

	static Helper MakeHelper(string name, string tag, HelperType type, int category, int number, KTPath path, Transform work, Vector3 pos)
	{
		// The tag is the kind, such as Worker, Soldier or Queen. That tag is what KTPath's
		// checkTag matches, and Mesh also uses it as the material name.
		var go = Obj(name, null, pos, tag);
		Box(go, V(1.2f, 1, 1.6f), V(0, 0.5f, 0));
		Body(go);
		var model = Obj("Model", go.transform);
		Animator(model, "Idle", "Run", "Attack", "Eat");
		Mesh(model, tag);
		// Only workers wander.
		if (type == HelperType.kWorker) B.Add<PhysicalIdleMovement>(go);
		return B.Add<Helper>(go, h =>
		{
			h.type = type; h.model = model; h.workerCategory = category; h.workerNum = number;
			h.graphicPrefab = mapIcon; h.icon = B.Sprite(tag + "Icon");
			h.path = path; h.workPointTransform = work;
			// each worker has its own place in the hive, so that those already home leave the others room
			h.homeTransform = type == HelperType.kWorker ? Obj(name + "Home", hive, V(-5 + 2 * (number - 1) + 6 * (category - 1), 0, 0)).transform : hive;
		});
	}

	// A route of trigger points that the helpers tagged checkTag follow in turn.
	static KTPath Path(string name, string checkTag, params Vector3[] points)
	{
		var go = Obj(name);
		// The array is sized in the callback and filled by the loop below, in the order the points
		// were given.
		var path = B.Add<KTPath>(go, p => { p.checkTag = checkTag; p.pathPoints = new KTPoint[points.Length]; });
		for (int i = 0; i < points.Length; i++)
		{
			var point = Obj("Point" + (i + 1), go.transform, points[i]);
			// Each point is a 3 × 4 × 3 trigger, wide enough for a helper walking the route to
			// enter it.
			Box(point, V(3, 4, 3), Vector3.zero, true);
			path.pathPoints[i] = B.Add<KTPoint>(point);
		}
		return path;
	}

	// ---- enemies placed in the world

	static void WorldEnemies()
	{
		// The lone ant and spider are tied to the kEnemyAnt and kEnemySpider message stages
		// through instructionType.
		items.ant = Placed("Ant", Foe.kEnemyAnt, 250, 150, 20, null, V(0, 0.1f, 45), 1.5f);
		items.spider = Placed("GiantSpider", Foe.kEnemySpider, 300, 200, 24, null, V(-10, 0.1f, 50), 2f);
		foreach (var e in new[] { items.ant, items.spider })
		{
			InWorld(e, true);
			e.isInstructionsDependent = true;
		}
		items.ant.instructionType = KTMessageType.kEnemyAnt;
		items.spider.instructionType = KTMessageType.kEnemySpider;

		// A nest: walking into its outer sphere sends the small enemies, into its inner one the big one.
		var nest = Obj("EnemyNest", null, V(-40, 0, 0));
		var place = B.Add<EnemyCreatorPlace>(nest);
		place.smallEnemies = new[]
		{
			Placed("NestSpider1", Foe.kEnemySpider, 100, 40, 10, nest.transform, V(-2, 0.1f, 2), 1f),
			Placed("NestSpider2", Foe.kEnemySpider, 100, 40, 10, nest.transform, V(2, 0.1f, -2), 1f),
		};
		place.bigEnemy = Placed("NestGuardian", Foe.kEnemyScorpion, 400, 200, 30, nest.transform, V(-4, 0.1f, -4), 2.5f);
		// The small spiders start inactive, while the guardian is left active. Both kinds ignore
		// the bee until provoked.
		foreach (var e in place.smallEnemies) { InWorld(e, false); e.gameObject.SetActive(false); }
		InWorld(place.bigEnemy, false);
		// Both trigger spheres are children of the nest, centred on it, and they pass the same
		// EnemyCreatorPlace with a different trigger type.
		NestTrigger("SmallEnemiesTrigger", place, 14f, Constants.EnemyTriggerType.kEnemyTriggerSmall);
		NestTrigger("BigEnemyTrigger", place, 7f, Constants.EnemyTriggerType.kEnemyTriggerBig);

		// An enemy that shoots magic at the bee from afar.
		var special = Placed("FireBeetle", Foe.kEnemyRhinoBeetle, 300, 150, 20, null, V(50, 0.1f, 20), 2f);
		InWorld(special, true);
		// The beetle's attack state runs 1.5 s, longer than the 1 s default.
		special.model.GetComponent<Animator>().SetStateLength("Attack", 1.5f);
		// The bolt template goes under the inactive prefabs object with the SpecialEffect tag, and
		// moves at 20.
		var bolt = Obj("MagicBolt", prefabs, null, "SpecialEffect");
		Box(bolt, V(0.6f, 0.6f, 0.6f), Vector3.zero);
		Mesh(bolt, "Magic");
		Body(bolt).useGravity = false; // a moving body: it strikes the bee without pushing it
		B.Add<EffectSettings>(bolt, s => s.MoveSpeed = 20f);
		var shooter = B.Add<SpecialEffectEnemy>(special.gameObject, s =>
		{
			// Bolts start 1 up and 2.5 in front of the beetle.
			s.specialEffectOriginator = Obj("EffectOrigin", special.transform, V(0, 1, 2.5f)).transform;
			s.specialEffect = bolt;
		});
		// The range sphere is a separate object at the beetle's position, not its child. It is a
		// 25-radius trigger that tells the beetle's SpecialEffectEnemy when to fire.
		var range = Obj("FireBeetleRange", null, V(50, 1, 20));
		Sphere(range, 25f);
		B.Add<SpecialEffectTrigger>(range, t => t.specialEnemy = shooter);
	}

	static void NestTrigger(string name, EnemyCreatorPlace place, float radius, Constants.EnemyTriggerType type)
	{
		var go = Obj(name, place.transform);
		Sphere(go, radius);
		B.Add<EnemyTrigger>(go, t => { t.creatorPlace = place; t.type = type; });
	}

	// ---- bosses, clans and super bosses, shown by their stage; the lairs and camps that DependentUnlocker shows and hides

	static void Groups()
	{
		// Everything per boss is indexed by the boss's position in Bosses, so the item and
		// unlocker arrays line up by i.
		int n = Bosses.Length;
		items.bossGroups = new BossGroup[n];
		items.superBossesGroups = new GameObject[n];
		items.clanGroups = new ClanGroup[ClanNames.Length];
		var unlocker = game.dependentUnlocker;
		unlocker.dependentBossItems = new DependentBossObject[n];
		unlocker.dependentEnemyClanItems = new DependentEnemyClanObject[ClanNames.Length];
		var superLairs = new SuperBossData[n];
		for (int i = 0; i < n; i++)
		{
			// With n = 6, the columns are at x = -50, -30, -10, 10, 30 and 50. Bosses stand at z =
			// 70, their lairs at 76, the super bosses at 100, their lairs at 106, and the clan
			// outposts at -80.
			float x = -50 + 20 * i;
			string name = BossNames[i].Replace(" ", "");
			var group = Obj(name + "BossGroup", null, V(x, 0, 70));
			items.bossGroups[i] = B.Add<BossGroup>(group, g => g.bossType = Bosses[i]);
			// The cast turns a boss type into an enemy type by number, so each EnemyBossType value
			// must share its number with the EnemyType of the same creature.
			var boss = Placed(name + "Boss", (Foe)(int)Bosses[i], 600, 500, 30, group.transform, V(0, 0.1f, 0), 3f);
			InWorld(boss, true);
			Task task = null;
			// Only the spider boss, i = 0, gets a task: task 3, kept hidden and passed to its
			// EnemyBoss.
			if (i == 0)
			{
				// the spider boss guards a treasure, shown once it falls
				task = TaskSpot("SpiderBossTreasure", V(x, 1, 64), 3, -1, 1, "You found the Spider Boss's treasure!");
				task.gameObject.SetActive(false);
			}
			B.Add<EnemyBoss>(boss.gameObject, b => { b.myCompleteGroup = group; b.bossCategory = Constants.BossCategory.kBossNormal; b.bossType = Bosses[i]; b.task = task; });
			// Every boss group, super group and clan group starts hidden.
			group.SetActive(false);

			var superGroup = Obj("Super" + name + "Group", null, V(x, 0, 100));
			var superBoss = Placed("Super" + name, (Foe)(int)Bosses[i], 1000, 1000, 40, superGroup.transform, V(0, 0.1f, 0), 4f);
			InWorld(superBoss, true);
			B.Add<EnemyBoss>(superBoss.gameObject, b => { b.myCompleteGroup = superGroup; b.bossCategory = Constants.BossCategory.kBossSuper; b.bossType = Bosses[i]; });
			superGroup.SetActive(false);
			items.superBossesGroups[i] = superGroup;

			var lair = Marker(name + "BossLair", V(x, 0, 76));
			var outpost = Marker(name + "ClanOutpost", V(x, 0, -80));
			// unlockEnemyClanNumber is i % 4 + 1, so the six bosses unlock clans 1, 2, 3, 4, 1 and
			// 2 in Bosses order.
			unlocker.dependentBossItems[i] = new DependentBossObject
			{
				myBossType = Bosses[i], myGroup = lair.gameObject, myMapItem = lair,
				unlockEnemyClanNumber = i % ClanNames.Length + 1, unlockGroup = outpost.gameObject, unlockMapItem = outpost,
			};
			var superLair = Marker("Super" + name + "Lair", V(x, 0, 106));
			// superLairs is filled in this loop and read by the clan loop below, so this loop must
			// run first.
			superLairs[i] = new SuperBossData { mainGroup = superLair.gameObject, mapItem = superLair, dependentType = Bosses[i] };
		}
		for (int i = 0; i < ClanNames.Length; i++)
		{
			int clan = i + 1;
			// The clan groups stand at x = -30, -10, 10 and 30, at z = -70, with their camps at z
			// = -76.
			var group = Obj("Clan" + clan + "Group", null, V(-30 + 20 * i, 0, -70));
			items.clanGroups[i] = B.Add<ClanGroup>(group, g => g.clanNumber = clan);
			var boss = Placed("Clan" + clan + "Boss", Foe.kEnemyClan, 800, 700, 35, group.transform, V(0, 0.1f, 0), 3f);
			InWorld(boss, true);
			B.Add<EnemyClanBoss>(boss.gameObject, b => { b.myCompleteGroup = group; b.enemyClanNumber = clan; });
			group.SetActive(false);
			var camp = Marker("Clan" + clan + "Camp", V(-30 + 20 * i, 0, -76));
			// the clans' super bosses: 2, 2, 1 and 1 of the six
			int first = i < 2 ? 2 * i : i + 2, count = i < 2 ? 2 : 1;
			unlocker.dependentEnemyClanItems[i] = new DependentEnemyClanObject
			{
				myClanNumber = clan, myGroup = camp.gameObject, myMapItem = camp,
				superBossData = superLairs.Skip(first).Take(count).ToArray(),
			};
		}
	}

	static bl_MiniMapItem Marker(string name, Vector3 pos)
	{
		// The marker's icon sprite is its name plus "Icon", for example "SpiderBossLairIcon".
		return MapItem(Obj(name, null, pos), name + "Icon");
	}
}
