// Host data: MessageController.messagesData, the tutorial's and the game's messages as the editor held them.
// Entry i is shown at message number i: each stage change adds one (KTMessageType's order), so the list
// follows the stages; each boss (but the last) and each clan (but the last) is followed by its invasion.
using System.Collections.Generic;
using Boss = Constants.EnemyBossType;
using Foe = Constants.EnemyType;

public static class GameMessages
{
	public static MessageData[] Data()
	{
		var list = new List<MessageData>
		{
			Step(KTMessageType.kFood, "Find a Mushroom: eat it or pick it up"),
			Step(KTMessageType.kWorkers1, "Find 3 Worker Bees for your Colony"),
			Step(KTMessageType.kWorkers2, "Find 3 more Worker Bees"),
			Step(KTMessageType.kQueenHi, "Your Queen has arrived! Go and meet her"),
			Step(KTMessageType.kQueenFollow, "Your Queen is on her way to the Hive"),
			Step(KTMessageType.kQueenFood1, "Your Queen is hungry: bring her a Mushroom"),
			Step(KTMessageType.kSoliders1, "Find 3 Attack Bees"),
			Step(KTMessageType.kQueenFood2, "Your Queen is hungry again: bring her a Mushroom"),
			Step(KTMessageType.kSoliders2, "Find 3 more Attack Bees"),
			Step(KTMessageType.kEnemyAnt, "An Ant is near your Hive: defeat it"),
			Step(KTMessageType.kEnemySpider, "A Spider is near your Hive: defeat it"),
			BossStep(Boss.kBossSpider, "Defeat the Spider Boss"),
			Invasion(Foe.kEnemySpider, -1, 1, "Spiders are invading! Defeat them"),
			BossStep(Boss.kBossLadyBug, "Defeat the Ladybug Boss"),
			Invasion(Foe.kEnemyLadyBug, -1, 2, "Ladybugs are invading! Defeat them"),
			BossStep(Boss.kBossMantis, "Defeat the Mantis Boss"),
			Invasion(Foe.kEnemyMantis, -1, 3, "Mantises are invading! Defeat them"),
			BossStep(Boss.kBossRhinoBeetle, "Defeat the Rhino Beetle Boss"),
			Invasion(Foe.kEnemyRhinoBeetle, -1, 4, "Rhino Beetles are invading! Defeat them"),
			BossStep(Boss.kBossScorpion, "Defeat the Scorpion Boss"),
			Invasion(Foe.kEnemyScorpion, -1, 5, "Scorpions are invading! Defeat them"),
			BossStep(Boss.kBossAnt, "Defeat the Ant Boss"),
			ClanStep(1, "Defeat the Ladybug Clan's Boss"),
			Invasion(Foe.kEnemyNone, 1, 6, "The Ladybug Clan is invading! Defeat them"),
			ClanStep(2, "Defeat the Mantis Clan's Boss"),
			Invasion(Foe.kEnemyNone, 2, 7, "The Mantis Clan is invading! Defeat them"),
			ClanStep(3, "Defeat the Rhino Beetle Clan's Boss"),
			Invasion(Foe.kEnemyNone, 3, 8, "The Rhino Beetle Clan is invading! Defeat them"),
			ClanStep(4, "Defeat the Scorpion Clan's Boss"),
			Step(KTMessageType.kSuperBosses, "Defeat the Super Bosses"),
			Step(KTMessageType.kGameWon, "You are the Queen's Champion!"),
		};
		for (int i = 0; i < list.Count; i++) list[i].index = i;
		return list.ToArray();
	}

	static MessageData Step(KTMessageType type, string message)
	{
		return new MessageData { type = type, message = message };
	}

	static MessageData BossStep(Boss boss, string message)
	{
		return new MessageData { type = KTMessageType.kBosses, message = message, enemyBossType = boss };
	}

	static MessageData ClanStep(int clan, string message)
	{
		return new MessageData { type = KTMessageType.kClanBosses, message = message, clanBossNumber = clan };
	}

	// Two invaders come, one every 5 s; a clan's invasion sends that clan's bees.
	static MessageData Invasion(Foe enemy, int clan, int number, string message)
	{
		return new MessageData { type = KTMessageType.kInvasion, message = message, enemyType = enemy,
			invadingClanNumber = clan, invasionNumber = number, invasionCount = 2 };
	}
}
