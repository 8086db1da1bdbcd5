/*
 * Checks the progress rules kept by Controller, the string form KTPlayerPrefs stores ints in, and
 * when KTSlider raises its warning events. Each test drives Controller's static calls and reads
 * the result back through its getters. The Kill* calls return true only for the kill that
 * completes a set, and repeated kills are not counted. The slider tests build a bar with Bar,
 * which subscribes to its three events and appends to one shared log. The order and count of
 * warnings can then be compared as a single string.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Boss = Constants.EnemyBossType;

// The rules the jobs rest on: Controller's progress, KTPlayerPrefs' stored form, KTSlider's warnings.
public class RulesTests : GameTest
{
	// Every boss AreAll*Defeated waits for: all but kBossNone and kBossBee.
	static readonly Boss[] bosses = { Boss.kBossSpider, Boss.kBossLadyBug, Boss.kBossMantis, Boss.kBossRhinoBeetle, Boss.kBossScorpion, Boss.kBossAnt };

	/// <summary>
	/// Kills each boss in bosses and clans 1 to 4, the state the game-won and reset tests start
	/// from.
	/// </summary>
	static void DefeatBossesAndClans()
	{
		foreach (var b in bosses) Controller.KillBoss(b);
		for (int clan = 1; clan <= 4; clan++) Controller.KillEnemyClan(clan);
	}

	[Fact]
	public void LevelFollowsTotalAPSoSpendingNeverLowersIt()
	{
		Assert.Equal(1, Controller.GetLevel());
		Controller.UpdateCurrency(2999);
		// 2999 AP earned from level 1 reaches level 3.
		Assert.Equal(3, Controller.GetLevel());
		Controller.UpdateCurrency(-2500);
		Assert.Equal(499, Controller.GetCurrency());
		// Spending 2500 leaves 499 on hand, yet the level still follows the 2999 earned.
		Assert.Equal(3, Controller.GetLevel());
		Controller.UpdateCurrency(1);
		// One more AP brings the total earned to 3000, enough for level 4, though only 500 are on
		// hand.
		Assert.Equal(4, Controller.GetLevel());
	}

	[Fact]
	public void EachUpgradeDoublesItsPriceAndItsPointsStopAtTen()
	{
		NewLaunch();
		Controller.Init();
		Assert.Equal(1, Controller.GetStrengthPoints());
		Controller.UpdateStrength();
		// One upgrade takes strength to 270 and points from 1 to 2, and the next upgrade is priced
		// at 200.
		Assert.Equal(270, Controller.GetStrength());
		Assert.Equal(2, Controller.GetStrengthPoints());
		Assert.Equal(200, Controller.GetStrengthUpgradePrice());
		for (int i = 0; i < 9; i++) Controller.UpdateStrength(); // 450: 11 points' worth
		Assert.Equal(10, Controller.GetStrengthPoints());
		// 200 after one upgrade is 100 << 1, so after ten upgrades the price is 100 << 10 =
		// 102400. The price keeps doubling after the points stop at 10.
		Assert.Equal(100 << 10, Controller.GetStrengthUpgradePrice());
	}

	[Fact]
	public void BossesCountOnceAndTheBeeBossIsNotNeeded()
	{
		// The first five kills each return false, since none of them completes the set.
		for (int i = 0; i < bosses.Length - 1; i++) Assert.False(Controller.KillBoss(bosses[i]));
		// Killing the spider again neither returns true nor counts toward the six.
		Assert.False(Controller.KillBoss(Boss.kBossSpider));
		Assert.False(Controller.AreAllBossesDefeated());
		Assert.True(Controller.KillBoss(Boss.kBossAnt));
		Assert.True(Controller.AreAllBossesDefeated());
		// All six count as defeated without the bee boss.
		Assert.False(Controller.IsBossKilled(Boss.kBossBee));
		// Once the set is complete, a repeated kill returns false again.
		Assert.False(Controller.KillBoss(Boss.kBossAnt));
	}

	[Fact]
	public void ARepeatedClanKillDoesNotCountTowardTheFour()
	{
		// Clan 1 three times counts once, so only three of the four distinct clans are down.
		foreach (int clan in new[] { 1, 1, 1, 2, 3 }) Assert.False(Controller.KillEnemyClan(clan));
		Assert.False(Controller.AreAllEnemyClansDefeated());
		Assert.True(Controller.KillEnemyClan(4));
	}

	[Fact]
	public void TheGameIsWonWhenTheLastSuperBossFallsAndReportedOnlyOnce()
	{
		DefeatBossesAndClans();
		for (int i = 0; i < bosses.Length - 1; i++) Assert.False(Controller.KillSuperBoss(bosses[i]));
		Assert.False(Controller.IsGameWon());
		// The sixth super boss returns true, and killing it again returns false.
		Assert.True(Controller.KillSuperBoss(Boss.kBossAnt));
		Assert.False(Controller.KillSuperBoss(Boss.kBossAnt));
		// IsGameWon reads true once and false on the next call, so the win is reported a single
		// time.
		Assert.True(Controller.IsGameWon());
		Assert.False(Controller.IsGameWon());
	}

	[Fact]
	public void ResetAllBossesBringsEveryBossClanAndSuperBossBack()
	{
		DefeatBossesAndClans();
		foreach (var b in bosses) Controller.KillSuperBoss(b);
		Assert.True(Controller.IsGameWon());
		Controller.ResetAllBosses();
		Assert.False(Controller.IsBossKilled(Boss.kBossSpider));
		Assert.False(Controller.AreAllBossesDefeated());
		Assert.False(Controller.IsEnemyClanKilled(1));
		Assert.False(Controller.IsSuperBossKilled(Boss.kBossSpider));
		DefeatBossesAndClans();
		foreach (var b in bosses) Controller.KillSuperBoss(b);
		Assert.False(Controller.IsGameWon()); // won once a save: the win is not announced again
	}

	// start is set with SetMessageType, which makes the message number 1.
	[Theory]
	[InlineData(KTMessageType.kNone, KTMessageType.kFood, KTMessageType.kWorkers1, 1)] // the first stage: the number follows the type
	[InlineData(KTMessageType.kSoliders2, KTMessageType.kNone, KTMessageType.kEnemyAnt, 2)] // no type: one stage and one message on
	[InlineData(KTMessageType.kQueenHi, KTMessageType.kWorkers2, KTMessageType.kQueenHi, 1)] // a stage already passed: nothing moves
	public void IncrementMessageTypeSteps(KTMessageType start, KTMessageType given, KTMessageType type, int number)
	{
		// With kNone the test skips SetMessageType and steps from Controller's current message
		// type.
		if (start != KTMessageType.kNone) Controller.SetMessageType(start, false);
		Controller.IncrementMessageType(given);
		Assert.Equal(type, Controller.GetMessageType());
		Assert.Equal(number, Controller.GetMessageNumber());
	}

	[Fact]
	public void IntsAreStoredAsHashDollarValueUnderAHashedKey()
	{
		KTPlayerPrefs.SetInt("Gold", -7);
		// The value is saved under the key prefixed with the key's hash code, as the int's hash, a
		// '$' and the int. Int32.GetHashCode returns the int itself, so -7 appears on both sides.
		Assert.Equal("-7$-7", PlayerPrefs.GetString("Gold".GetHashCode() + "Gold"));
		// Nothing is written under the plain key.
		Assert.Equal("", PlayerPrefs.GetString("Gold"));
		Assert.Equal(-7, KTPlayerPrefs.GetInt("Gold"));
	}

	[Theory]
	[InlineData("42")] // no '$'
	[InlineData("42$x")] // no number after it
	public void AMalformedStoredIntReadsZero(string stored)
	{
		// Writes to PlayerPrefs under the hashed key without going through KTPlayerPrefs.SetInt,
		// so GetInt reads a value SetInt would not produce.
		PlayerPrefs.SetString("Gold".GetHashCode() + "Gold", stored);
		Assert.Equal(0, KTPlayerPrefs.GetInt("Gold"));
	}

	static KTSlider Bar(float max, out string[] fired)
	{
		var go = new GameObject("Bar");
		// The tests read the bar's value back through this Slider.
		go.AddComponent<Slider>();
		var bar = go.AddComponent<KTSlider>();
		bar.Init(max);
		// An out parameter cannot be captured by a lambda, so the handlers append to a one-element
		// array that the caller receives through fired.
		var log = new string[1] { "" };
		bar.SliderLessThan30 += () => log[0] += "30 ";
		bar.SliderLessThan20 += () => log[0] += "20 ";
		bar.SliderEmpty += () => log[0] += "empty ";
		fired = log;
		return bar;
	}

	[Fact]
	public void WarningsFireOnceEachAtThirtyAndTwentyPercentOfTheBarThenEmptyOnce()
	{
		var bar = Bar(250, out var fired); // 75 and 50 are 30% and 20% of the health bar's range
		// 250 - 170 = 80 is still above 75, so no warning fires yet.
		bar.DecrementSliderValue(170);
		Assert.Equal("", fired[0]);
		bar.DecrementSliderValue(10);
		bar.DecrementSliderValue(10);
		// Two more 10s leave 60, and the 30% warning has fired once, not again for the second
		// step.
		Assert.Equal("30 ", fired[0]);
		bar.DecrementSliderValue(15);
		bar.DecrementSliderValue(5);
		// Another 20 leaves 40, below 50, so the 20% warning fires once.
		Assert.Equal("30 20 ", fired[0]);
		bar.DecrementSliderValue(100);
		bar.DecrementSliderValue(1);
		// The 100 takes the bar to 0, not -40, and fires empty once; the extra 1 fires nothing
		// more.
		Assert.Equal("30 20 empty ", fired[0]);
		Assert.Equal(0, bar.GetComponent<Slider>().value);
	}

	[Fact]
	public void RisingAboveTwentyPercentOrARefillReArmsTheWarnings()
	{
		var bar = Bar(100, out var fired);
		bar.DecrementSliderValue(85); // 15: one warning a step, the 30% one first
		bar.DecrementSliderValue(1);
		Assert.Equal("30 20 ", fired[0]);
		bar.IncrementSliderValue(10);
		bar.DecrementSliderValue(5);
		// Going back up to 24 rises above 20 but not 30, so dropping to 19 fires only the 20%
		// warning again.
		Assert.Equal("30 20 20 ", fired[0]);
		bar.Refill();
		Assert.Equal(100, bar.GetComponent<Slider>().value);
		bar.DecrementSliderValue(75);
		bar.DecrementSliderValue(10);
		// The refill to 100 re-arms both warnings: 25 fires the 30% warning and 15 the 20% one.
		Assert.Equal("30 20 20 30 20 ", fired[0]);
	}
}
