using Xunit;

// The harmless mistakes the code checks for: an empty name.
public class MistakesTests : GameTest
{
	[Fact]
	public void AnEmptyNameKeepsTheOldOne()
	{
		Load("GamePlayScene");
		var field = GameController.SharedController().uiController.nameField;
		field.onEndEdit.Invoke("Maya");
		// An empty entry is ignored, and the stored name stays "Maya".
		field.onEndEdit.Invoke("");
		Assert.Equal("Maya", Controller.GetUserName());
	}
}
