// The stages of the tutorial and of the game, laid in the order the game takes them (IncrementMessageType moves to the next value);
// the first stage, eating, is the first run's 0: kFood is kNone.
public enum KTMessageType
{
	kNone = 0,
	kFood = kNone,
	kWorkers1,
	kWorkers2,
	kQueenHi,
	kQueenFollow,
	kQueenFood1,
	kSoliders1,
	kQueenFood2,
	kSoliders2,
	kEnemyAnt,
	kEnemySpider,
	kBosses,
	kInvasion,
	kClanBosses,
	kSuperBosses,
	kGameWon,
}
