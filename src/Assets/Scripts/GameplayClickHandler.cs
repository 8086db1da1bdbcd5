/*
 * Routes gameplay UI button events to the shared GameController, its player and its uiController,
 * keeping no state of its own apart from the two follow sprites. Attack, pause and the four
 * ability buttons act only while CanInteract and HasGameStarted are both true, and resume needs
 * CanInteract false instead, so taps in the wrong phase are dropped. Store, share and purchase
 * actions branch on the runtime platform: purchases and restores run only on iPhone, and platforms
 * other than Android and iPhone get an empty link or no action.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayClickHandler : MonoBehaviour {
    private void Start()
    {

    }

    /// <summary>
    /// Picks the store review link for the running platform; on any platform other than Android or
    /// iPhone the empty string set first is returned. On iPhone, GetiOSVersion() of 7 or more
    /// selects the short app link and anything lower, such as 6, selects the review page link.
    /// Public and static so MenuClickHandler can reuse it.
    /// </summary>
    public static string GetRateURL()
    {
        string url = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            url = "market://details?id=YOUR_ANDROID_PACKAGE_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Controller.GetiOSVersion() >= 7)
            {
                url = "itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
            }
            else
            {
                url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APPLE_APP_ID";
            }
        }

        return url;
    }

    /// <summary>
    /// Uses https store page links, unlike the store-app schemes in GetRateURL; on other platforms
    /// it returns an empty string, which leaves the shared text without a link.
    /// </summary>
    private string GetShareURL()
    {
        string url = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            url = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = "https://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
        }

        return url;
    }

    /// <summary>
    /// Both flags must be true, so a tap while CanInteract is false or before HasGameStarted does
    /// nothing.
    /// </summary>
    public void AttackClicked()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Attack();
        }
    }

    public void PauseClicked()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().PauseGame(true);
        }
    }

    public void HomeClicked()
    {
        GameController.SharedController().HomePressed();
    }

    /// <summary>
    /// The restart count is updated after RestartPressed returns, on every restart tap, with no
    /// check of the game state.
    /// </summary>
    public void RestartClicked()
    {
        GameController.SharedController().RestartPressed();
        Controller.UpdateRestartCount();
    }

    /// <summary>
    /// The CanInteract check is the reverse of PauseClicked: resume only runs while interaction is
    /// off and the game has started.
    /// </summary>
    public void ResumeClicked()
    {
        if (!GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().PauseGame(false);
        }
    }

    public void AdventuresPlayClicked()
    {
        GameController.SharedController().AdventuresPlayClicked();
    }

    public void UpgradesClicked()
    {
        GameController.SharedController().UpgradesPressed();
    }

    /// <summary>
    /// Expects the main camera to carry a KTCamera component; if it does not, GetComponent returns
    /// null and the SwitchCamera call throws.
    /// </summary>
    public void CameraClicked()
    {
        Camera.main.GetComponent<KTCamera>().SwitchCamera();
    }

    public void CallClicked()
    {
        GameController.SharedController().AskForHelp();
    }

    public void ShowMoreGames()
    {
        AdManager.ShowInterstial(true);
    }

    public void GoToRate()
    {              
        Application.OpenURL(GetRateURL());
    }

    /// <summary>
    /// Sends the remove-ads purchase only on iPhone and only when KTInApp.SharedController() tests
    /// true; on Android and elsewhere the tap does nothing.
    /// </summary>
    public void RemoveAdsPressed()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (KTInApp.SharedController())
            {

                KTInApp.SharedController().Purchase(Controller.removeAdsInApp, null);
            }


        }

    }

    public void ShowRewardedVideo()
    {
        GameController.SharedController().uiController.ShowRewardedVideo();
    }

    public void UpgradeStrength()
    {
        GameController.SharedController().uiController.UpgradeStength();
    }

    public void UpgradeAttack()
    {
        GameController.SharedController().uiController.UpgradeAttack();
    }

    public void UpgradeMagic()
    {
        GameController.SharedController().uiController.UpgradeMagic();
    }

    public void InvincibilityMenuPressed()
    {
        GameController.SharedController().uiController.PurchaseInvicibility();
    }

    public void HealingMenuPressed()
    {
        GameController.SharedController().uiController.PurchaseHealing();
    }

    public void FireballMenuPressed()
    {
        GameController.SharedController().uiController.PurchaseFireball();
    }

    public void LighteningMenuPressed()
    {
        GameController.SharedController().uiController.PurchaseLightening();
    }

    public void MusicValueChanged()
    {
        GameController.SharedController().uiController.MusicValueChanged();
    }

    public void SFXValueChanged()
    {
        GameController.SharedController().uiController.SFXValueChanged();
    }

    public void MenuPressed()
    {
        GameController.SharedController().MenuPressed();
    }

    public void PersistSoundValues()
    {
        GameController.SharedController().uiController.PersistSoundValues();
    }

    /// <summary>
    /// The four ability buttons share the attack check, while the menu purchase handlers above pass
    /// straight through to uiController whatever the game state.
    /// </summary>
    public void InvincibilityPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().uiController.InvincibilityPressed();
        }
    }

    public void HealingPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().uiController.HealingPressed();
        }
    }

    public void FireballPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().uiController.FireballPressed();
        }
    }

    public void LighteningPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().uiController.LighteningPressed();
        }
    }

    public void MenuClosePressed()
    {
        GameController.SharedController().uiController.UpdateGameUI();
    }

    /// <summary>
    /// Press and release pair for the player's double run; unlike Attack, neither checks
    /// CanInteract or HasGameStarted.
    /// </summary>
    public void DoubleRunPressed()
    {
        GameController.SharedController().player.StartDoubleRun();
    }

    public void DoubleRunReleased()
    {
        GameController.SharedController().player.EndDoubleRun();
    }

    public void DrinkButtonPressed()
    {
        GameController.SharedController().uiController.DrinkButtonPressed();
    }

    public void DrinkButtonReleased()
    {
        GameController.SharedController().uiController.DrinkButtonReleased();
    }

	public void LikeUsPressed()
	{
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}
    /// <summary>
    /// Builds one string of the fixed message followed directly by the store link, separated by the
    /// message's trailing space; Android sends it through ShareBunch, iPhone through
    /// ShareController, and other platforms build it but share nothing.
    /// </summary>
    public void SharePressed()
    {
        //share with Share bunch
        var sharingText = "Come check out Honey Bee. Complete the tasks, " + "Defeat Bosses and Super Bosses. Spiders, Ants, Scorpions. " + "Huge Open World. Free Free Free!! ";

        string url = GetShareURL();

        if (Application.platform == RuntimePlatform.Android)
        {
            ShareBunch.GetInstance().ShareText(sharingText + url);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ShareController.SharedController().ShowView(sharingText + url);
        }

    }

    /// <summary>
    /// Both point-pack purchases follow RemoveAdsPressed: iPhone only, behind the KTInApp check,
    /// with the product taken from a Controller field.
    /// </summary>
    public void PurchaseInApp1()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (KTInApp.SharedController())
            {

                KTInApp.SharedController().Purchase(Controller.adventurePoints30000InApp, null);
            }

        }
    }

    public void PurchaseInApp2()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (KTInApp.SharedController())
            {
                KTInApp.SharedController().Purchase(Controller.adventurePoints99000InApp, null);
            }
        }
    }

    /// <summary>
    /// Restore uses the same iPhone-only, KTInApp-checked path as the purchases.
    /// </summary>
    public void RestorePurchasesPressed()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (KTInApp.SharedController())
            {

                KTInApp.SharedController().RestorePurchases();
            }
        }
    }

    public void EditPressed()
    {
        GameController.SharedController().ShowEditScreen();
    }

    public void EditBackPressed()
    {
        GameController.SharedController().HideEditScreen();
    }

    public void EatPressed()
    {
        GameController.SharedController().uiController.EatButtonPressed();
    }

    public void FlyPressed()
    {
        GameController.SharedController().StartFly();
    }

    public void FlyReleased()
    {
        GameController.SharedController().EndFly();
    }

    /// <summary>
    /// Resets boss progress, then hides the button passed in, refreshes the bosses UI, flags the
    /// bosses message and updates its count, and finally unlocks and activates the spider as the
    /// first boss before showing the instructions. The count update takes the enum's numeric value,
    /// hence the int cast.
    /// </summary>
    public void ResetBosses(GameObject button)
    {
        Controller.ResetAllBosses();
        
        button.SetActive(false);

        GameController.SharedController().uiController.UpdateBossesUI();
        Controller.SetMessageType(KTMessageType.kBosses, true);
        Controller.UpdateMessageCountNumber((int) KTMessageType.kBosses);
        Controller.SetUnlockBoss(Constants.EnemyBossType.kBossSpider);
        GameController.SharedController().workersController.ActivateBoss(Constants.EnemyBossType.kBossSpider);
        GameController.SharedController().ShowInstructions();
    }

    public void PickUpPressed()
    {
        GameController.SharedController().uiController.PickUpPressed();
    }

    public void DropDownPressed()
    {
        GameController.SharedController().uiController.DropDownPressed();
    }

    /// <summary>
    /// Same effect as CallClicked; both call AskForHelp.
    /// </summary>
    public void GroupAttackPressed()
    {
        GameController.SharedController().AskForHelp();
    }

    /// <summary>
    /// Toggles by comparing against followSprite: if the image shows followSprite it switches to
    /// unFollowSprite and calls FollowPlayer(false); any other sprite, including none, switches to
    /// followSprite and calls FollowPlayer(true).
    /// </summary>
    public void FollowUnfollowPressed(Image buttonImage)
    {
		bool follow = true;

        if (buttonImage.sprite == followSprite)
        {
            buttonImage.sprite = unFollowSprite;
            follow = false;
        }
        else
        {
            buttonImage.sprite = followSprite;
        }

        GameController.SharedController().player.FollowPlayer(follow);
    }

    /// <summary>
    /// Set in the Inspector; if followSprite is left unset, an image with no sprite also matches
    /// it.
    /// </summary>
    public Sprite followSprite;
    public Sprite unFollowSprite;
}
