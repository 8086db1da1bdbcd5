using Xunit;

// The harmless mistakes the code checks for: too few AP, an empty name.
public class MistakesTests : GameTest
{
	[Fact]
	public void AMenuUpgradeTakesExactlyItsPriceAndWithTooFewAPOnlyShowsThePopup()
	{
		NewLaunch();
		Load("MenuScene");
		var menu = Find<Menu>();
		Controller.UpdateCurrency(100);
		menu.UpgradeStength();
		Assert.Equal(0, Controller.GetCurrency());
		Assert.Equal(270, Controller.GetStrength());
		Assert.False(menu.popup.IsPopupActive());

		menu.UpgradeStength();
		Assert.True(menu.popup.IsPopupActive());
		Assert.Equal("Not enough Adventure\nPoints to Upgrade.", menu.popup.messageLabel.text);
		Assert.Equal(270, Controller.GetStrength());
		Assert.Equal(200, Controller.GetStrengthUpgradePrice());
		Assert.Equal(0, Controller.GetCurrency());
	}

	[Fact]
	public void AShopItemWithTooFewAPOnlyShowsThePopup()
	{
		Load("GamePlayScene");
		Controller.UpdateCurrency(5999);
		Find<GameplayClickHandler>().FireballMenuPressed();
		var popup = GameController.SharedController().uiController.popup;
		Assert.True(popup.IsPopupActive());
		Assert.Equal("Not enough Adventure\nPoints to purchase this item.", popup.messageLabel.text);
		Assert.Equal(5999, Controller.GetCurrency());
		Assert.Equal(0, Controller.GetFireballs());
	}

	[Fact]
	public void AnEmptyNameKeepsTheOldOne()
	{
		Load("GamePlayScene");
		var field = GameController.SharedController().uiController.nameField;
		field.onEndEdit.Invoke("Maya");
		field.onEndEdit.Invoke("");
		Assert.Equal("Maya", Controller.GetUserName());
	}
}
