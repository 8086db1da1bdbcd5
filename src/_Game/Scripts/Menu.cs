/*
 * Drives the main menu. It slides panels with iTween, shows currency and upgrade levels read from
 * Controller, spends currency on upgrades, grants currency for rewarded videos and loads the
 * gameplay scene. Every panel change goes through Move, which does nothing while a popup is up or
 * a slide is still running. MovementComplete clears that running flag and loads any scene queued
 * in sceneToLoad. Show methods push the main panel off one edge while the other panel slides to
 * the origin, and Hide methods reverse this.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	public Transform mainMenuTransform;

	//upgrade
	public Transform upgradesMenuTransform;
	public Text adventurePointsText;
	public Text attackUpgradeText;
	public Text strengthUpgradeText;
	public Text magicUpgradeText;
	public Slider strengthSlider;
	public Slider attackSlider;
	public Slider magicSlider;

	public Transform adventurePointsMenuTransform;

	//loading
	public Transform loadingMenuTransform;

	public Popup popup;


	//Clan
	public ClanMenu myClanMenu;
	public ClanMenu enemyClanMenu;


	/// <summary>
	/// Local positions used to park panels off-screen: the X values for sideways slides and the Y
	/// values for vertical ones.
	/// </summary>
	public float XNegValue;
	public float XPosValue;
	public float YNegValue;
	public float YPosValue;

	public QualityButton qualityButton;
	public Transform settingsMenuTransform;
	public Transform bossesMenuTransform;
	public Transform superBossesMenuTransform;

	/// <summary>
	/// Set by StartGame; the scene is loaded when the next slide completes and the field is then
	/// cleared.
	/// </summary>
	string sceneToLoad;

	bool isMoving;
	/// <summary>
	/// Records which panel the adventure points menu pushed aside, so HideAdventurePointsMenu
	/// brings that same panel back.
	/// </summary>
	bool isAdventuresShownFromMain;

	// Use this for initialization
	void Start ()
	{
		Resources.UnloadUnusedAssets();
		Controller.Init();
		Controller.SetQuality(Controller.GetQuality());

		isMoving = false;
		sceneToLoad = null;
		UpdateData();

		// The Controller flag asks for the menu to open directly on the upgrades panel. It is
		// cleared first so that later loads of the menu start on the main panel, and the move is
		// instant so no tween is involved.
		if(Controller.shouldSwitchToUpgrades)
		{
			Controller.shouldSwitchToUpgrades = false;
			Move(mainMenuTransform, upgradesMenuTransform, new Vector2(0, YPosValue), Vector2.zero, true);
		}
	}

	void Update()
	{
		// Unity also reports the Android back button as Escape, so pressing back quits the app.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	void UpdateData()
	{
		adventurePointsText.text = Controller.GetCurrency().ToString();

		attackSlider.value = Controller.GetAttackPoints();
		strengthSlider.value = Controller.GetStrengthPoints();
		magicSlider.value = Controller.GetMagicPoints();

		strengthUpgradeText.text = Controller.GetStrengthUpgradePrice().ToString();
		attackUpgradeText.text = Controller.GetAttackUpgradePrice().ToString();
		magicUpgradeText.text = Controller.GetMagicUpgradePrice().ToString();

		// A level of 10 or more hides that price's parent object; UpdateData only ever hides these
		// objects and never shows them again.
		if(attackSlider.value >= 10)
		{
			attackUpgradeText.transform.parent.gameObject.SetActive(false);
		}

		if(strengthSlider.value >= 10)
		{
			strengthUpgradeText.transform.parent.gameObject.SetActive(false);
		}

		if(magicSlider.value >= 10)
		{
			magicUpgradeText.transform.parent.gameObject.SetActive(false);
		}
	}


	void Move(Transform panel1, Transform panel2, Vector2 panel1TargetPos, Vector2 panel2TargetPos, bool isInstant = false)
	{
		//if a popup is on the screen then don't go any where
		if(IsPopupShowing())
		{
			return;
		}

		if(isMoving)
		{
			return;
		}
		isMoving = true;

		if(isInstant)
		{
			panel1.transform.localPosition = panel1TargetPos;
			panel2.transform.localPosition = panel2TargetPos;
			MovementComplete();
		}
		else
		{
			// Both tweens name MovementComplete as their completion callback, so it runs twice.
			// The first call clears isMoving and loads any queued scene; the second finds nothing
			// left to do.
			iTween.MoveTo(panel1.gameObject,
				iTween.Hash("time", 0.5f,
					"islocal", true,
					"x", panel1TargetPos.x,
					"y", panel1TargetPos.y,
					"easetype", iTween.EaseType.easeInOutQuad,
					"onCompleteTarget", gameObject,
					"onComplete", "MovementComplete"
				)
			);

			iTween.MoveTo(panel2.gameObject,
				iTween.Hash("time", 0.5f,
					"islocal", true,
					"x", panel2TargetPos.x,
					"y", panel2TargetPos.y,
					"easetype", iTween.EaseType.easeInOutQuad,
					"onCompleteTarget", gameObject,
					"onComplete", "MovementComplete"
				)
			);
		}
	}

	void MovementComplete()
	{
		isMoving = false;

		if(sceneToLoad != null)
		{
			// The name is copied and the field cleared before loading, so the second tween's
			// callback cannot start the same load again.
			string sceneName = sceneToLoad;
			sceneToLoad = null;
			
			Resources.UnloadUnusedAssets();
			
			SceneManager.LoadScene(sceneName);
		}
	}

	/// <summary>
	/// Checks the price and spends in one step. With 300 currency and a price of 250, 250 is
	/// deducted, leaving 50, and true is returned; with 200, nothing changes and false is returned.
	/// </summary>
	bool CanUpdate(int price)
	{
		int currency = Controller.GetCurrency();

		if(currency >= price)
		{
			Controller.UpdateCurrency(-price);
			return true;
		}
		else
		{
			return false;
		}
	}

	void PlayUpgradeSound()
	{
		if(GetComponent<AudioSource>())
		{
			GetComponent<AudioSource>().Play();
		}
	}

	void RewardedVideoComplete()
	{
		// Grants the current reward amount, then lets Controller advance it for the next video.
		// Unregistering at the end means the callback pays out once per video.
		Controller.UpdateCurrency(Controller.GetRewardVideoValue());
		Controller.UpdateRewardVideoValue();
		UpdateData();
		AdManager.UnRegisterRewardVideoCompletion();
	}

	bool IsPopupShowing()
	{
		return popup.IsPopupActive();
	}

	void ShowLowCurrencyPopup()
	{
		popup.Init("Not enough Adventure\nPoints to Upgrade.", HidePopup);
	}


	void HidePopup()
	{
		popup.Hide();
	}

	public void ShowRewardedVideo()
	{

		if(IsPopupShowing())
		{
			return;
		}

		bool haveShown = AdManager.ShowRewardedVideo();

		if(haveShown)
		{
			AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);

			// Outside Android and iOS, the reward is granted at once instead of waiting for the
			// video to complete.
			if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer )
			{
				RewardedVideoComplete();
			}
		}
	}

	public void ShowUpgradesMenu()
	{
		Move(mainMenuTransform, upgradesMenuTransform, new Vector2(0, YPosValue), Vector2.zero);
	}
	
	public void HideUpgradesMenu()
	{
		Move(mainMenuTransform, upgradesMenuTransform, Vector2.zero, new Vector2(0, YNegValue));
	}
	
	public void ShowAdventurePointsMenu(bool isMainMenu)
	{
		isAdventuresShownFromMain = isMainMenu;

		Transform transformToUse = upgradesMenuTransform;

		if(isMainMenu)
		{
			transformToUse = mainMenuTransform;
		}

		Move(transformToUse, adventurePointsMenuTransform, new Vector2(0, YPosValue), Vector2.zero);
	}
	
	public void HideAdventurePointsMenu()
	{
		Transform transformToUse = upgradesMenuTransform;

		if(isAdventuresShownFromMain)
		{
			transformToUse = mainMenuTransform;
		}
		
		Move(transformToUse, adventurePointsMenuTransform, Vector2.zero, new Vector2(0, YNegValue));
	}
	
	
	
	/// <summary>
	/// Each Upgrade method spends through CanUpdate before raising the stat and refreshing the
	/// labels; when currency falls short it shows the low-currency popup instead.
	/// </summary>
	public void UpgradeStength()
	{
		if(CanUpdate(Controller.GetStrengthUpgradePrice()))
		{
			Controller.UpdateStrength();
			UpdateData();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}
	
	public void UpgradeAttack()
	{
		if(CanUpdate(Controller.GetAttackUpgradePrice()))
		{
			Controller.UpdateAttack();
			UpdateData();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}
	
	public void UpgradeMagic()
	{
		if(CanUpdate(Controller.GetMagicUpgradePrice()))
		{
			Controller.UpdateMagic();
			UpdateData();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}
	
	public void StartGame()
	{
		// The scene loads only after a slide completes. If Move refuses because a popup is up or a
		// slide is running, the name stays queued and is loaded after the next slide that does
		// finish.
		sceneToLoad = "GamePlayScene";
		Move(mainMenuTransform, loadingMenuTransform, new Vector2(0, YPosValue), Vector2.zero);
	}
	
	public void ShowMyClan()
	{
		myClanMenu.UpdateMembersState();
		Move(mainMenuTransform, myClanMenu.transform, new Vector2(XNegValue, 0), Vector2.zero);
	}
	
	public void HideMyClan()
	{
		Move(mainMenuTransform, myClanMenu.transform, Vector2.zero, new Vector2(XPosValue, 0));
	}
	
	public void ShowEnemyClan()
	{
		enemyClanMenu.UpdateMembersState();
		Move(mainMenuTransform, enemyClanMenu.transform, new Vector2(XNegValue, 0), Vector2.zero);
	}
	
	public void HideEnemyClan()
	{
		Move(mainMenuTransform, enemyClanMenu.transform, Vector2.zero, new Vector2(XPosValue, 0));
	}


	public void ShowSettings()
	{
		qualityButton.SetQualityLevel();
		// Settings enters from the opposite side to the clan and boss panels, because the main
		// panel moves to XPosValue rather than XNegValue.
		Move(mainMenuTransform, settingsMenuTransform, new Vector2(XPosValue, 0), Vector2.zero);
	}

	public void HideSettings()
	{
		Move(mainMenuTransform, settingsMenuTransform, Vector2.zero, new Vector2(XNegValue, 0));
	}




	public void ShowSuperBosses()
	{
		Move(mainMenuTransform, superBossesMenuTransform, new Vector2(XNegValue, 0), Vector2.zero);

	}

	public void HideSuperBosses()
	{
		Move(mainMenuTransform, superBossesMenuTransform, Vector2.zero, new Vector2(XPosValue, 0));

	}

	public void ShowBosses()
	{
		Move(mainMenuTransform, bossesMenuTransform, new Vector2(XNegValue, 0), Vector2.zero);
	}

	public void HideBosses()
	{
		Move(mainMenuTransform, bossesMenuTransform, Vector2.zero, new Vector2(XPosValue, 0));
	}

}
