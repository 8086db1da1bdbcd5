/*
 * Drives the menu and the in-game HUD. It fills text, sliders and buttons from Controller data,
 * sells upgrades and consumables, and runs the per-frame changes to the water, stamina and queen
 * meters. Awake initialises Controller before any slider reads from it and subscribes to slider
 * threshold events, which are forwarded to GameController. Start then fills the whole menu through
 * UpdateMenuUI, and OnDestroy removes the subscriptions. Purchases pass through CanPurchase, which
 * deducts currency before the item is granted; UpdateMenuUI then redraws every section. In-game
 * buttons spend one consumable, redraw through UpdateGameUI and tell the player object to act.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Inspector entry that pairs a boss type with the icon and name shown on its Avatar once
/// Controller reports that type killed.
/// </summary>
[System.Serializable]
public class BossAvatarData{
	public string name;
	public Constants.EnemyBossType type;
	public Sprite icon;
	public Avatar avatar;
}

/// <summary>
/// Like BossAvatarData but without a type: UpdateBossesUI identifies each enemy clan by its array
/// index plus one.
/// </summary>
[System.Serializable]
public class SimpleAvatarData{
	public string name;
	public Sprite icon;
	public Avatar avatar;
}

public class UIController : MonoBehaviour {

	//Initial Menu

	public SimpleAvatarData[] enemyClanData;
	public BossAvatarData[] bossData;
	public BossAvatarData[] superBossData;
	public InputField nameField;
	public Text workersCountText;
	public Text solidersCountText;
	public Text levelText;
	/// <summary>
	/// Every entry receives the same currency string, so one value can appear on several screens.
	/// </summary>
	public Text[] adventurePointsText;
	public Text currencyText;
	public Text helpText;
	public Text msgText;
	public Text adShowText;
	public Text levelTextGameplay;
	public Text instructionsText;

	//Upgrades

	public Text attackUpgradeText;
	public Text strengthUpgradeText;
	public Text magicUpgradeText;
	public Text invincibilityButtonText;
	public Text healingButtonText;
	public Text fireballButtonText;
	public Text lighteningButtonText;
	public Text currentInvincibilitiesText;
	public Text currentHealingsText;
	public Text currentFireballsText;
	public Text currentLighteningBoltsText;

	public Text removeAdsBonusPointsText;
	public Text freeVideoBonusPointsText;
	public Text inApp1PointsText;
	public Text inApp2PointsText;
	public Text musicText;
	public Text sfxText;
	public Text booksText;
	public Text gameOverMessageText;

	public Slider musicSlider;
	public Slider sfxSlider;
	public Slider strengthSlider;
	public Slider attackSlider;
	public Slider magicSlider;
	public Slider levelProgressSlider;

	//Game UI

	public Slider gameMenuMagicSlider;
	public Slider gameMenuStaminaSlider;

	public Button drinkButton;
	public Button eatButton;
	public Button pickUpButton;
	public Button dropButton;
	public Button invincibilityButton;
	public Button healButton;
	public Button fireballButton;
	public Button lighteningButton;
	public Button runButton;
	public Button meResetBossesButton;

	public EnableDisableButton menuLighteningButton;
	public EnableDisableButton menuInvincibilityButton;
	public EnableDisableButton menuHealButton;
	public EnableDisableButton menuFireballButton;

	public KTSlider healthSlider;
	public KTSlider waterSlider;
	public KTSlider queenSlider;

	/// <summary>
	/// Each is shifted 70 units left when the queen slider is shown, making room for it.
	/// </summary>
	public RectTransform[] sliderTransforms;

	public Popup popup;
	public QualityButton qualityButton;
	public AudioSource upgradeSource;

	public GameObject gameOverItems;
	public GameObject paidItems;
	public GameObject freeItems;
	public GameObject restorePurchasesButton;
	public GameObject removeAdsButton;

	/// <summary>
	/// Set by the drink button press and release, and read each frame to choose between filling and
	/// draining water.
	/// </summary>
	private bool isDrinkButtonPressed;

	private void Awake () {

		// Must run first, because UpdateHealth and SetupQueenSlider read saved values from
		// Controller.
		Controller.Init ();

		UpdateHealth ();

		// Water is initialised to 1 and then lowered by 0.25 through the same call the per-frame
		// drain uses, so a session does not start with a full meter.
		waterSlider.Init (1);
		waterSlider.DecrementSliderValue (0.25f);

		// The queen events are subscribed in SetupQueenSlider only when the queen is unlocked.
		// OnDestroy still removes them, which is harmless because removing an absent handler does
		// nothing in C#.
		healthSlider.SliderEmpty += SliderEmpty;
		healthSlider.SliderLessThan20 += HealthSliderLessThan20;
		waterSlider.SliderEmpty += SliderEmpty;
		waterSlider.SliderLessThan30 += WaterSliderLessThan30;
		SetupQueenSlider ();
		// Hiding the drink button also calls DrinkButtonReleased, which tolerates a missing
		// GameController at this early point.
		ShowDrinkButton (false);
		ShowEatButton (false);
		ShowDropDownButton (false);
		ShowPickUpButton (false);

		menuFireballButton.Init ();
		menuLighteningButton.Init ();
		menuInvincibilityButton.Init ();
		menuHealButton.Init ();
	}

	private void Start(){
		UpdateMenuUI ();
	}

	private void OnDestroy(){
		healthSlider.SliderEmpty -= SliderEmpty;
		healthSlider.SliderLessThan20 -= HealthSliderLessThan20;
		waterSlider.SliderEmpty -= SliderEmpty;
		waterSlider.SliderLessThan30 -= WaterSliderLessThan30;
		queenSlider.SliderEmpty -= QueenSliderEmpty;
		queenSlider.SliderLessThan20 -= QueenHealthSliderLessThan20;
	}

	/// <summary>
	/// All rates are scaled by deltaTime, so they are per second. Water fills at 0.05 while
	/// drinking and drains at 0.003 otherwise. Stamina regains 0.05, so an empty bar refills in 20
	/// s. The queen meter drains at 0.001 while shown.
	/// </summary>
	private void Update(){
		CheckWaterCondition ();
		IncreaseStamina ();
		CheckQueenHealth ();
	}

	//UI Updates

	private void UpdateHealth(){
		// Health capacity follows strength. This method is rerun after upgrades so the slider
		// matches the new value.
		int strength = Controller.GetStrength ();
		healthSlider.Init (strength);
	}

	/// <summary>
	/// Shared by the health, water and queen sliders, so emptying any of them reaches the same
	/// GameController handler.
	/// </summary>
	private void SliderEmpty(){
		GameController.SharedController ().SliderEmpty ();
	}

	private void QueenSliderEmpty(){
		SliderEmpty ();
		GameController.SharedController ().ShowTipText ("Your Queen is out of energy. Game over!", 5f);
	}

	private void HealthSliderLessThan20(){
		GameController.SharedController ().SliderLessThan20 ("Energy Low,\nHunt Now!");
	}

	private void QueenHealthSliderLessThan20(){
		GameController.SharedController ().SliderLessThan20 ("Your Queen is getting hungry!");
	}

	private void WaterSliderLessThan30(){
		GameController.SharedController ().SliderLessThan20 ("Your Bee is getting hungry!");
	}

	private void IncreaseStamina(){
		// The check stops adding once the bar reaches 1, and the Slider also clamps its value to
		// maxValue.
		if (gameMenuStaminaSlider.value < 1) {
			gameMenuStaminaSlider.value += Time.deltaTime * 0.05f;
		}
	}

	private void CheckWaterCondition(){
		if (isDrinkButtonPressed) {
			waterSlider.IncrementSliderValue (Time.deltaTime * 0.05f);
		} else {
			waterSlider.DecrementSliderValue (Time.deltaTime * 0.003f);
		}
	}

	private void CheckQueenHealth(){
		if (queenSlider.gameObject.activeSelf) {
			queenSlider.DecrementSliderValue (Time.deltaTime * 0.001f);
		}
	}
		
	/// <summary>
	/// Has a side effect: on success, the price is already deducted. For example, 2500 with a price
	/// of 2000 leaves 500 and returns true, while 1500 returns false and leaves currency unchanged.
	/// </summary>
	private bool CanPurchase(int price){
		int currency = Controller.GetCurrency ();
		if(currency >= price){
			Controller.UpdateCurrency (-price);
			return true;
		}else{
			return false;
		}
	}

	private void PlayUpgradeSound(){
		if (upgradeSource) {
			upgradeSource.volume = Controller.GetSFXValue ();
			upgradeSource.Play ();
		}
	}

	private void ShowLowCurrencyPopup(){
		ShowPopup ("Not enough Adventure\nPoints to purchase this item.", HidePopup);
	}

	private void ShowVideoNotAvailablePopup(){
		ShowPopup ("No Video Available\nTry Again Later.", HidePopup);
	}

	private void ShowVideoCompletePopup(){
		// The message reads the current reward value, so it must be built before
		// UpdateRewardVideoValue changes that value.
		ShowPopup ("Video Complete.\nYou earned " + Controller.GetRewardVideoValue () + ".", HidePopup);
	}

	private void ShowPopup(string text, Popup.PopupDelegate buttonCallback){
		popup.Init (text, buttonCallback);
	}

	private void HidePopup(){
		popup.Hide ();
	}

    private void UpdatePlayerUI() {
        nameField.text = Controller.GetUserName();
        levelText.text = Controller.GetLevel().ToString();
        for (int index = 0; index < adventurePointsText.Length; ++index)
        {
            adventurePointsText[index].text = Controller.GetCurrency().ToString("n0");
        }
		workersCountText.text = Controller.GetUnlockedWorkersCount().ToString();
        solidersCountText.text = Controller.GetUnlockedSolidersCount().ToString();

        string bookText = string.Empty;
        // Walks book types 0 to 3 and joins the picked names with ", ", which is added only before
        // the second and later names. Two picked books give "X, Y", and none gives an empty
        // string.
        for (int index = 0; index < 4; ++index)
        {
            bool isBookPicked = Controller.IsBookPicked((Constants.BookType)index);
            if (isBookPicked)
            {
                string finalText = string.Empty;
                string bName = GetBookName((Constants.BookType)index);
                if (!bookText.Equals(string.Empty))
                {
                    finalText = ", " + bName;
                }
                else
                {
                    finalText = bName;
                }
                bookText += finalText;
            }
        }
        booksText.text = bookText;

        // The reset button appears only when bosses, super bosses and enemy clans are all
        // defeated.
        bool showMeResetButton = Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated();
        meResetBossesButton.gameObject.SetActive(showMeResetButton);
    }

	public void UpdateBossesUI(){

		// Clan numbers passed to Controller start at 1, so array entry 0 is clan 1. Unkilled
		// entries have their avatar hidden, and killed ones get their icon and name.
		for(int index = 0; index < enemyClanData.Length; index++){
			bool isKilled = Controller.IsEnemyClanKilled (index + 1);
			if(isKilled)	enemyClanData[index].avatar.SetItems(enemyClanData[index].icon, enemyClanData[index].name);
			else{
				enemyClanData[index].avatar.gameObject.SetActive (false);
			}
		}

		for(int index = 0; index < bossData.Length; index++){
			BossAvatarData data = bossData[index];
			bool isKilled = Controller.IsBossKilled (data.type);
			if(isKilled)	data.avatar.SetItems(data.icon, data.name);
			else{
				data.avatar.gameObject.SetActive (false);
			}
		}

		for(int index = 0; index < superBossData.Length; index++){
			BossAvatarData data = superBossData[index];
			bool isKilled = Controller.IsSuperBossKilled (data.type);
			if(isKilled)	data.avatar.SetItems(data.icon, data.name);
			else {
				data.avatar.gameObject.SetActive (false);
			}
		}
	}

	private void UpdateUpgradesUI(){
		attackSlider.value = Controller.GetAttackPoints ();
		strengthSlider.value = Controller.GetStrengthPoints ();
		magicSlider.value = Controller.GetMagicPoints ();

		strengthUpgradeText.text = Controller.GetStrengthUpgradePrice().ToString();
		attackUpgradeText.text = Controller.GetAttackUpgradePrice().ToString();
		magicUpgradeText.text = Controller.GetMagicUpgradePrice().ToString();


		// 10 acts as the cap: at 10 or more, the button group holding the price is hidden. Nothing
		// here shows it again.
		if(attackSlider.value >= 10){
			attackUpgradeText.transform.parent.gameObject.SetActive(false);
		}
		if(strengthSlider.value >= 10){
			strengthUpgradeText.transform.parent.gameObject.SetActive(false);
		}
		if(magicSlider.value >= 10){
			magicUpgradeText.transform.parent.gameObject.SetActive(false);
		}

		invincibilityButtonText.text = Controller.invincibilityPrice.ToString();
		fireballButtonText.text = Controller.fireballPrice.ToString();
		healingButtonText.text = Controller.healingPrice.ToString();
		lighteningButtonText.text = Controller.lighteningBoltPrice.ToString();

		removeAdsBonusPointsText.text = Controller.removeAdsBonusPoints + " AP";
		freeVideoBonusPointsText.text = Controller.GetRewardVideoValue() + " AP";
		inApp1PointsText.text = Controller.inApp1Points + " AP";
		inApp2PointsText.text = Controller.inApp2Points + " AP";

		int invincibility = Controller.GetInvincibilites ();
		int healing = Controller.GetHealings ();
		int fireball = Controller.GetFireballs ();
		int lightening = Controller.GetLightenings ();

		// A count badge is shown only while the player owns at least one of that item.
		if(invincibility > 0){
			currentInvincibilitiesText.text = invincibility.ToString ();
			currentInvincibilitiesText.transform.parent.gameObject.SetActive (true);
		}else{
			currentInvincibilitiesText.transform.parent.gameObject.SetActive (false);
		}

		if(healing > 0){
			currentHealingsText.text = healing.ToString ();
			currentHealingsText.transform.parent.gameObject.SetActive(true);
		}else{
			currentHealingsText.transform.parent.gameObject.SetActive (false);
		}

		if(fireball > 0){
			currentFireballsText.text = fireball.ToString ();
			currentFireballsText.transform.parent.gameObject.SetActive (true);
		}else{
			currentFireballsText.transform.parent.gameObject.SetActive (false);
		}

		if(lightening > 0){
			currentLighteningBoltsText.text = lightening.ToString ();
			currentLighteningBoltsText.transform.parent.gameObject.SetActive (true);
		}else{
			currentLighteningBoltsText.transform.parent.gameObject.SetActive (false);
		}


		// Each book unlocks one menu spell button: Lightning to lightning, Light to invincibility,
		// Nature to heal, and Earth to fireball.
		bool lighteningBookPicked = false;
		bool lightBookPicked = false;
		bool natureBookPicked = false;
		bool earthBookPicked = false;

		if (Controller.IsBookPicked (Constants.BookType.kBookLightning)) {
			lighteningBookPicked = true;
		}
		if (Controller.IsBookPicked (Constants.BookType.kBookLight)) {
			lightBookPicked = true;
		}
		if (Controller.IsBookPicked (Constants.BookType.kBookNature)) {
			natureBookPicked = true;
		}
		if (Controller.IsBookPicked (Constants.BookType.kBookEarth)) {
			earthBookPicked = true;
		}

		menuLighteningButton.Enable (lighteningBookPicked);
		menuInvincibilityButton.Enable (lightBookPicked);
		menuHealButton.Enable (natureBookPicked);
		menuFireballButton.Enable (earthBookPicked);

		// The player exists only during gameplay. When present, its damage is refreshed so attack
		// upgrades take effect at once, and UpdateHealth then rescales health to the new strength.
		if(GameController.SharedController().player){
			GameController.SharedController().player.UpdateDamageValue();
		}
		UpdateHealth ();
	}

	private void UpdateSettingsUI(){
		qualityButton.SetQualityLevel ();
		musicSlider.value = Controller.GetMusicValue ();
		sfxSlider.value = Controller.GetSFXValue ();
	}

	/// <summary>
	/// Hides the paid items, restore and remove-ads controls, and moves the free items to x = 0
	/// while keeping their y and z.
	/// </summary>
	private void UpdateGetAPUI(){
		paidItems.SetActive (false);
		freeItems.transform.localPosition = new Vector3 (0f, freeItems.transform.localPosition.y, freeItems.transform.localPosition.z);
		restorePurchasesButton.SetActive (false);
		removeAdsButton.SetActive (false);
	}

    /// <summary>
    /// Any type outside the four cases yields an empty name.
    /// </summary>
    string GetBookName(Constants.BookType type)
    {
        string bookName = string.Empty;
        
        switch (type)
        {
        case Constants.BookType.kBookEarth:
            bookName = "Earth Book";
            break;
        case Constants.BookType.kBookLight:
            bookName = "Light Book";
            break;
        case Constants.BookType.kBookLightning:
            bookName = "Electricity Book";
            break;
        case Constants.BookType.kBookNature:
            bookName = "Nature Book";
            break;
        default:
            break;
        }

        return bookName;
    }

	/// <summary>
	/// Currency is added first, then the popup reports the amount, then the value is advanced.
	/// Unregistering afterwards means each ShowRewardedVideo call registers a fresh completion.
	/// </summary>
	private void RewardedVideoComplete(){
		Controller.UpdateCurrency (Controller.GetRewardVideoValue ());
		ShowVideoCompletePopup ();
		Controller.UpdateRewardVideoValue ();
		UpdateMenuUI ();
		AdManager.UnRegisterRewardVideoCompletion ();
	}

    public void OnEndEditName(string name)
    {
        if (!name.Equals(string.Empty) && name != null)
        {
            Controller.SetUserName(name);
        }
    }

	public void UpdateMenuUI(){
		UpdatePlayerUI ();
		UpdateBossesUI ();
		UpdateUpgradesUI ();
		UpdateSettingsUI ();
		UpdateGetAPUI ();
	}
	
	/// <summary>
	/// Each in-game spell button is visible only while its count is above zero, so spending the
	/// last one hides it.
	/// </summary>
	public void UpdateGameUI(){
		gameMenuMagicSlider.value = Controller.GetMagicPoints ();

		int invincibility = Controller.GetInvincibilites ();
		int healing = Controller.GetHealings ();
		int fireball = Controller.GetFireballs ();
		int lightening = Controller.GetLightenings ();

		bool invincibilityVisible = false;
		bool healingVisible = false;
		bool fireballVisible = false;
		bool lighteningVisible = false;

		if(invincibility > 0){
			invincibilityVisible = true;
		}

		if(healing > 0){
			healingVisible = true;
		}

		if(fireball > 0){
			fireballVisible = true;
		}

		if(lightening > 0){
			lighteningVisible = true;
		}
		
		invincibilityButton.gameObject.SetActive (invincibilityVisible);
		healButton.gameObject.SetActive (healingVisible);
		fireballButton.gameObject.SetActive (fireballVisible);
		lighteningButton.gameObject.SetActive (lighteningVisible);
	}

    public void UpdateGameplayLevel()
    {
        levelTextGameplay.text = Controller.GetLevel().ToString();
    }

    /// <summary>
    /// The slider spans the current level's band. At level 3 with an increment of 1000, the target
    /// is 3000, the range is 2000 to 3000, and 2450 collected reads "2450/3000" with the slider 45%
    /// along.
    /// </summary>
    public void UpdateGameplayCurrencyText(int collectedCurrency)
    {
        int totalCurrency = Controller.GetTotalCurrency();
        int newLevelCurrency = Controller.GetLevel() * Controller.levelIncrementScore;
        currencyText.text = totalCurrency + "/" + newLevelCurrency;
        levelProgressSlider.minValue = newLevelCurrency - Controller.levelIncrementScore;
        levelProgressSlider.maxValue = newLevelCurrency;
        levelProgressSlider.value = totalCurrency;
    }

	/// <summary>
	/// Identical text is ignored, so repeated calls do not restart the fade. Otherwise the text
	/// drops to transparent in 0.01 s, is swapped, and fades in over 0.5 s.
	/// </summary>
	public void SetMessageText(string text){
		if(!text.Equals(msgText.text)){
			msgText.DOFade (0, 0.01f).OnComplete (()=>{
				msgText.text = text;
				msgText.DOFade (1, 0.5f);
			});
		}
	}

	public void ShowMessageText(){
		msgText.gameObject.SetActive (true);
	}

	public void HideMessageText(){
		msgText.gameObject.SetActive (false);
	}

	/// <summary>
	/// Leaves the alpha at 0. Only a later SetMessageText with different text fades it back to 1.
	/// </summary>
	public void FadeOutMessageText(){
		msgText.DOFade (0, 0.5f).OnComplete (() => {
			HideMessageText();
		});
	}

	public void SetHelpText(string text){
		helpText.text = text;
	}

	public void ShowHelpText(){
		helpText.gameObject.SetActive (true);
	}

	public void HideHelpText(){
		helpText.gameObject.SetActive (false);
	}

	public void SetAdText(string text){
		adShowText.text = text;
	}

	/// <summary>
	/// The new text appears about 3 s later: a 0.5 s fade out, a 2 s delay, then a 0.5 s fade in.
	/// </summary>
	public void SetInstructionsText(string text){
		if (!text.Equals (instructionsText.text)) {
			instructionsText.DOFade (0, 0.5f).OnComplete (() => {
				instructionsText.text = text;
				instructionsText.DOFade(1, 0.5f).SetDelay(2f);
			});
		}
	}

	public void ResetInstructionsText(){
		instructionsText.text = string.Empty;
	}

	public void ShowAdText(){
		adShowText.gameObject.SetActive(true);
	}

	public void HideAdText(){
		adShowText.gameObject.SetActive(false);
	}

	public void ShowInstructionsText(){
		instructionsText.gameObject.SetActive (true);
	}

	/// <summary>
	/// The object is deactivated only after the 0.5 s fade completes.
	/// </summary>
	public void HideInstructionsText(){
		instructionsText.DOFade (0, 0.5f).OnComplete (() => {
			instructionsText.gameObject.SetActive(false);
		});
	}

	public void ReduceHealth(int decValue){
		healthSlider.DecrementSliderValue (decValue);
	}

	//Game Menu

	public void RefillHealth(){
		healthSlider.Refill ();
	}

	public void RefillQueenHealth(){
		queenSlider.Refill ();
	}
	
	public void RefillWater(){
		waterSlider.Refill ();
	}

	public void RefillStamina(){
		// Uses maxValue, while IncreaseStamina stops at 1. The two agree only when the slider's
		// maximum is 1.
		gameMenuStaminaSlider.value = gameMenuStaminaSlider.maxValue;
	}

	//Menu

	public void UpgradeStength(){
		if(CanPurchase(Controller.GetStrengthUpgradePrice())){
			Controller.UpdateStrength();
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void UpgradeAttack(){
		if(CanPurchase(Controller.GetAttackUpgradePrice())){
			Controller.UpdateAttack();
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void UpgradeMagic(){
		if(CanPurchase(Controller.GetMagicUpgradePrice())){
			Controller.UpdateMagic();
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	/// <summary>
	/// Fixed price of 2000 for one invincibility. The fireball and lightning purchases below charge
	/// 6000 and 4000 for three each.
	/// </summary>
	public void PurchaseInvicibility(){
		if(CanPurchase(2000)){
			Controller.UpdateInvincibilites(1);
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void PurchaseHealing(){
		if(CanPurchase(2000)){
			Controller.UpdateHealings(1);
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void PurchaseFireball(){
		if(CanPurchase(6000)){
			Controller.UpdateFireballs(3);
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void PurchaseLightening(){
		if(CanPurchase(4000)){
			Controller.UpdateLightenings(3);
			UpdateMenuUI ();
			PlayUpgradeSound();
		}else{
			ShowLowCurrencyPopup();
		}
	}

	public void MusicValueChanged(){
		// The slider fraction is shown as a truncated percentage, so 0.456 reads "45 %". Music
		// volume is applied live, while SFX only updates its label until PersistSoundValues saves
		// both.
		float sliderValue = musicSlider.value * 100;
		musicText.text = ((int)sliderValue) + " %";
		GameController.SharedController ().soundManager.AdjustBackgroundVolume (musicSlider.value);
	}

	public void SFXValueChanged(){
		float sliderValue = sfxSlider.value * 100;
		sfxText.text = ((int)sliderValue) + " %";
	}

	public void PersistSoundValues(){
		Controller.SetSFXValue (sfxSlider.value);
		Controller.SetMusicValue (musicSlider.value);
		GameController.SharedController ().soundManager.ApplyVolume ();
	}

	//Instance
	public void HealPlayerHealth(float healVal){
		healthSlider.IncrementCurrentHealth (healVal);
	}

	/// <summary>
	/// Hiding the button forces a release, so water stops filling even if the press never ended.
	/// </summary>
	public void ShowDrinkButton(bool show){
		drinkButton.gameObject.SetActive (show);
		if (!show) {
			DrinkButtonReleased ();
		}
	}

	public void ShowEatButton(bool show){
		eatButton.gameObject.SetActive (show);
	}

	public void ShowPickUpButton(bool show){
		pickUpButton.gameObject.SetActive (show);
	}

	public void ShowDropDownButton(bool show){
		dropButton.gameObject.SetActive (show);
	}

	public void DrinkButtonPressed(){

		isDrinkButtonPressed = true;
		GameController.SharedController ().soundManager.PlayDrinkSound ();
		GameController.SharedController().player.StartDrink();
	}

	/// <summary>
	/// The GameController check matters because Awake calls this through ShowDrinkButton(false).
	/// </summary>
	public void DrinkButtonReleased(){

		isDrinkButtonPressed = false;
		if (GameController.SharedController ()) {
			GameController.SharedController ().soundManager.StopDrinkSound ();
			GameController.SharedController ().player.EndDrink ();
		}
	}

	public void EatButtonPressed(){
		GameController.SharedController ().soundManager.PlayEatSound ();
		GameController.SharedController().player.Eat(true);
		ShowEatButton (false);
		ShowPickUpButton (false);
	}

	public void PickUpPressed(){
		ShowEatButton (false);
		ShowPickUpButton (false);
		ShowDropDownButton (true);
		GameController.SharedController().player.PickedUpFood ();
	}

	public void DropDownPressed(){
		ShowDropDownButton (false);
		GameController.SharedController().player.DroppedFood ();
	}

	public void ShowGameOverItems(){
		gameOverItems.SetActive (true);
		gameOverMessageText.gameObject.SetActive (true);
	}

	/// <summary>
	/// Spends one charge and redraws, which hides the button at zero, before the player applies the
	/// effect. The other three spell handlers follow the same order.
	/// </summary>
	public void InvincibilityPressed(){
		Controller.UpdateInvincibilites (-1);
		UpdateGameUI ();
		GameController.SharedController ().player.ApplyInvincibility ();
	}

	public void HealingPressed(){
		Controller.UpdateHealings (-1);
		UpdateGameUI ();
		GameController.SharedController ().player.ApplyHealing ();
	}

	public void FireballPressed(){
		Controller.UpdateFireballs (-1);
		UpdateGameUI ();
		GameController.SharedController ().player.ThrowFireball ();
	}

	public void LighteningPressed(){
		Controller.UpdateLightenings (-1);
		UpdateGameUI ();
		GameController.SharedController ().player.ApplyThunderbolt ();
	}

	public void ShowRewardedVideo(){
	
		bool isAvailable = AdManager.ShowRewardedVideo ();

		if (isAvailable) {
			AdManager.RegisterRewardVideoCompletion (RewardedVideoComplete);
			// Off iPhone and Android, the reward is granted immediately without waiting for an ad
			// callback.
			if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
				RewardedVideoComplete ();
			}
		} else {
			ShowVideoNotAvailablePopup ();
		}
	}

	/// <summary>
	/// Drains 0.15 per second, so a full bar lasts about 6.7 s. It returns false once the bar
	/// reaches 0.
	/// </summary>
	public bool DepleteStaminaBar(){
		gameMenuStaminaSlider.value -= Time.deltaTime * 0.15f;
		if (gameMenuStaminaSlider.value <= 0) {
			return false;
		}
		return true;
	}


	/// <summary>
	/// When the queen is unlocked, the queen slider starts at 1, its events are subscribed, and
	/// each entry in sliderTransforms moves 70 units left on every call.
	/// </summary>
	public void SetupQueenSlider(){
		bool queenUnlocked = Controller.IsQueenUnlocked ();
		queenSlider.gameObject.SetActive(queenUnlocked);

		if (queenUnlocked) {
			queenSlider.Init(1f);
			queenSlider.SliderEmpty += QueenSliderEmpty;
			queenSlider.SliderLessThan20 += QueenHealthSliderLessThan20;

			for(int index = 0; index < sliderTransforms.Length; index++){
				sliderTransforms[index].localPosition = new Vector3(sliderTransforms[index].localPosition.x - 70, sliderTransforms[index].localPosition.y, sliderTransforms[index].localPosition.z);
			}
		}
	}
}
