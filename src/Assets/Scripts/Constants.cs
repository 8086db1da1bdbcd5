/*
 * Holds definitions shared across the game: a compile-time flag, one writable static switch, many
 * enumerations for game, player, enemy, boss and UI states, and a struct bundling one adventure
 * task's settings behind getters. The enumerations carry no behaviour; each member's number counts
 * up by one from the last explicit value.
 */
using UnityEngine;

public static class Constants 
{
    /// <summary>
    /// A const, so its false value is compiled into every place that reads it, and changing it
    /// takes a rebuild.
    /// </summary>
    public const bool hideSavers = false;
	/// <summary>
	/// Static and writable, so any script can flip it and every reader sees the change; it starts
	/// true.
	/// </summary>
	public static bool canAttack = true;
    public enum BookType
    {
        kBookLightning = 0,
        kBookLight,
        kBookNature,
        kBookEarth,
    };

    public enum EnemyType
    {
        kEnemyNone  = 0,
        /// <summary>
        /// Counting up from 1 gives spider 1 through clan 8, with kEnemyNone as 0.
        /// </summary>
        kEnemySpider = 1,
        kEnemyLadyBug,
        kEnemyBee,
        kEnemyMantis,
        kEnemyRhinoBeetle,
        kEnemyScorpion,
        kEnemyAnt,
        kEnemyClan,
    };

    public enum EnemyTriggerType
    {
        kEnemyTriggerSmall = 0,
        kEnemyTriggerBig = 1,
    };

    public enum ExtraType
    {
        kExtraNone = 0,
        kExtraMate = 1,
        kExtraSpecialLion,
        kExtraBabyPteranodon,
        kExtraBabyFireAnt,
        /// <summary>
        /// Sits last, so its value 5 equals the number of members before it.
        /// </summary>
        kExtraCount,
    };

    public enum PlayerState
    {
        kPlayerIdle = 0,
        kPlayerWalking,
        kPlayerRunning,
        kPlayerJumpingUp,
        kPlayerJumpingDown,
        kPlayerAttacking,
        kPlayerTakingDamage,
        kPlayerDead,
    };

    public enum FamilyMemberState
    {
        kFamilyMemberIdle = 0,
        kFamilyMemberRunning,
        kFamilyMemberDead,
        kFamilyMemberAttacking,
        kFamilyMemberRunningBack,
        kFamilyMemberFree,
        kFamilyMemberChangingDirection,
    };

    public enum EnemyState
    {
        kEnemyFree = 0,
        kEnemyIdle,
        kEnemyRunning,
        kEnemyDead,
        kEnemyChangingDirection,
        kEnemyAttacking,
        kEnemeyChangingForcedDirection,
    };

    public enum GameState
    {
        kGameStateNotStarted = 0,
        kGameStateStarted,
        kGameStatePaused,
        kGameStateEnded,
        kGameStateWaiting,
    };

    public enum LogOwner
    {
        kOwnerNone = 0,
        kOwnerPlayer,
        kOwnerPlayerMate,
    };

    public enum GameType
    {
        kGameTypeNormal = 0,
        kGameTypeAdventures,
        kGameTypeBattles,
    };

    public enum AdventuresPanelType
    {
        kAdventuresPanelStart = 0,
        kAdventuresPanelFailed,
        kAdventuresPanelCompleted,
    };

    public struct AdventuresData
    {
        /// <summary>
        /// Stores the arrays as given rather than copying them, so the struct and the caller share
        /// the same array instances.
        /// </summary>
        public AdventuresData(string heading, string description, int[] killCount, int bonusValue, EnemyType[] targetType, ExtraType extraType, int extraCount)
        {
            this.heading = heading;
            this.description = description;
            this.killCount = killCount;
            this.bonusValue = bonusValue;
            this.targetType = targetType;
            this.extraType = extraType;
            this.extraCount = extraCount;
        }

        public string Heading() { return heading; }
        public string Description() { return description; }
        /// <summary>
        /// Returns the stored array itself; edits to its elements show in every copy of the struct,
        /// since copies share that array.
        /// </summary>
        public int[] KillCount() { return killCount; }
        public int BonusValue() { return bonusValue; }
        public EnemyType[] TargetType() { return targetType; }
        public ExtraType Extra() {return extraType;}
        public int ExtraCount() { return extraCount; }

        /// <summary>
        /// Fields are private with no setters, so only the constructor sets them; a
        /// default-constructed value has null strings and arrays, zero counts and kExtraNone.
        /// </summary>
        private string heading;
        private string description;
        private EnemyType[] targetType;
        private int[] killCount;
        private int bonusValue;
        private ExtraType extraType;
        private int extraCount;
    };

    public enum EnemyBossType
    {
        kBossNone = 0,
        /// <summary>
        /// Spider 1 through ant 7 carry the same numbers as the matching EnemyType members, with 0
        /// meaning none in both.
        /// </summary>
        kBossSpider,
        kBossLadyBug,
        kBossBee,
        kBossMantis,
        kBossRhinoBeetle,
        kBossScorpion,
        kBossAnt,
    };

    public enum EnemyBossState
    {
        kBossNone = 0,
        kBossLocked,
        kBossUnlocked,
        kBossDefeated,
    };

    public enum CameraState
    {
        kCameraStarting = 0,
        kCameraBack,
        kCameraTop,
        kCameraRotating,
    };

    public enum BossCategory
    {
        kBossNormal = 0,
        kBossSuper,
    };

    public enum HelpState
    {
        kHelpNoFamily = 0,
        kHelpNoEnemy,
        kHelpOn,
    };

    public enum Quality
    {
        kQualityHigh = 0,
        kQualityMedium,
        kQualityLow,
    };
}
