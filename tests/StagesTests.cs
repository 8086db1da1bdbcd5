/*
 * Checks MessageController's answers in the GamePlayScene: which boss, clan and invasion come next
 * at a stage, which invasion is current, and what killing the last super boss does. Each test puts
 * Controller's progress in place through its setters and then queries the scene's message
 * controller, fetched through Messages.
 */
using System.Linq;
using Xunit;
using Boss = Constants.EnemyBossType;
using Foe = Constants.EnemyType;

// MessageController's lookups in the GamePlayScene's messages, and the ends of the game's stages.
public class StagesTests : GameTest
{
	/// <summary>
	/// Loads GamePlayScene first, since the controller is taken from that scene's GameController.
	/// </summary>
	static MessageController Messages()
	{
		Load("GamePlayScene");
		return GameController.SharedController().messageController;
	}

	[Fact]
	public void ABossStageNamesItsBossAndTheInvasionAfterItButTheLastBossLeadsToTheClans()
	{
		var messages = Messages();
		Stage(KTMessageType.kBosses, 13);
		Controller.SetUnlockBoss(Boss.kBossLadyBug);
		// With the ladybug boss unlocked at stage 13, the message names it and the next invasion
		// is the ladybug's, number 2. No clan invasion is given at a boss stage.
		Assert.Equal("Defeat the Ladybug Boss", messages.GetMessageToShow());
		Assert.Equal(Boss.kBossLadyBug, messages.GetNextBossType());
		var invasion = messages.GetNextInvasionData();
		Assert.Equal(Foe.kEnemyLadyBug, invasion.enemyType);
		Assert.Equal(2, invasion.invasionNumber);
		Assert.Null(messages.GetNextInvasionDataForClan());

		Stage(KTMessageType.kBosses, 21);
		Controller.SetUnlockBoss(Boss.kBossAnt);
		// With the ant boss, the last in the list, no further invasion is given.
		Assert.Null(messages.GetNextInvasionData());
	}

	[Fact]
	public void AClanStageNamesItsClanAndTheInvasionAfterItButTheLastClanLeadsToTheSuperBosses()
	{
		var messages = Messages();
		Stage(KTMessageType.kClanBosses, 24);
		Controller.SetUnlockClanBoss(2);
		Assert.Equal(2, messages.GetNextClanNumber());
		// Clan 2 unlocked at stage 24 leads to invasion 7, made by clan 2.
		Assert.Equal(7, messages.GetNextInvasionDataForClan().invasionNumber);
		Assert.Equal(2, messages.GetNextInvasionDataForClan().invadingClanNumber);

		Stage(KTMessageType.kClanBosses, 28);
		Controller.SetUnlockClanBoss(4);
		// Clan 4 is the last, so no clan invasion follows.
		Assert.Null(messages.GetNextInvasionDataForClan());
	}

	// An invasion is found by its invader and number; a clan's (saved by EnemyClanBoss as its number cast to a type) by its clan.
	[Theory]
	[InlineData(Foe.kEnemyMantis, 0, 3, -1)]
	[InlineData(Foe.kEnemyLadyBug, 2, 7, 2)] // clan 2 as a type is the ladybug, whose boss invasion is number 2
	public void TheCurrentInvasionIsFoundByInvaderOrClan(Foe saved, int clan, int number, int foundClan)
	{
		var messages = Messages();
		Controller.SetUnlockClanBoss(clan);
		Controller.SetInvasion(saved, number);
		Controller.SetMessageType(KTMessageType.kInvasion, false);
		var invasion = messages.GetInvasionData();
		Assert.Equal(number, invasion.invasionNumber);
		// A mantis invasion with clan 0 has no invading clan, read as -1; in both rows the entry
		// found has an invasionCount of 2.
		Assert.Equal(foundClan, invasion.invadingClanNumber);
		Assert.Equal(2, invasion.invasionCount);
	}

	[Fact]
	public void TheLastSuperBossEndsTheGameOnceAndNothingStepsPastIt()
	{
		// Kills every boss and super boss except the ant's super boss, and all four clans, so one
		// kill is left to win.
		foreach (var b in new[] { Boss.kBossSpider, Boss.kBossLadyBug, Boss.kBossMantis, Boss.kBossRhinoBeetle, Boss.kBossScorpion })
		{
			Controller.KillBoss(b);
			Controller.KillSuperBoss(b);
		}
		Controller.KillBoss(Boss.kBossAnt);
		for (int clan = 1; clan <= 4; clan++) Controller.KillEnemyClan(clan);
		Stage(KTMessageType.kSuperBosses, 29);
		var messages = Messages();
		// Picks the scene's ant super boss, whose death ends the game.
		var last = UnityEngine.Object.FindObjectsOfType<EnemyBoss>().First(b => b.bossCategory == Constants.BossCategory.kBossSuper && b.bossType == Boss.kBossAnt);

		// Its death sets the message type to kGameWon and the message number to the last message's
		// index.
		last.Killed();
		Assert.Equal(KTMessageType.kGameWon, Controller.GetMessageType());
		Assert.Equal(messages.messagesData.Length - 1, Controller.GetMessageNumber());
		// A second death changes neither.
		last.Killed();
		Assert.Equal(KTMessageType.kGameWon, Controller.GetMessageType());
		Assert.Equal(messages.messagesData.Length - 1, Controller.GetMessageNumber());
	}
}
