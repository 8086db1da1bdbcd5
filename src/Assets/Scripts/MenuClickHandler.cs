/*
 * Button callbacks for the main menu, each forwarding straight to the assigned Menu with no
 * checks; opening adventure points from the main menu passes true and from the upgrades menu
 * false.
 */
using UnityEngine;

public class MenuClickHandler : MonoBehaviour {
    /// <summary>
    /// Must be assigned in the Inspector; every handler except ShowMoreGames and GoToRate
    /// dereferences it.
    /// </summary>
    public Menu menu;

    private void Start()
    {

    }

    public void StartGame()
    {
        menu.StartGame();
    }

    public void ShowUpgradesMenu()
    {
        menu.ShowUpgradesMenu();
    }

    public void HideUpgradesMenu()
    {
        menu.HideUpgradesMenu();
    }

    public void ShowAdventurePointsFromMainMenu()
    {
        menu.ShowAdventurePointsMenu(true);
    }

    public void HideAdventurePoints()
    {
        menu.HideAdventurePointsMenu();
    }

    public void ShowAdventurePointsFromUpgradesMenu()
    {
        menu.ShowAdventurePointsMenu(false);
    }

    public void UpgradeStrength()
    {
        menu.UpgradeStength();
    }

    public void UpgradeMagic()
    {
        menu.UpgradeMagic();
    }

    public void UpgradeAttack()
    {
        menu.UpgradeAttack();
    }

    public void ShowMyClan()
    {
        menu.ShowMyClan();
    }

    public void HideMyClan()
    {
        menu.HideMyClan();
    }

    public void ShowEnemyClan()
    {
        menu.ShowEnemyClan();
    }
    public void HideEnemyClan()
    {
        menu.HideEnemyClan();
    }

    public void ShowSettings()
    {
        menu.ShowSettings();
    }

    public void HideSettings()
    {
        menu.HideSettings();
    }

    public void ShowBosses()
    {
        menu.ShowBosses();
    }

    public void HideBosses()
    {
        menu.HideBosses();
    }

    public void ShowSuperBosses()
    {
        menu.ShowSuperBosses();
    }

    public void HideSuperBosses()
    {
        menu.HideSuperBosses();
    }

    /// <summary>
    /// Calls AdManager.ShowMoreApps, unlike the gameplay handler of the same name, which shows an
    /// interstitial.
    /// </summary>
    public void ShowMoreGames()
    {
        AdManager.ShowMoreApps();
    }

    /// <summary>
    /// Reuses the gameplay rate link, so outside Android and iPhone an empty string reaches
    /// OpenURL.
    /// </summary>
    public void GoToRate()
    {
        Application.OpenURL(GameplayClickHandler.GetRateURL());
    }
}
