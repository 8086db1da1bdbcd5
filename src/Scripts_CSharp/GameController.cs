/*
 * Coordinates one gameplay scene by holding its scene references and per-run state (currency
 * earned, battle kills, remaining adventure targets, game state) and routing events from other
 * scripts to the player, enemy generator, sound manager and UI. Start loads saved settings and
 * adventure targets, then a chain of scaled-time delays shows the joystick and minimap and,
 * outside adventures, moves the state to started. UpdateData is the main entry for rewards: it
 * adds currency, detects level-ups and counts progress until a battle or adventure ends in
 * ShowGameOverItems. The state field gates joystick input and is also set by PauseGame together
 * with Time.timeScale, so pausing freezes every Invoke and WaitForSeconds timer here. On-screen
 * labels blink by counting down shared counters through Invoke or coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

//Manages the data that is shared between all the files
public class GameController : MonoBehaviour {

	public KTPlayer player;
	public EnemyGenerator enemyGenerator;
	public SoundManager soundManager;
	public UIController uiController;

	public GameObject joystick;
	public GameObject fireObjects;
	public GameObject[] eggs;

	public float maxTerrainXPos;
	public float maxTerrainZPos;

	public float gameOverNormalYPos = 60f;
	public float gameOverSpecialYPos = 140f;

	/// <summary>
	/// Used both as the first delay and as the repeat period of CheckForAds, which is scheduled
	/// only when the game is not the pro version.
	/// </summary>
	public float adShowTimeInSeconds;
	public float mateAttackTimeInSeconds;

	public Light shadowsLight;

	public GameObject miniMap;
	public GameObject fullMiniMap;
	public BonfireController bonfireController;
	public EffectsHandler effectsHandler;

	public Transform menuUITransform;
	public Transform miniMapUITransform;
	public Transform gameUITransform;
	public Transform gameOverUITransform;

	public bl_MiniMap smallMiniMap;
	public BackAndForth arrow;
	public RectTransform removeAdsButtonRectTransform;
	public RectTransform restartButtonRectTransform;
	public RectTransform moreGamesButtonRectTransform;
	public RectTransform resetBossesRectTransform;

	public GameObject defaultUI;
	public GameObject editUI;
	public GameObject menuUI;
	public GameObject gameUI;

	public delegate void MateDelegate ();
	public event MateDelegate MateKilled;

	public DependentUnlocker dependentUnlocker;
	public InteractableItemsController workersController;

	public MessageController messageController;

	/// <summary>
	/// Set by the first instance to run Awake and returned by SharedController.
	/// </summary>
	static GameController sharedInstance;

	bool isUsingControls;
	bool mateAttackEnabled;
	bool canAttackMate;
	bool isShowingMap;

	/// <summary>
	/// Currency earned in this run only, shown in the gameplay UI; the stored balance is changed
	/// separately through Controller.UpdateCurrency.
	/// </summary>
	int collectedCurrency;
	/// <summary>
	/// Counts calls to UpdateData with a positive value in battles mode; the battle ends when it
	/// equals Controller.battleEnemyCount.
	/// </summary>
	int battleWonCount;
	int adventuresCompleteBonus;
	/// <summary>
	/// Blink counters: each decrement is one show or hide step of the matching label.
	/// </summary>
	int achLabelShowCount;
	int helpLabelShowCount;
	int lowEnergyShowCount;

	/// <summary>
	/// Seconds left in the countdown shown before an interstitial ad.
	/// </summary>
	int adShowCounter;

	/// <summary>
	/// Last level seen, so a higher value from Controller.GetLevel triggers exactly one level-up
	/// notice.
	/// </summary>
	int prevLevel;

	Constants.GameState state;
	Constants.ExtraType adventuresExtra;
	/// <summary>
	/// Parallel arrays: index i holds a target enemy type and how many of it are still to be
	/// defeated.
	/// </summary>
	Constants.EnemyType [] adventuresEnemyTypes;
	Constants.EnemyType adventuresEnemyParent;
	int [] adventuresCompleteValues;
	int extraCount;

	void Awake ()
	{
		// Later instances are not registered, so SharedController keeps returning the first one.
		if (sharedInstance == null) {
			sharedInstance = this;
		}
	}

	void Start ()
	{
		Resources.UnloadUnusedAssets ();
		Controller.Init ();

		Controller.SetQuality (Controller.GetQuality ());
		if (editUI) {
			editUI.SetActive (false);
		}
		ChangeQuality (true);

		isUsingControls = false;
	
		collectedCurrency = 0;
		battleWonCount = 0;
		adventuresCompleteBonus = 0;
		achLabelShowCount = 0;
		helpLabelShowCount = 0;
		extraCount = 0;
		
		int currLevel = Controller.GetLevel ();
		
		uiController.UpdateGameplayLevel ();
		// Seeding with the current level keeps the UpdateData(0) call below from reporting a
		// level-up on entry.
		prevLevel = currLevel;
		
		// A zero value only redraws the currency (0) and level; progress counting needs a positive
		// value.
		UpdateData (0);
		// NotStarted makes CanInteract and HasGameStarted false, so joystick input is ignored
		// until HideMessagePanel or AdventuresPlayClicked changes it.
		state = Constants.GameState.kGameStateNotStarted;

		Constants.ExtraType extra = Constants.ExtraType.kExtraNone;
		adventuresExtra = extra;

		// The play count feeds the every-second-game interstitial check in ShowGameOverItems;
		// adventure runs do not increase it.
		if (Controller.GetGameType () != Constants.GameType.kGameTypeAdventures) {
			Controller.UpdateGamePlayCount ();
		} else {
			Constants.AdventuresData data = Controller.GetAdventuresData ();
			adventuresCompleteBonus = data.BonusValue ();
			extra = data.Extra ();
			extraCount = data.ExtraCount ();

			adventuresEnemyParent = Constants.EnemyType.kEnemyNone;
			adventuresExtra = extra;

			// The loop is bounded by the KillCount length, so TargetType must be at least that
			// long and non-empty for index 0. Example: KillCount {5,3} with TargetType {A,B} means
			// five A and three B kills end the adventure, with A passed to the enemy generator as
			// parent.
			adventuresCompleteValues = new int[data.KillCount ().Length];
			adventuresEnemyTypes = new Constants.EnemyType[data.TargetType ().Length];
			adventuresEnemyParent = data.TargetType () [0];

			for (int i = 0; i < adventuresCompleteValues.Length; i++) {
				adventuresCompleteValues [i] = data.KillCount () [i];
				adventuresEnemyTypes [i] = data.TargetType () [i];
			}
		}

		StartCoroutine (HideLoadingPanel ());

		if (!Controller.isProVersion) {
			InvokeRepeating ("CheckForAds", adShowTimeInSeconds, adShowTimeInSeconds);
		}

		// If the menu is open after 0.5 s the game pauses; with timeScale at 0 the remaining wait
		// in HideLoadingPanel stalls until the game is resumed.
		Invoke ("PauseGameAfterDelay", 0.5f);
	}

	void OnEnable ()
	{
		if (KTInApp.SharedController () != null) {
			// Ids and display names are matched by index.
			string[] productIds = { Controller.removeAdsInApp, Controller.adventurePoints30000InApp, Controller.adventurePoints99000InApp};
			string[] productNames = { "Remove Ads", "30000 Adventure Points", "99000 Adventure Points" };

			KTInApp.SharedController ().InitializeInApps (productIds, productNames, false, true);

			// OnDisable removes these same four handlers, keeping subscriptions balanced across
			// enable and disable.
			KTInApp.SharedController ().KTPurchaseSuccessful += PurchaseSuccessful;
			KTInApp.SharedController ().KTPurchaseFailed += PurchaseFailed;

			KTInApp.SharedController ().KTRestorePurchaseSuccessful += RestoreSuccessful;
			KTInApp.SharedController ().KTRestorePurchaseFailed += RestoreFailed;
		}
	}

	void OnDisable ()
	{
		if (KTInApp.SharedController () != null) {

			KTInApp.SharedController ().KTPurchaseSuccessful -= PurchaseSuccessful;
			KTInApp.SharedController ().KTPurchaseFailed -= PurchaseFailed;

			KTInApp.SharedController ().KTRestorePurchaseSuccessful -= RestoreSuccessful;
			KTInApp.SharedController ().KTRestorePurchaseFailed -= RestoreFailed;
		}
	}

	void PurchaseSuccessful (string productId)
	{
		print ("purchase success of " + productId);
		CheckForReward (productId);
	}

	void PurchaseFailed (string error)
	{
		print ("purchase failed with error " + error);
	}

	void RestoreFailed (string error)
	{
		print ("restore failed with error " + error);
	}

	void RestoreSuccessful (string productId)
	{
		print ("restore success of " + productId);
		CheckForReward (productId);
	}

	/// <summary>
	/// Purchases and restores both end here, so a restored remove-ads purchase takes the same path
	/// as a new one; an id that matches none of the three does nothing.
	/// </summary>
	void CheckForReward (string productId)
	{
		if (productId.Equals (Controller.removeAdsInApp)) {
			Controller.isProVersion = true;
			
			Controller.PurchaseRemoveAds ();

			// Stops the in-game ad countdown from being scheduled again.
			CancelInvoke ("CheckForAds");

			// Relays out an already open game-over panel without the remove-ads button.
			if (uiController.gameOverItems.activeSelf) {
				UpdateGameOverUI ();
			}
		} else if (productId.Equals (Controller.adventurePoints30000InApp)) {
			Controller.UpdateCurrency (30000);
			uiController.UpdateMenuUI ();

			// Zero value redraws the gameplay currency and level without counting progress.
			UpdateData (0);
		} else if (productId.Equals (Controller.adventurePoints99000InApp)) {
			Controller.UpdateCurrency (99000);
			uiController.UpdateMenuUI ();

			UpdateData (0);
		}


	}

	void PauseGameAfterDelay ()
	{
		if (menuUITransform.gameObject.activeSelf) {
			PauseGame (true);
		}
	}

	IEnumerator HideLoadingPanel ()
	{
		yield return new WaitForSeconds (1f);

		joystick.SetActive (true);

		// In adventures mode the state stays NotStarted here, so play begins only when
		// AdventuresPlayClicked is called.
		if (Controller.GetGameType () != Constants.GameType.kGameTypeAdventures) {
			StartCoroutine (HideMessagePanel ());

			if (Controller.GetGameType () == Constants.GameType.kGameTypeBattles) {
				soundManager.PlayBattleStartSound ();
			}
		}
		miniMap.SetActive (true);
		PlayBackgroundSound (true);
		// Assigning the constraints replaces any earlier ones, leaving only rotation frozen.
		player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		StartCoroutine (EnableComps());
		StartCoroutine (player.SetupStartingSound ());
	}

	IEnumerator EnableComps ()
	{
		yield return new WaitForSeconds (0.5f);
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		    Application.Quit();
	}

	void OnDestroy ()
	{
		CancelInvoke ();
		if (sharedInstance != null) {
			Destroy (sharedInstance);
		}
	}

	//Events

	public void SliderEmpty ()
	{
		// Stars of -1 end the run without the adventure completion bonus.
		player.Die ();

		ShowGameOverItems (-1);
	}

	public void SliderLessThan20 (string text)
	{
		soundManager.PlayLowEnergySound ();
		// Six show and hide cycles of 0.5 s each, so the warning blinks for about six seconds.
		lowEnergyShowCount = 6;
		
		uiController.SetMessageText (text);
		ShowLowEnergyLabel ();
	}

	void HideMessageLabel ()
	{
		uiController.HideMessageText ();

		// The arrow is turned off only when it is enabled.
		if (arrow.enabled) {
			arrow.gameObject.SetActive (false);
			arrow.enabled = false;
		}
	}

	void HideAdText ()
	{
		uiController.HideAdText ();
	}

	void ShowLowEnergyLabel ()
	{
		uiController.ShowMessageText ();
		Invoke ("HideLowEnergyLabel", 0.5f);
	}

	void HideLowEnergyLabel ()
	{
		lowEnergyShowCount--;
		uiController.HideMessageText ();

		if (lowEnergyShowCount > 0) {
			Invoke ("ShowLowEnergyLabel", 0.5f);
		}
	}

	void BattleWon ()
	{
		ShowGameOverItems (-1);
	}

	/// <summary>
	/// Only the first call per run has an effect, because the state is set to Ended before anything
	/// else; this also stops the UpdateData call below from ending the run a second time. A stars
	/// value of 3 comes only from a completed adventure.
	/// </summary>
	void ShowGameOverItems (int stars = -1)
	{
		if (state != Constants.GameState.kGameStateEnded) {
			state = Constants.GameState.kGameStateEnded;

			enemyGenerator.StopGeneration ();

			if (Controller.GetGameType () == Constants.GameType.kGameTypeAdventures) {
				if (stars == 3) {
					UpdateData (adventuresCompleteBonus);
					Controller.UpdateCurrency (adventuresCompleteBonus);

					// Unlocks the next adventure and records three stars for the current one.
					Controller.UnlockAdventure (Controller.adventureNumber + 1);

					Controller.SetAventureStars (Controller.adventureNumber, 3);

					player.BecomeIdle (true);
				}
			}

			if (Controller.GetGameType () != Constants.GameType.kGameTypeAdventures) {
				UpdateGameOverUI ();
			}
			
			int gamePlayCount = Controller.GetGamePlayCount ();

			// Shows an interstitial on even play counts from 2 upward, e.g. 2, 4, 6.
			if (gamePlayCount % 2 == 0 && gamePlayCount > 1) {
				AdManager.ShowInterstial (false);
			}

			// Cancels every pending label and ad timer so none of them runs over the game-over
			// panel.
			CancelInvoke ("ShowLowEnergyLabel");
			CancelInvoke ("HideLowEnergyLabel");
			CancelInvoke ("CheckForAds");
			CancelInvoke ("DecreaseCounter");
			uiController.HideAdText ();

			uiController.HideMessageText ();
			uiController.ShowGameOverItems ();

			soundManager.PlayGameOverSound ();
		}
	}

	void UpdateGameOverUI ()
	{	
		// When the remove-ads button is hidden, the other three buttons move up 113 units to fill
		// its slot; the offset is added to their current positions, so each call moves them again.
		if (Controller.IsRemoveAdsPurchased () || Application.platform == RuntimePlatform.Android) {
			removeAdsButtonRectTransform.gameObject.SetActive (false);
			
			moreGamesButtonRectTransform.anchoredPosition = new Vector2 (moreGamesButtonRectTransform.anchoredPosition.x, moreGamesButtonRectTransform.anchoredPosition.y + 113);
			restartButtonRectTransform.anchoredPosition = new Vector2 (restartButtonRectTransform.anchoredPosition.x, restartButtonRectTransform.anchoredPosition.y + 113);
			resetBossesRectTransform.anchoredPosition = new Vector2 (resetBossesRectTransform.anchoredPosition.x, resetBossesRectTransform.anchoredPosition.y + 113);

		}
		
		// The reset button appears only when bosses, super bosses and enemy clans are all
		// defeated.
		bool shouldShowReset = Controller.AreAllBossesDefeated () && Controller.AreAllSuperBossesDefeated () && Controller.AreAllEnemyClansDefeated ();
		resetBossesRectTransform.gameObject.SetActive (shouldShowReset);
	}

	void LoadLevel (string levelName)
	{
		Resources.UnloadUnusedAssets ();
		SceneManager.LoadScene(levelName);
	}

	IEnumerator HideMessagePanel ()
	{ 
		// Scaled time, so this wait does not advance while the game is paused.
		yield return new WaitForSeconds (4.5f);
		
		state = Constants.GameState.kGameStateStarted;
		ShowInstructions ();
	}

	public void ShowInstructions ()
	{
		string messageToShow = messageController.GetMessageToShow ();
		// An empty string means there is no instruction to show.
		if (!messageToShow.Equals (string.Empty)) {
			uiController.SetInstructionsText (messageToShow);
			uiController.ShowInstructionsText ();
		}

		int messageNumber = Controller.GetMessageNumber ();
		if (messageNumber == 0) {
			ShowMessage ("Part 1 : Establish your Bee Hive", 3f);

		}

		if (Controller.GetMessageType () == KTMessageType.kSuperBosses) {
			// Instructions for the super-boss stage hide after six seconds; other instructions
			// stay up.
			Invoke ("HideInstructionsMessage", 6f);
		}
	}

	void HideInstructionsMessage ()
	{
		uiController.HideInstructionsText ();
	}

	void On_JoystickMoveStart (MovingJoystick move)
	{
		// Input counts only in the Started state, so paused, ended or not-started games ignore the
		// joystick.
		if (CanInteract && HasGameStarted) {
			Move (new Vector2 (move.joystickValue.x, move.joystickValue.y));
			isUsingControls = true;
		}
	}

	void On_JoystickMove (MovingJoystick move)
	{
		if (CanInteract && HasGameStarted) {
			Move (new Vector2 (move.joystickValue.x, move.joystickValue.y));
		}
	}

	void On_JoystickMoveEnd (MovingJoystick move)
	{
		if (CanInteract && HasGameStarted) {
			// A zero vector stops the player; if the state is not Started when the drag ends, this
			// reset and the flag change are skipped.
			player.Move (Vector2.zero);
			isUsingControls = false;
		}
	}

	void Move (Vector2 movingVal)
	{
		player.Move (movingVal);
	}

	void CheckKeyboardControls ()
	{
	}

	public static GameController SharedController ()
	{
		return sharedInstance;
	}

	public bool UsingControls {
		get {
			return isUsingControls;
		}
	}

	/// <summary>
	/// Any positive value counts as exactly one step of progress, whatever its size. Example: in
	/// battles with battleEnemyCount 10, the tenth positive call ends the battle; a level change
	/// from 3 to 4 plays the level-up sound and blinks the notice for five steps.
	/// </summary>
	public void UpdateData (int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, Constants.ExtraType extra = Constants.ExtraType.kExtraNone)
	{
		collectedCurrency += val;

		uiController.UpdateGameplayCurrencyText (collectedCurrency);
		
		int currLevel = Controller.GetLevel ();
		
		uiController.UpdateGameplayLevel ();
		
		if (currLevel > prevLevel) {
			prevLevel = currLevel;
			soundManager.PlayLevelUpSound ();

			ShowAchNotification ("Level Up", 5);
		}
		
		if (val > 0) {
			
			if (Controller.GetGameType () == Constants.GameType.kGameTypeBattles) {
				UpdateBattleWonCount ();
			}
			else if (Controller.GetGameType () == Constants.GameType.kGameTypeAdventures) {
				UpdateAdventuresCount (type, extra);
			}
		}
	}

	public void ReduceEnemies (Enemy enemy)
	{
		enemyGenerator.ReduceEnemies (enemy);
	}

	public void PauseGame (bool isPaused)
	{
		if (isPaused) {
			state = Constants.GameState.kGameStatePaused;
			// A time scale of 0 also halts all Invoke timers and WaitForSeconds coroutines in this
			// class.
			Time.timeScale = 0f;
		} else {
			// Unpausing always sets Started, even when the run had not started before the pause.
			state = Constants.GameState.kGameStateStarted;
			Time.timeScale = 1f;
		}
	}

	public void HomePressed ()
	{
		// Time.timeScale persists across scene loads, so it is reset here in case the game was
		// paused.
		Time.timeScale = 1f;
		LoadLevel ("MenuScene");
	}

	public void RestartPressed ()
	{
		Time.timeScale = 1f;
		LoadLevel(SceneManager.GetActiveScene().name);
	}

	public void ApplyPlayerDamage (int damageValue)
	{
		if (!player.IsInvincible) {
			uiController.ReduceHealth (damageValue);
		}
	}

	public void HealPlayer (float healVal)
	{
		uiController.HealPlayerHealth (healVal);
	}

	void UpdateBattleWonCount ()
	{
		battleWonCount++;

		// Equality means only the exact target count ends the battle.
		if (battleWonCount == Controller.battleEnemyCount) {
			BattleWon ();
		}
	}

	void UpdateAdventuresCount (Constants.EnemyType type, Constants.ExtraType extra)
	{
		// Only the first entry with a matching type is counted, and only when the extra matches or
		// the adventure uses kExtraCount, so one defeat lowers at most one target.
		for (int i = 0; i < adventuresEnemyTypes.Length; i++) {
			if (adventuresEnemyTypes [i] == type) {
				if (extra == adventuresExtra || adventuresExtra == Constants.ExtraType.kExtraCount) {
				
					RegisterAdventure (type, i);
					break;
				}
			}
		}
	}

	void RegisterAdventure (Constants.EnemyType type, int index)
	{
		// Remaining counts stop at zero rather than going negative.
		if (adventuresCompleteValues [index] > 0) {
			adventuresCompleteValues [index]--;
		}

		if (ShouldEndAdventure ()) {
			ShowGameOverItems (3);
		}
	}

	bool ShouldEndAdventure ()
	{
		int val = 0;

		// The adventure ends when all remaining counts add up to zero; with no targets the sum is
		// zero at once. Example: {0,1} gives 1 and keeps playing.
		for (int i = 0; i < adventuresCompleteValues.Length; i++) {
			val += adventuresCompleteValues [i];
		}

		if (val == 0) {
			return true;
		}

		return false;
	}

	public void AdventuresPlayClicked ()
	{
		// The first click starts the run; a later click moves to the next adventure (capped at
		// maxAdventures) and reloads the scene.
		if (!HasGameStarted) {
			state = Constants.GameState.kGameStateStarted;
			
		} else {
			
			if (Controller.adventureNumber < Controller.maxAdventures) {
				Controller.adventureNumber++;
			}
			
			RestartPressed ();
		}
	}

	public void PlayBackgroundSound (bool isDay)
	{
		soundManager.PlayBackgroundSound (isDay);
	}

	public void CallEnemyGenerator ()
	{
		// Outside adventures these fields keep their defaults: kExtraNone, zero and the enum's
		// default value.
		enemyGenerator.Init (adventuresExtra, extraCount, adventuresEnemyParent);
	}

	public void UpgradesPressed ()
	{
		Controller.shouldSwitchToUpgrades = true;
		HomePressed ();
	}

	public void AskForHelp ()
	{
		// The family members are called before checking whether the player is dead or has no
		// enemy.
		Constants.HelpState helpState = player.CallFamilyMembers ();
		if (player.State != Constants.PlayerState.kPlayerDead && helpState != Constants.HelpState.kHelpNoEnemy) {
			string text = "You don't have any Soliders yet";

			if (helpState == Constants.HelpState.kHelpOn) {
				text = "Help is on the Way";
			}

			soundManager.PlayCallSound ();
			uiController.SetHelpText (text);
			uiController.ShowHelpText ();

			// Cancelling first restarts the two-second hide on each repeated press.
			CancelInvoke ("RemoveHelpLabel");
			Invoke ("RemoveHelpLabel", 2f);
		}
	}

	void RemoveHelpLabel ()
	{
		CancelInvoke ("RemoveHelpLabel");
		uiController.HideHelpText ();
	}

	public void ShowFamilyAlert ()
	{
		soundManager.PlayFamilySound ();
		ShowAchNotification ("You found a\nfamily member!!");
	}

	public void ShowBossAlert ()
	{
		soundManager.PlayBossSound ();
		ShowAchNotification ("Boss Defeated");
	}

	public void ShowSuperBossAlert ()
	{
		soundManager.PlayBossSound ();
		ShowAchNotification ("Super Boss Defeated");
	}

	public void ShowEnemyClanAlert ()
	{
		soundManager.PlayBossSound ();
		ShowAchNotification ("Enemy Clan Defeated");
	}

	public void ShowGameWonAlert ()
	{
		Invoke ("ShowGameWon", 1f);
	}

	void ShowGameWon ()
	{
		soundManager.PlayGameWonSound ();
		// Forty steps of 0.25 s keep the notice blinking for about ten seconds.
		ShowAchNotification ("You Won The Game!!!!", 40);
	}

	/// <summary>
	/// Each step waits 0.25 s, flips visibility and decrements the counter. Example with 5: shown
	/// at start, then hide, show, hide, show, hide, ending hidden after 1.25 s.
	/// </summary>
	IEnumerator ShowLabel (bool show)
	{
		yield return new WaitForSeconds (0.25f);
		if (show) {
			uiController.ShowMessageText ();
		} else {
			uiController.HideMessageText ();
		}
		
		achLabelShowCount--;
		
		if (achLabelShowCount <= 0) {
			achLabelShowCount = 0;
			uiController.HideMessageText ();
		} else {
			CallLabelAgain (!show);
		}
	}

	void CallLabelAgain (bool show)
	{
		// Started by name so StopCoroutine("ShowLabel") in ShowAchNotification and ShowMessage can
		// stop the chain.
		StartCoroutine ("ShowLabel", show);
	}

	IEnumerator ShowHelpLabel (bool show)
	{
		yield return new WaitForSeconds (0.25f);
		if (show) {
			uiController.ShowHelpText ();
		} else {
			uiController.HideHelpText ();
		}
		
		helpLabelShowCount--;
		
		if (helpLabelShowCount <= 0) {
			helpLabelShowCount = 0;
			uiController.HideHelpText ();
		} else {
			CallHelpLabelAgain (!show);
		}
	}

	void CallHelpLabelAgain (bool show)
	{
		// Started from an enumerator, so this chain cannot be stopped by name and runs until its
		// counter reaches zero.
		StartCoroutine (ShowHelpLabel (show));
	}

	public void ShowAchNotification (string text, int val = 5)
	{
		// Stops the running blink chain so two chains do not fight over the same label and
		// counter.
		StopCoroutine ("ShowLabel");
		
		achLabelShowCount = val;
		
		uiController.SetMessageText (text);
		uiController.ShowMessageText ();
		
		StartCoroutine ("ShowLabel", false);
	}

	public void ShowTaskComplete ()
	{
		ShowAchNotification ("Task Complete", 8);
		soundManager.PlayInstructionCompleteSound ();
	}

	public IEnumerator ShowMessageAfterDelay (string msg, float delay)
	{
		yield return new WaitForSeconds (delay);

		ShowMessage (msg, 3f);
	}

	void ShowTaskNotification (string text, int val = 5)
	{
		helpLabelShowCount = val;

		uiController.SetHelpText (text);
		uiController.ShowHelpText ();

		StartCoroutine (ShowHelpLabel (false));
	}

	void CheckForAds ()
	{
		if (AdManager.IsInterstitialAvailable ()) {
			// Gives a five-second countdown before the interstitial.
			adShowCounter = 5;
			ShowAdLabel ();
		}
	}

	void CheckForMateAttack ()
	{
		canAttackMate = true;
	}

	void ShowAdLabel ()
	{
		uiController.SetAdText ("Ad will be shown in\n" + adShowCounter + " seconds");
		uiController.ShowAdText ();
		
		Invoke ("DecreaseCounter", 1f);
	}

	/// <summary>
	/// Example: 5 shows "5 seconds", each second lowers it, and after the fifth second the ad is
	/// shown with the during-gameplay flag set and the text hidden.
	/// </summary>
	void DecreaseCounter ()
	{
		adShowCounter--;
		if (adShowCounter > 0) {
			ShowAdLabel ();
		} else {
			AdManager.duringGamePlay = true;
			AdManager.ShowInterstial (false);
			
			uiController.HideAdText ();
		}
	}

	public void RefillEnergy ()
	{
		uiController.RefillHealth ();
		soundManager.PlayHealthRechargeSound ();
	}

	public void ResetJoystick ()
	{
		EasyJoystick joystickController = joystick.GetComponent<EasyJoystick> ();
		joystickController.ResetTouchIndex ();
	}

	public void ShowTaskText (string text)
	{
		ShowTaskNotification (text);
	}

	public void ShowMateAttackText ()
	{
		ShowAchNotification ("Your Mate Is Under Attack\nreturn home");
	}

	public void ShowMessage (string text, float delay = 3f)
	{
		// Cancels a pending hide and any blink so the new text stays for its full delay.
		StopCoroutine ("ShowLabel");
		CancelInvoke ("HideMessageLabel");

		uiController.SetMessageText (text);
		uiController.ShowMessageText ();
		
		Invoke ("HideMessageLabel", delay);
	}

	public void StopSaveTimer ()
	{
	}

	public void MenuPressed ()
	{
		player.StopRunningSound ();
		
		menuUI.SetActive (true);
		gameUI.SetActive (false);
		
		PauseGame (true);

		// Reopens the full map if it was being shown.
		if (ShowingMap) {
			fullMiniMap.SetActive (true);
		}
	}

	public void RefillEverything ()
	{
		RefillEnergy ();
		uiController.RefillWater ();
		uiController.RefillStamina ();
	}

	public void RefillWater ()
	{
		uiController.RefillWater ();
	}

	public void ShowTipText (string text, float delay = 5)
	{
		uiController.SetMessageText (text);
		uiController.ShowMessageText ();
		
		// Earlier pending HideMessageLabel calls are not cancelled, so whichever fires first hides
		// this text.
		Invoke ("HideMessageLabel", delay);
	}

	public void ChangeQuality (bool reScaleUI)
	{
		// Shadows are soft only at high quality on non-Android platforms.
		if (Controller.GetQuality () != Constants.Quality.kQualityHigh || Application.platform == RuntimePlatform.Android) {
			shadowsLight.shadows = LightShadows.None;
			
		} else {
			shadowsLight.shadows = LightShadows.Soft;
		}
	}

	public void ShowEditScreen ()
	{
		defaultUI.SetActive (false);
		editUI.SetActive (true);
		miniMap.SetActive (false);
	}

	public void HideEditScreen ()
	{
		defaultUI.SetActive (true);
		editUI.SetActive (false);
		miniMap.SetActive (true);
		// Refreshes the player's look after leaving the edit screen.
		player.UpdateMaterial ();
	}

	public void StartFly ()
	{
		player.StartHighFly ();
	}

	public void EndFly ()
	{
		player.EndHighFly ();
	}

	public bool CanInteract { get {
			// Only Started allows interaction; Paused, Ended and NotStarted do not.
			if (state == Constants.GameState.kGameStateStarted)
				return true;
				
			return false;
		}}

	public bool CanAttackMate {
		get {
			return canAttackMate;
		}

		set {
			canAttackMate = value;
		}
	}

	public bool HasGameStarted { get {
			// True for every state except NotStarted, including Paused and Ended.
			if (state == Constants.GameState.kGameStateNotStarted)
				return false;
				
			return true;
		}}

	public bool ShowingMap {
		get {
			return isShowingMap;
		}

		set {
			isShowingMap = value;
		}
	}
}
