/*
 * Keeps the game's saved progress and settings behind static methods that read and write
 * KTPlayerPrefs, plus a few values held only in memory, such as the game and battle type. Most
 * flags are integers: the code reads 0 as not done and any nonzero marker as done. Many keys are
 * built from a base key joined with numbers and hash codes, so the setter and getter must build
 * the same string. Init must run once before the rest, because it records the screen size that
 * SetQuality scales from and seeds stats, prices and volumes on the first run. Boss and super-boss
 * kills run CheckForWonGame, and several unlock and kill methods return whether their whole group
 * is now complete.
 */
using UnityEngine;
using System;

public static class Controller
{
	#region Keys
	/// <summary>
	/// Saved values are read and written under these exact strings, and many also serve as prefixes
	/// for composed keys, so changing a literal leaves data saved under the old key unreachable.
	/// </summary>
	private const string strengthKey = "Sqwedas";
	private const string speedKey = "Spdddasdsadas";
	private const string magicKey = "St;sadlwpadoasp";
	private const string attackKey = "AKldkasldkasldkwlke";
	private const string firstRunKey = "Frjasdksajdaskjkj";
	private const string killsKey = "Kkalsdklasdkasl";
	private const string currencyKey = "Mlksdlasksalklk";
	private const string totalCurrencyKey = "Tkasldasjdasj";
	private const string strengthUpgradePriceKey = "Spdasl;dsalksadkl";
	private const string speedUpgradePriceKey = "St;dsalksadkl";
	private const string magicUpgradePriceKey = "Sm;dsalksadkl";
	private const string attackUpgradePriceKey = "AGDLalsk-popo";
	private const string rainKey = "Rkawldsak";
	private const string playerAttackKey = "PAalsdkasldjsa";
	private const string dayTimeKey = "dKTlwadjkasjaskjd";
	private const string levelKey = "Llaskdladaslj";
	private const string combinationKey = "CKsakdlaslx;;;;";
	private const string gamePlayCountKey = "GPKaldlwl;llk";
	private const string restartCountKey = "RSdkasldlPKaldlwl;llk";
	private const string rewardVideoKey = "RVKlasdpqwell;;l;l";
	private const string familyKey = "FLKasdpwpwoeop";
	private const string familyDeathKey = "fDDLKSalsdalsk";
	private const string InstructionKey = "FMKASDladskdlsk";
	private const string workersKey = "KDslk123213021-1203-";
	private const string queenKey = "QKKKKKKasldkas-1203-";
	private const string queenMoveKey = "QKKKKKKasMMMMmldkas-1203-";
	private const string soliderKey = "SKLKDSLkasld00090";
	private const string workersCurrentCategoryKey = "WKCKslada00```-1203-";
	private const string solidersCurrentCategoryKey = "SDKLSDda00```-1203-";
	private const string unlockedWorkersKey = "lakdlaskdlasdklsaWKey";
	private const string unlockedSoldiersKey = "lakdlaskdlasdklsaSolskdaKey";
	private const string enemyClanDeathKey = "ECLdklasdklakalsdklasdkasldkl";
	private const string bossDeathKey = "BKDLKas2oepweqwe@@!#@!#";
	private const string superBossDeathKey = "SBKDLKao2pe12op21pwqoeqqWEQWOpoppo";
	private const string avatarMatIndexKey = "AMIKdlsa-wepqoewpopqo";
	private const string gameWonKey = "GEWLEKW";
	private const string startClipKey = "SCKLskdalsk";
	private const string attackClipKey = "ACLKasldkldksl";
	private const string taskKey = "TKldkaskdlskeowqpop-0-";
	private const string miniTaskKey = "MTKldkaskdlskeowqpop-0-";
	private const string eggTimeKey = "E!3pdf4oplekr";
	private const string eggHatchKey = "EHLSKdas;ld;l";
	private const string eggHatchTimeKey = "k2EHLSKdas;ld;l";
	private const string qualityKey = "qkla-2eowpq";
	private const string invincibilityKey = "IKLdksaldksaldkasldkaslk";
	private const string healingKey = "HKLksllIKLdksaldksaldkasldkaslk";
	private const string lighteningBoltKey = "LKVKLVBBBIKLdksaldksaldkasldkaslk";
	private const string fireballKey = "FBLksldsklIKLdksaldksaldkasldkaslk";
	private const string musicKey = "Music";
	private const string sfxKey = "SFX";
	private const string nameKey = "NKJDkasdoasidqwowioi";
	private const string logKey = "Lkalskd2oewqoeiqwoeiwoqei";
	private const string bookKey = "BKlfkslkdapodpoeqpwewoi";
	private const string wiseMessageKey = "WMKSDaspdoa-0-0-";
	private const string removeAdsKey = "RKklsadksaapoda";
	private const string initialMessageKey = "IMLKdlaskdsaok";
	private const string deathMessageKey = "DLKlsaIMLKdlaskdsaok";
	private const string unlockBossKey = "UBKLkald0e021";
	private const string unlockClanBossKey = "UCBKLkald0e02144";
	private const string invasionEnemyTypeKey = "ETKVKlkcIVKLDlsdsa--";
	private const string invasionNumberKey = "NNNETKVKlkcIVKLDlsdsa--";
	private const string messageCountKey = "mSkadaskdqpdoaspdopa";
	#endregion

	#region InAppConstants
	private const string appleBundleId = "com.sampledev.honey.bee";
	public const string removeAdsInApp = "com.sampledev.honey.bee.removeads";
	public const string adventurePoints30000InApp = "com.sampledev.honey.bee.adventurepoints30000";
	public const string adventurePoints99000InApp = "com.sampledev.honey.bee.adventurepoints99000";

	public const string facebookPageURL = "https://www.facebook.com/samplestudiogames/";
	public const bool isAmazon = false;
	public const string googlePackageName = "com.samplepub.honey.bee";
	public const string amazonPackageName = "com.samplepub.honey.bee.amazon";
	public const string appleId = "APPLE_APP_ID";
	public const string mainCharacter = "Bee";
	public const string shareMsg = "Come check out Honey Bee. Complete the tasks, Defeat Bosses and Super Bosses. Spiders, Ants, Scorpions. Huge Open World. Free Free Free!! ";
	#endregion
	
	#region Game
	public const int battleEnemyCount = 3;
	/// <summary>
	/// Set only by Init in the shown code: false on Android, and on iPhone true only once the
	/// remove-ads flag is stored.
	/// </summary>
	public static bool isProVersion;
	public static int adventureNumber = 0;
	public const int maxAdventures = 12;
	public static bool shouldSwitchToUpgrades = false;
	/// <summary>
	/// Hatch delays in minutes; SetEggHatchTime turns them into seconds and adds them to the lay
	/// time.
	/// </summary>
	public const int egg1HatchTimeInMinutes = 6;
	public const int egg2HatchTimeInMinutes = 45;
	public const int egg3HatchTimeInMinutes = 30;
	public const int egg4HatchTimeInMinutes = 90;
	/// <summary>
	/// Amount of lifetime earnings per level step in GetLevel, so 2500 earned gives level 3.
	/// </summary>
	public const int levelIncrementScore = 1000;
	public const int invincibilityPrice = 2000;
	public const int lighteningBoltPrice = 4000;
	public const int healingPrice = 2000;
	public const int fireballPrice = 6000;
	public const int removeAdsBonusPoints = 2000;
	public const int inApp1Points = 30000;
	public const int inApp2Points = 99000;
	#endregion
	
	#region UserStats
	/// <summary>
	/// Guards Init so its setup runs only once per process, however often it is called.
	/// </summary>
	private static bool isInitialized;
	#endregion
	
	#region StatsValue
	/// <summary>
	/// Per-upgrade increments; GetPoints divides a stat's gain over its starting value by these to
	/// get a level from 1 to 10.
	/// </summary>
	private const int strengthIncreaseValue = 20;
	private const int speedIncreaseValue = 2;
	private const int magicIncreaseValue = 2;
	private const int attackIncreaseValue = 10;
	
	private const int strengthStartingValue = 250;
	private const int speedStartingValue = 10;
	private const int magicStartingValue = 10;
	public const int attackStartingValue = 70;
	/// <summary>
	/// DoubleAmount stores this as the first price when a stored price is still zero, and
	/// UpdateRewardVideoValue uses it as its step.
	/// </summary>
	private const int upgradesStartingPrice = 100;
	#endregion
	
	#region Delegates
	public static bool canPlayStartingAd = true;
	#endregion

	/// <summary>
	/// Held in memory only, never saved, so both reset on each launch.
	/// </summary>
	private static Constants.GameType gameType;
	private static Constants.EnemyType battleType;
	/// <summary>
	/// Screen size captured once in Init; SetQuality scales from these values rather than the
	/// current resolution, so repeated quality changes do not compound.
	/// </summary>
	private static int originalWidth;
	private static int originalHeight;
	
	#region AvatarIndex
	public static void SetAvatarMatIndex(int index)
	{
		KTPlayerPrefs.SetInt(avatarMatIndexKey, index);
	}
	
	public static int GetAvatarMatIndex()
	{
		return KTPlayerPrefs.GetInt(avatarMatIndexKey);
	}
	#endregion
	
	#region MessageStuff
	/// <summary>
	/// Increments the stored count and returns the new value, so the result includes this call.
	/// </summary>
	public static int GetInitialMessageShowCount()
	{
		int num = KTPlayerPrefs.GetInt(initialMessageKey) + 1;
		KTPlayerPrefs.SetInt(initialMessageKey, num);
		return num;
	}
	
	/// <summary>
	/// Every call is counted, including ones that return false: calls 1 to 6 return true and later
	/// calls false, while the stored counter keeps growing.
	/// </summary>
	public static bool CanShowDeathMessage()
	{
		int num = KTPlayerPrefs.GetInt(deathMessageKey) + 1;
		bool isOk = false;
		if(num <= 6)
		{
			isOk = true;
		}
		else
		{
			isOk = false;
		}
		KTPlayerPrefs.SetInt(deathMessageKey, num);
		return isOk;
	}
	#endregion
	
	#region RemoveAds
	/// <summary>
	/// Any nonzero stored value counts as purchased; PurchaseRemoveAds writes a nonzero marker.
	/// </summary>
	public static bool IsRemoveAdsPurchased()
	{
		int num = KTPlayerPrefs.GetInt(removeAdsKey);
		if(num == 0)
		{
			return false;
		}
		return true;
	}
	
	public static void PurchaseRemoveAds()
	{
		KTPlayerPrefs.SetInt(removeAdsKey, 123);
	}
	#endregion
	
	#region WiseMessages
	public static string GetUserName()
	{
		// Turns a null read into an empty string so callers can use the result directly.
		string name = KTPlayerPrefs.GetString(nameKey);
		if(name == null)
		{
			name = string.Empty;
		}
		return name;
	}
		
	public static void SetUserName(string name)
	{
		KTPlayerPrefs.SetString(nameKey, name);
	}
	
	/// <summary>
	/// Returns the stored index and stores the next one, wrapping to 0 after maxCount - 1. With
	/// maxCount 3 the calls return 0, 1, 2, 0 and so on. If the stored index is already past the
	/// end, it is still returned once before the wrap.
	/// </summary>
	public static int GetWiseIndex(int maxCount)
	{
		int val = KTPlayerPrefs.GetInt(wiseMessageKey);
		int newVal = val + 1;
		if(newVal > maxCount - 1)
		{
			newVal = 0;
		}
		KTPlayerPrefs.SetInt(wiseMessageKey, newVal);
		return val;
	}
	#endregion
	
	#region CheckSuperBossCondition
	/// <summary>
	/// True only when every required boss and all four enemy clans are defeated.
	/// </summary>
	public static bool CanShowSuperBosses()
	{
		return (AreAllBossesDefeated() && AreAllEnemyClansDefeated());
	}
	#endregion
	
	#region MatesSuccess
	/// <summary>
	/// Family members 1 to 6 must all be unlocked; UnlockFamilyMember returns this after each
	/// unlock.
	/// </summary>
	public static bool AreAllMatesFound()
	{
		return (IsFamilyMemberUnlocked(1) && IsFamilyMemberUnlocked(2) &&
			IsFamilyMemberUnlocked(3) && IsFamilyMemberUnlocked(4) &&
			IsFamilyMemberUnlocked(5) && IsFamilyMemberUnlocked(6));
	}
	#endregion
	
	#region LogsAndbooks
	/// <summary>
	/// The key joins owner, log number and family number, so each log is its own flag; player logs
	/// use family -1. Once all logs are touched, every later call shows the completion tip and
	/// sound again, but only if a GameController instance exists.
	/// </summary>
	public static void TouchLog(Constants.LogOwner owner, int logNum, int familyNumber)
	{
		KTPlayerPrefs.SetString(logKey + "_" + owner + "_$" + logNum + "_@" + familyNumber, "alsd;sa");
		if(AreAllLogsTouched() && GameController.SharedController())
		{
			GameController.SharedController().ShowTipText("Your Home Base is Complete!", 
				3.0f);
			GameController.SharedController().soundManager.PlayHomeCompleteSound();
		}
	}
	
	private static bool AreAllLogsTouched()
	{
		// Checks player logs 1 to 4 first, then logs 1 to 4 for each mate family 1 to 4, which
		// makes 20 flags in all.
		bool isOk = true;
		for(int i = 0;i < 4;i++)
		{
			if(!IsLogTouched(Constants.LogOwner.kOwnerPlayer, i+1, -1))
			{
				isOk = false;
				break;
			}
		}
		if(isOk)
		{
			for(int i = 0; i < 4;i++)
			{
				for(int k = 0;k < 4;k++)
				{
					if(!IsLogTouched(Constants.LogOwner.kOwnerPlayerMate, i+1, k+1))
					{
						isOk = false;
						break;
					}
				}
			}
		}
		return isOk;
	}
	
	/// <summary>
	/// Any non-empty stored string marks the log; the stored text itself is never compared.
	/// </summary>
	public static bool IsLogTouched(Constants.LogOwner owner, int logNum, int familyNumber)
	{
		string val = KTPlayerPrefs.GetString(logKey + "_" + owner + "_$" + logNum + "_@" + familyNumber);
		if(val != null && !val.Equals(string.Empty))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Marks the book, then returns whether all four book types are now picked, so the caller can
	/// react to the last one.
	/// </summary>
	public static bool BookPicked(Constants.BookType type)
	{
		KTPlayerPrefs.SetString(bookKey + type, "saldslak");
		return AreAllBooksFound();
	}
	
	private static bool AreAllBooksFound()
	{
		return (IsBookPicked(Constants.BookType.kBookEarth) && IsBookPicked(Constants.BookType.kBookLight) &&
			IsBookPicked(Constants.BookType.kBookLightning) && IsBookPicked(Constants.BookType.kBookNature));
	}
	
	public static bool IsBookPicked(Constants.BookType type)
	{
		string val = KTPlayerPrefs.GetString(bookKey + type);
		if(val == null || val.Equals(string.Empty))
		{
			return false;
		}
		return true;
	}
	#endregion
	
	#region Boss
	private static bool IsIgnoreable(Constants.EnemyBossType[] ignoreTypes, Constants.EnemyBossType checkType)
	{
		bool isOk = false;
		for(int i = 0;i < ignoreTypes.Length;i++)
		{
			if(checkType == ignoreTypes[i])
			{
				isOk = true;
				break;
			}
		}
		return isOk;
	}
	/// <summary>
	/// Walks every EnemyBossType value and stops at the first boss not killed, skipping kBossNone
	/// and the ignore list. Any new enum value is therefore required unless it is skipped here.
	/// </summary>
	public static bool AreAllBossesDefeated()
	{
		Array arr = Enum.GetValues(typeof(Constants.EnemyBossType));
		bool isOk = true;
		
		Constants.EnemyBossType[] ignoreArr = new Constants.EnemyBossType[1] {
			Constants.EnemyBossType.kBossBee
		};
		
		foreach(Constants.EnemyBossType type in arr)
		{
			if(!IsBossKilled(type))
			{
				if(type == Constants.EnemyBossType.kBossNone)
				{
					continue;
				}
				if(IsIgnoreable(ignoreArr, type))
				{
					continue;
				}
				isOk = false;
				break;
			}
		}
		return isOk;
	}
	
	/// <summary>
	/// Same walk as AreAllBossesDefeated, with the same two skips, but it reads the super-boss
	/// flags.
	/// </summary>
	public static bool AreAllSuperBossesDefeated()
	{
		Array arr = Enum.GetValues(typeof(Constants.EnemyBossType));
		bool isOk = true;
		
		Constants.EnemyBossType[] ignoreArr = new Constants.EnemyBossType[1] {
			Constants.EnemyBossType.kBossBee
		};
		
		foreach(Constants.EnemyBossType type in arr)
		{
			if(!IsSuperBossKilled(type))
			{
				if(type == Constants.EnemyBossType.kBossNone)
				{
					continue;
				}
				if(IsIgnoreable(ignoreArr, type))
				{
					continue;
				}
				isOk = false;
				break;
			}
		}
		return isOk;
	}
	
	/// <summary>
	/// Clans 1 to 4 are fixed here; ResetAllBosses clears the same range.
	/// </summary>
	public static bool AreAllEnemyClansDefeated()
	{
		return (IsEnemyClanKilled(1) && IsEnemyClanKilled(2) &&
			IsEnemyClanKilled(3) && IsEnemyClanKilled(4));
	}
	#endregion
	
	#region MusicVolumeProperties
	/// <summary>
	/// The volume pair goes straight to Unity PlayerPrefs and saves at once, unlike the other
	/// values, which go through KTPlayerPrefs. Init sets both to 1.0 on the first run.
	/// </summary>
	public static float GetMusicValue()
	{
		return PlayerPrefs.GetFloat(musicKey);
	}
	
	public static void SetMusicValue(float val)
	{
		PlayerPrefs.SetFloat(musicKey, val);
		PlayerPrefs.Save();
	}
	
	public static float GetSFXValue()
	{
		return PlayerPrefs.GetFloat(sfxKey);
	}
	
	public static void SetSFXValue(float val)
	{
		PlayerPrefs.SetFloat(sfxKey, val);
		PlayerPrefs.Save();
	}
	#endregion
	
	#region Save_values
	public static int GetInvincibilites()
	{
		return KTPlayerPrefs.GetInt(invincibilityKey);
	}
	
	/// <summary>
	/// Adds val to the stored count, so a negative val uses up charges; the other three powers
	/// below work the same way.
	/// </summary>
	public static void UpdateInvincibilites(int val)
	{
		KTPlayerPrefs.SetInt(invincibilityKey, val + GetInvincibilites());
	}
	
	public static int GetHealings()
	{
		return KTPlayerPrefs.GetInt(healingKey);
	}
	
	public static void UpdateHealings(int val)
	{
		KTPlayerPrefs.SetInt(healingKey, val + GetHealings());
	}
	
	public static int GetFireballs()
	{
		return KTPlayerPrefs.GetInt(fireballKey);
	}
	
	public static void UpdateFireballs(int val)
	{
		KTPlayerPrefs.SetInt(fireballKey, val + GetFireballs());
	}
	
	public static int GetLightenings()
	{
		return KTPlayerPrefs.GetInt(lighteningBoltKey);
	}
	
	public static void UpdateLightenings(int val)
	{
		KTPlayerPrefs.SetInt(lighteningBoltKey, val + GetLightenings());
	}
	#endregion
	
	#region Quality
	/// <summary>
	/// Maps stored 0, 1 and 2 to high, medium and low. Any other stored value, including the -1
	/// SetQuality writes for an unmatched enum, reads back as high.
	/// </summary>
	public static Constants.Quality GetQuality()
	{
		int val = GetValue(qualityKey);
		var type = Constants.Quality.kQualityHigh;
		switch(val)
		{
		case 0:
			type = Constants.Quality.kQualityHigh;
			break;
			
		case 1:
			type = Constants.Quality.kQualityMedium;
			break;
			
		case 2:
			type = Constants.Quality.kQualityLow;
			break;
		}
		return type;
	}
	
	/// <summary>
	/// Scales the size Init recorded. At medium a 1920 by 1080 screen becomes 1440 by 810, and at
	/// low 960 by 540. Init must run first, or the recorded size is zero. The stored index is what
	/// GetQuality maps back.
	/// </summary>
	public static void SetQuality(Constants.Quality quality)
	{
		int val = -1;
		float multi = 1.0f;
		int antAlias = 0;
		int shadows = 50;
		switch(quality)
		{
		case Constants.Quality.kQualityHigh:
			val = 0;
			multi = 1.0f;
			antAlias = 0;
			shadows = 50;
			break;
			
		case Constants.Quality.kQualityMedium:
			val = 1;
			multi = 0.75f;
			antAlias = 1;
			shadows = 25;
			break;
			
		case Constants.Quality.kQualityLow:
			val = 2;
			multi = 0.5f;
			antAlias = 2;
			shadows = 0;
			break;
		}
		Screen.SetResolution((int) (originalWidth * multi), (int) (originalHeight * multi), true);
		SetValue(qualityKey, val);
	}
	#endregion

	#region Play
	/// <summary>
	/// Returns the stored index and advances it, so successive calls alternate 0, 1, 0, 1.
	/// </summary>
	public static int GetStartClipIndex()
	{
		int val = GetValue(startClipKey);
		int newVal = val;
		newVal++;
		if(newVal > 1)
		{
			newVal = 0;
		}
		SetValue(startClipKey, newVal);
		return val;
	}
	
	/// <summary>
	/// The same rotation over three values: 0, 1, 2, 0.
	/// </summary>
	public static int GetAttackClipIndex()
	{
		int val = GetValue(attackClipKey);
		int newVal = val;
		newVal++;
		if(newVal > 2)
		{
			newVal = 0;
		}
		SetValue(attackClipKey, newVal);
		return val;
	}
	
	#endregion
	
	
	#region EggLayTime
	/// <summary>
	/// Lay time is the current Unix seconds plus timeToDeduct, so a negative value puts it in the
	/// past. The hatch time is derived from that same value, which keeps the two consistent.
	/// </summary>
	public static void SetEggLayTime(int eggNumber, int timeToDeduct = 0)
	{
		string key = eggTimeKey + eggNumber;
		int time = GetCurrentTime() + timeToDeduct;
		SetValue(key, time);
		SetEggHatchTime(eggNumber, time);
	}
	
	public static int GetEggLayTime(int eggNumber)
	{
		string key = eggTimeKey + eggNumber;
		return GetValue(key);
	}
	#endregion
	
	#region EggHatchTime
	/// <summary>
	/// Converts the egg's delay to seconds and adds layTime, so egg 2 laid at t hatches at t +
	/// 2700. An egg number outside 1 to 4 gets no delay and hatches at its lay time.
	/// </summary>
	public static void SetEggHatchTime(int eggNumber, int layTime)
	{
		string key = eggHatchTimeKey + eggNumber;
		int time = 0;
		switch(eggNumber)
		{
		case 1:
			time = egg1HatchTimeInMinutes;
			break;
			
		case 2:
			time = egg2HatchTimeInMinutes;
			break;
			
		case 3:
			time = egg3HatchTimeInMinutes;
			break;
			
		case 4:
			time = egg4HatchTimeInMinutes;
			break;
		}
		time *= 60;
		time += layTime;
		
		SetValue(key, time);
	}
	
	public static int GetEggHatchTime(int eggNumber)
	{
		string key = eggHatchTimeKey + eggNumber;
		return GetValue(key);
	}
	
	/// <summary>
	/// Any nonzero value marks the egg as hatched, and GetEggHatched reads nonzero as true.
	/// </summary>
	public static void SetEggHatched(int eggNumber)
	{
		string key = eggHatchKey + eggNumber;
		SetValue(key, 1345);
	}
	
	public static bool GetEggHatched(int eggNumber)
	{
		string key = eggHatchKey + eggNumber;
		int val = GetValue(key);
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	#endregion
	
	#region GamePlayCount
	public static int GetGamePlayCount()
	{
		return GetValue(gamePlayCountKey);
	}
	
	public static void UpdateGamePlayCount()
	{
		SetValue(gamePlayCountKey, GetGamePlayCount() + 1);
	}
	#endregion
	
	#region RestartCount
	public static int GetRestartCount()
	{
		return GetValue(restartCountKey);
	}
	
	public static void UpdateRestartCount()
	{
		SetValue(restartCountKey, GetRestartCount() + 1);
	}
	#endregion
	
	#region CombinationValue
	/// <summary>
	/// Flips between 0 and 1 on each call.
	/// </summary>
	public static void UpdateCombinationValue()
	{
		int val = GetCombinationValue();
		val ++;
		if(val > 1)
		{
			val = 0;
		}
		SetValue(combinationKey, val);
	}
	
	public static int GetCombinationValue()
	{
		return GetValue(combinationKey);
	}
	#endregion
	
	#region GameType
	public static void SetGameType(Constants.GameType type)
	{
		gameType = type;
	}
	
	public static Constants.GameType GetGameType()
	{
		return gameType;
	}
	
	public static void SetBattleType(Constants.EnemyType type)
	{
		battleType = type;
	}
	
	public static Constants.EnemyType GetBattleType()
	{
		return battleType;
	}
	#endregion
	
	#region DayTimeValue
	public static int GetDayTimeValue()
	{
		return GetValue(dayTimeKey);
	}
	
	/// <summary>
	/// Steps through 0, 1, 2 and 3, then back to 0.
	/// </summary>
	public static void SetDayTimeValue()
	{
		int val = GetDayTimeValue();
		val ++;
		if(val > 3)
		{
			val = 0;
		}
		SetValue(dayTimeKey, val);
	}
	#endregion
	
	#region AttackSprayType
	public static int GetPlayerAttackType()
	{
		return GetValue(playerAttackKey);
	}
	
	/// <summary>
	/// Toggles: 0 becomes 1, and any nonzero value becomes 0.
	/// </summary>
	public static void SetPlayerAttackType()
	{
		int val = 0;
		if(GetValue(playerAttackKey) == 0)
		{
			val = 1;
		}
		SetValue(playerAttackKey, val);
	}
	#endregion
	
	#region RainCount
	public static int GetRainCount()
	{
		return GetValue(rainKey);
	}
	
	public static void SetRainCount()
	{
		SetValue(rainKey, GetValue(rainKey) + 1);
	}
	#endregion
	
	#region RewardVideo
	public static int GetRewardVideoValue()
	{
		return 800;
	}
	
	/// <summary>
	/// Starts at 200 when the current value is zero; otherwise it adds upgradesStartingPrice while
	/// below 900. With the getter's 800, this stores 900 under rewardVideoKey.
	/// </summary>
	public static void UpdateRewardVideoValue()
	{
		int val = GetRewardVideoValue();
		if(val == 0)
		{
			val = 200;
		}
		else
		{
			if(val < 900)
			{
				val += upgradesStartingPrice;
			}
		}
		
		SetValue(rewardVideoKey, val);
	}
	#endregion
	
	#region UpgradePrice
	public static  int GetStrengthUpgradePrice()
	{
		return GetValue(strengthUpgradePriceKey);
	}
	
	public static  int GetSpeedUpgradePrice()
	{
		return GetValue(speedUpgradePriceKey);
	}
	
	public static  int GetAttackUpgradePrice()
	{
		return GetValue(attackUpgradePriceKey);
	}
	
	public static int GetMagicUpgradePrice()
	{
		return GetValue(magicUpgradePriceKey);
	}
	#endregion
	
	#region Upgrades
	/// <summary>
	/// Turns each stored stat into a level from 1 to 10 through GetPoints, using that stat's step
	/// and starting value.
	/// </summary>
	public static int GetStrengthPoints()
	{
		return GetPoints(GetStrength(), strengthIncreaseValue, strengthStartingValue);
	}
	
	public static int GetSpeedPoints()
	{
		return GetPoints(GetSpeed(), speedIncreaseValue, speedStartingValue);
	}
	
	public static int GetMagicPoints()
	{
		return GetPoints(GetMagic(), magicIncreaseValue, magicStartingValue);
	}
	
	public static int GetAttackPoints()
	{
		return GetPoints(GetAttack(), attackIncreaseValue, attackStartingValue);
	}
	
	/// <summary>
	/// Raises the stat by one step, then doubles its stored price, so after the first-run seed the
	/// price goes 100, 200, 400 as upgrades are bought.
	/// </summary>
	public static void UpdateStrength()
	{
		SetStrength(strengthIncreaseValue + GetStrength());
		UpdateStrengthUpgradePrice();
	}
	
	public static void UpdateMagic()
	{
		SetMagic(magicIncreaseValue + GetMagic());
		UpdateMagicUpgradePrice();
	}
	
	public static void UpdateSpeed()
	{
		SetSpeed(speedIncreaseValue + GetSpeed());
		UpdateSpeedUpgradePrice();
	}
	
	public static void UpdateAttack()
	{
		SetAttack(attackIncreaseValue + GetAttack());
		UpdateAttackUpgradePrice();
	}
	#endregion
	
	#region Kills
	/// <summary>
	/// The key is the base key, its hash, the type and the type's hash. An int's hash code is its
	/// value, so type 3 appends "33". GetKills builds the same string.
	/// </summary>
	public static void UpdateKills(int type, int units)
	{
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		SetValue(key, units + GetValue(key));
	}
	#endregion
	
	#region AdventureLevel
	/// <summary>
	/// Shares the unlock key, so the star count overwrites the -1 unlock marker. Storing 0 stars
	/// makes IsAdventureUnlocked report the level as locked again, except level 1.
	/// </summary>
	public static void SetAventureStars(int level, int stars)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		SetValue(key, stars);
	}
	
	/// <summary>
	/// Writes -1 only while the level is locked, so stars already earned are not overwritten.
	/// </summary>
	public static void UnlockAdventure(int level)
	{
		if(!IsAdventureUnlocked(level))
		{
			string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
			SetValue(key, -1);
		}
	}
	
	/// <summary>
	/// Level 1 is always unlocked. Other levels need a nonzero value, either -1 from
	/// UnlockAdventure or a star count.
	/// </summary>
	public static bool IsAdventureUnlocked(int level)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		int val = GetValue(key);
		if(val != 0 || level == 1)
		{
			return true;
		}
		return false;
	}
	#endregion
	
	#region Family
	/// <summary>
	/// Marks the member with -1 only once and always returns whether all six mates are now found.
	/// </summary>
	public static bool UnlockFamilyMember(int num)
	{
		if(!IsFamilyMemberUnlocked(num))
		{
			string key = familyKey + familyKey.GetHashCode() + num + num.GetHashCode();
			SetValue(key, -1);
		}
		return AreAllMatesFound();
	}
	
	public static bool IsFamilyMemberUnlocked(int num)
	{
		string key = familyKey + familyKey.GetHashCode() + num + num.GetHashCode();
		int val = GetValue(key);
		
		if(val != 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The death flag lives under its own key, separate from the unlock flag.
	/// </summary>
	public static void KillFamilyMember(int num)
	{
		if(!IsFamilyMemberKilled(num))
		{
			string key = familyDeathKey + familyDeathKey.GetHashCode() + num + num.GetHashCode();
			SetValue(key, -1);
		}
	}
	
	public static bool IsFamilyMemberKilled(int num)
	{
		string key = familyDeathKey + familyDeathKey.GetHashCode() + num + num.GetHashCode();
		int val = GetValue(key);
		
		if(val != 0)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region EnemyClan
	/// <summary>
	/// Returns whether all four clans are down, even when this clan was already killed.
	/// </summary>
	public static bool KillEnemyClan(int num)
	{
		if(!IsEnemyClanKilled(num))
		{
			string key = enemyClanDeathKey + enemyClanDeathKey.GetHashCode() + num + num.GetHashCode();
			SetValue(key, -1);
		}
		return AreAllEnemyClansDefeated();
	}
	
	public static bool IsEnemyClanKilled(int num)
	{
		string key = enemyClanDeathKey + enemyClanDeathKey.GetHashCode() + num + num.GetHashCode();
		int val = GetValue(key);
		
		if(val != 0)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region EnemyBoss
	/// <summary>
	/// Only a first kill writes the flag, runs CheckForWonGame and returns the all-bosses result. A
	/// repeat kill returns false even if every boss is down. The key is the base key plus the enum
	/// name, with that string's hash appended.
	/// </summary>
	public static bool KillBoss(Constants.EnemyBossType type)
	{
		if(!IsBossKilled(type))
		{
			string key = bossDeathKey + "_" + type.ToString();
			string key2 = key + key.GetHashCode();
			SetValue(key2, -1);
			CheckForWonGame(Constants.BossCategory.kBossNormal);
			return AreAllBossesDefeated();
		}
		return false;
	}
	
	public static bool IsBossKilled(Constants.EnemyBossType type)
	{
		string key = bossDeathKey + "_" + type.ToString();
		string key2 = key + key.GetHashCode();
		int val = GetValue(key2);
		
		if(val != 0)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region SuperBoss
	/// <summary>
	/// Mirrors KillBoss, using separate super-boss flags.
	/// </summary>
	public static bool KillSuperBoss(Constants.EnemyBossType type)
	{
		if(!IsSuperBossKilled(type))
		{
			string key = superBossDeathKey + "_" + type.ToString();
			string key2 = key + key.GetHashCode();
			SetValue(key2, -1);
			CheckForWonGame(Constants.BossCategory.kBossSuper);
			return AreAllSuperBossesDefeated();
		}
		return false;
	}
	
	public static bool IsSuperBossKilled(Constants.EnemyBossType type)
	{
		string key = superBossDeathKey + "_" + type.ToString();
		string key2 = key + key.GetHashCode();
		int val = GetValue(key2);
		
		if(val != 0)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region GameWon
	/// <summary>
	/// Does nothing without a GameController instance. Because IsGameWon is reached only when a
	/// controller exists, a kill made without one does not use up the one-time win.
	/// </summary>
	private static void CheckForWonGame(Constants.BossCategory type)
	{
		if(GameController.SharedController())
		{
			if(type == Constants.BossCategory.kBossNormal)
			{
				if(AreAllBossesDefeated())
				{
					GameController.SharedController().soundManager.PlayAllBossesDefeatSound();
					GameController.SharedController().ShowTipText("All Bosses have been Defeated!", 3.0f);
				}
			}
			else
			{
				if(AreAllSuperBossesDefeated())
				{
					GameController.SharedController().soundManager.PlayAllBossesDefeatSound();
					GameController.SharedController().ShowTipText("All Super Bosses have been Defeated!", 3.0f);
				}
			}
			if(IsGameWon())
			{
				GameController.SharedController().ShowGameWonAlert();
			}
		}
	}
	
	/// <summary>
	/// True only on the first call after bosses, super bosses and clans are all defeated. That call
	/// stores a nonzero marker, and later calls see it and return false. Calling this just to check
	/// progress therefore uses up the win alert.
	/// </summary>
	public static bool IsGameWon()
	{
		bool isOk = (AreAllBossesDefeated() && AreAllSuperBossesDefeated() && AreAllEnemyClansDefeated());
		if(isOk)
		{
			if(GetValue(gameWonKey) == 0)
			{
				SetValue(gameWonKey, 123);
			}
			else
			{
				isOk = false;
			}
		}
		return isOk;
	}
	#endregion
	
	#region LevelStars
	/// <summary>
	/// Returns the raw shared value: a star count, or -1 for a level unlocked but not yet rated.
	/// </summary>
	public static int GetLevelStars(int level)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		return GetValue(key);
	}
	#endregion
	
	#region Currency
	/// <summary>
	/// Negative units spend from the balance and leave the lifetime total alone; positive units
	/// raise both. Earning 300 and then spending 100 leaves the balance up 200 and the total up
	/// 300, so GetLevel never drops on spending.
	/// </summary>
	public static void UpdateCurrency(int units)
	{
		SetValue(currencyKey, units + GetCurrency());
		if(units > 0)
		{
			SetValue(totalCurrencyKey, units + GetTotalCurrency());
		}
	}
	
	/// <summary>
	/// Sums kill types 1 to 9 only.
	/// </summary>
	public static int GetTotalKills()
	{
		int kills = 0;
		for(int i = 1;i <= 9;i++)
		{
			kills += GetKills(i);
		}
		return kills;
	}
	#endregion
	
	#region Getters
	public static int GetCurrency()
	{
		return GetValue(currencyKey);
	}
	
	public static int GetTotalCurrency()
	{
		return GetValue(totalCurrencyKey);
	}
	
	public static int GetKills(int type)
	{
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		return GetValue(key);
	}
	
	/// <summary>
	/// Level is lifetime earnings divided by levelIncrementScore, plus one, with a floor of 1. So
	/// 999 gives 1, 1000 gives 2 and 2500 gives 3.
	/// </summary>
	public static int GetLevel()
	{
		int level = 0;
		int currency = GetTotalCurrency();
		if(currency == 0)
		{
			return 1;
		}
		
		level = (currency / levelIncrementScore) + 1;
		if(level <= 1)
		{
			level = 1;
		}
		return level;
	}
	
	public static int GetNextLevel()
	{
		return GetLevel() + 1;
	}
	#endregion
	
	#region Tasks
	/// <summary>
	/// Any nonzero value marks the task as done.
	/// </summary>
	public static bool IsTaskCompleted(int taskNumber)
	{
		int val = GetValue(taskKey + taskNumber);
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	public static void CompleteTask(int taskNumber)
	{
		SetValue(taskKey + taskNumber, 1234);
	}
	
	public static bool IsMiniTaskCompleted(int taskNumber, int miniTaskNumber)
	{
		int val = GetValue(miniTaskKey + taskNumber + miniTaskNumber);
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	public static void CompleteMiniTask(int taskNumber, int miniTaskNumber)
	{
		SetValue(miniTaskKey + taskNumber + miniTaskNumber, 1234);
	}
	#endregion
	
	#region Logic

	/// <summary>
	/// True only on the first call in a save's life: it writes a non-empty marker before returning,
	/// so later calls and later launches return false.
	/// </summary>
	private static bool IsFirstRun()
	{
		string number = KTPlayerPrefs.GetString(firstRunKey);
		if(number == null || number.Equals(string.Empty))
		{
			KTPlayerPrefs.SetString(firstRunKey, "asdlsdkasdsa");
			return true;
		}
		return false;
	}
	
	private static void UpdateStrengthUpgradePrice()
	{
		DoubleAmount(strengthUpgradePriceKey, GetStrengthUpgradePrice());
	}
	
	private static void UpdateMagicUpgradePrice()
	{
		DoubleAmount(magicUpgradePriceKey, GetMagicUpgradePrice());
	}
	
	private static void UpdateSpeedUpgradePrice()
	{
		DoubleAmount(speedUpgradePriceKey, GetSpeedUpgradePrice());
	}
	
	private static void UpdateAttackUpgradePrice()
	{
		DoubleAmount(attackUpgradePriceKey, GetAttackUpgradePrice());
	}
	
	/// <summary>
	/// Example: strength 310 with start 250 and step 20 gives (60 / 20) + 1 = 4. Results are capped
	/// at 10, and a value below the start can give 0 or less.
	/// </summary>
	private static int GetPoints(int currentValue, int increaseValue, int startingValue)
	{
		int points = ((currentValue - startingValue) / increaseValue) + 1;
		if(points > 10)
		{
			points = 10;
		}
		return points;
	}
	
	/// <summary>
	/// Zero means no price has been set yet, so 100 is stored; otherwise the price doubles, 100 to
	/// 200 to 400.
	/// </summary>
	private static void DoubleAmount(string key, int val)
	{
		if(val == 0)
		{
			SetValue(key, upgradesStartingPrice);
		}
		else
		{
			SetValue(key, val * 2);
		}
	}
	
	private static void SetStrength(int units)
	{
		SetValue(strengthKey, units);
	}
	
	private static void SetMagic(int units)
	{
		SetValue(magicKey, units);
	}
	
	private static void SetAttack(int units)
	{
		SetValue(attackKey, units);
	}
	
	private static void SetSpeed(int units)
	{
		SetValue(speedKey, units);
	}
	
	/// <summary>
	/// Thin wrappers over KTPlayerPrefs, used by most of the int reads and writes here.
	/// </summary>
	private static void SetValue(string key, int val)
	{
		KTPlayerPrefs.SetInt(key, val);
	}
	
	private static int GetValue(string key)
	{
		return KTPlayerPrefs.GetInt(key);
	}
	#endregion
	
	#region ClassMethods
	/// <summary>
	/// Runs only from UnlockWorker or UnlockSolider when a slot is newly unlocked, so the counts
	/// total new unlocks across all categories.
	/// </summary>
	private static void IncrementUnlockedWorker()
	{
		KTPlayerPrefs.SetInt(unlockedWorkersKey, GetUnlockedWorkersCount() + 1);
	}
	
	private static void IncrementUnlockedSolider()
	{
		KTPlayerPrefs.SetInt(unlockedSoldiersKey, GetUnlockedSolidersCount() + 1);
	}
	#endregion
	
	/// <summary>
	/// Runs once. It records the screen size before any quality change, and it sets isProVersion
	/// and canPlayStartingAd before AdManager.Init.
	/// </summary>
	public static void Init()
	{
		if(!isInitialized)
		{
			isInitialized = true;
			originalWidth = Screen.width;
			originalHeight = Screen.height;
			if(Application.platform == RuntimePlatform.Android)
			{
				isProVersion = false;
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				isProVersion = false;
				if(IsRemoveAdsPurchased())
				{
					isProVersion = true;
					canPlayStartingAd = false;
				}
			}
			AdManager.Init();
			
			if(IsFirstRun())
			{
				// First run only: stats take their starting values, each price update sees a zero
				// price and stores 100, volumes start at full, and both categories start at 1 if
				// still unset.
				UpdateRewardVideoValue();
				SetStrength(strengthStartingValue);
				SetSpeed(speedStartingValue);
				SetMagic(magicStartingValue);
				SetAttack(attackStartingValue);
				
				UpdateSpeedUpgradePrice();
				UpdateStrengthUpgradePrice();
				UpdateMagicUpgradePrice();
				UpdateAttackUpgradePrice();
				
				SetMusicValue(1.0f);
				SetSFXValue(1.0f);
				
				if(GetCurrentWorkerCategory() == 0)
				{
					SetCurrentWorkerCategory(1);
				}
				if(GetCurrentSoliderCategory() == 0)
				{
					SetCurrentSoliderCategory(1);
				}
			}
		}
	}
	
	public static int GetStrength()
	{
		return GetValue(strengthKey);
	}
	
	public static int GetAttack()
	{
		return GetValue(attackKey);
	}	
	
	private static int GetMagic()
	{
		return GetValue(magicKey);
	}
	
	public static int GetSpeed()
	{
		return GetValue(speedKey);
	}
	#region TimeStuff
	/// <summary>
	/// Whole seconds since the Unix epoch in UTC, cast to int; egg lay and hatch times are stored
	/// in this unit.
	/// </summary>
	public static int GetCurrentTime()
	{
		DateTime epoch = new DateTime(1970,1,1,0,0,0, System.DateTimeKind.Utc);
		return (int) (DateTime.UtcNow - epoch).TotalSeconds;
	}
	#endregion
	
	#region ProductionCode
	/// <summary>
	/// Builds an AdventuresData from empty text, one-element arrays holding default entries, zero
	/// bonus and no extra.
	/// </summary>
	public static Constants.AdventuresData GetAdventuresData()
	{
		string heading = string.Empty;
		string description = string.Empty;
		int[] killCount = new int[1];
		int bonusValue = 0;
		Constants.EnemyType[] targetTypes = new Constants.EnemyType[1];
		Constants.ExtraType extraType = Constants.ExtraType.kExtraNone;
		int extraCount = 0;
		
		return new Constants.AdventuresData(heading, description, killCount, bonusValue, 
			targetTypes, extraType, extraCount);
	}
	#endregion
	
	#region iOSVersion
	/// <summary>
	/// Strips "iPhone OS " and parses the part before the first dot, so "iPhone OS 12.4.1" gives
	/// 12. If parsing fails, TryParse sets ver to 0, so 0 is returned rather than -1.
	/// </summary>
	public static float GetiOSVersion()
	{
		float ver = -1.0f;
		string realVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		float.TryParse(realVersion.Split('.')[0], out ver);
		return ver;
	}
	#endregion
	
	/// <summary>
	/// Extension method that copies writable properties and all fields declared on comp's exact
	/// type from other into comp, non-public ones included. DeclaredOnly leaves inherited members
	/// out. Property setters that throw are ignored, but field copies are not wrapped. Returns comp
	/// as T.
	/// </summary>
	public static T GetCopyOf<T>(this Component comp, T other) where T : Component
	{
    	Type type = comp.GetType();
	    if (type != other.GetType()) return null; // type mis-match
	    System.Reflection.BindingFlags flags = 
		    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Default | 
		    System.Reflection.BindingFlags.DeclaredOnly;
		
	    System.Reflection.PropertyInfo[] pinfos = type.GetProperties(flags);
	    foreach (var pinfo in pinfos) 
	    {
	        if (pinfo.CanWrite) 
	        {
	            try 
	            {
	                pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
	            } 
	            catch { }
	        }
	    }
	    var finfos = type.GetFields(flags);
	    foreach (var finfo in finfos) 
	    {
	        finfo.SetValue(comp, finfo.GetValue(other));
	    }
	    return comp as T;
	}
	
	#region DeveloperPurpose
	private static void ResetEnemyClan(int num)
	{
		string key = enemyClanDeathKey + enemyClanDeathKey.GetHashCode() + num + num.GetHashCode();
		SetValue(key, 0);
	}
	
	private static void ResetBoss(Constants.EnemyBossType type)
	{
		string key = bossDeathKey + "_" + type.ToString();
		string key2 = key + key.GetHashCode();
		SetValue(key2, 0);
	}
	
	private static void ResetSuperBoss(Constants.EnemyBossType type)
	{
		string key = superBossDeathKey + "_" + type.ToString();
		string key2 = key + key.GetHashCode();
		SetValue(key2, 0);
	}
	
	/// <summary>
	/// Writes 0 to clans 1 to 4 and to the normal and super flags of every EnemyBossType value,
	/// which each kill check reads as not killed. The game-won marker is not cleared, so IsGameWon
	/// stays false afterwards.
	/// </summary>
	public static void ResetAllBosses()
	{
		for(int i = 1;i <= 4;i++)
		{
			ResetEnemyClan(i);
		}
		Array arr = Enum.GetValues(typeof(Constants.EnemyBossType));
		foreach(Constants.EnemyBossType type in arr)
		{
			ResetBoss(type);
			ResetSuperBoss(type);
		}
	}
	#endregion
	
	#region MessageType
	public static KTMessageType GetMessageType()
	{
		return (KTMessageType) KTPlayerPrefs.GetInt(InstructionKey);
	}
	
	/// <summary>
	/// When type is non-negative and not behind the stored step, the step becomes type + 1 and the
	/// message count is set to the same value; if type is kNone instead, the step advances by one
	/// and the count increments. Example: stored 3 and type 5 gives step 6 and count 6, while type
	/// 2 changes nothing. ShowTaskComplete runs in every case when a GameController exists.
	/// </summary>
	public static void IncrementMessageType(KTMessageType type = KTMessageType.kNone)
	{
		int val = (int) GetMessageType();
		if((int) type >= 0 && (int) type >= val)
		{
			KTPlayerPrefs.SetInt(InstructionKey, (int) type + 1);
			UpdateMessageCountNumber((int) type + 1);
		}
		else if(type == KTMessageType.kNone)
		{
			KTPlayerPrefs.SetInt(InstructionKey, val + 1);
			UpdateMessageCountNumber(-1);
		}
		if(GameController.SharedController())
		{
			GameController.SharedController().ShowTaskComplete();
		}
	}
	
	/// <summary>
	/// Sets the step without checks, even backwards, and adds one to the message count.
	/// </summary>
	public static void SetMessageType(KTMessageType type, bool showTaskComplete = true)
	{
		KTPlayerPrefs.SetInt(InstructionKey, (int) type);
		UpdateMessageCountNumber(-1);
		if(GameController.SharedController() && showTaskComplete)
		{
			GameController.SharedController().ShowTaskComplete();
		}
	}
	
	/// <summary>
	/// -1 means add one; any other value is written as the new count.
	/// </summary>
	public static void UpdateMessageCountNumber(int val = -1)
	{
		if(val == -1)
		{
			KTPlayerPrefs.SetInt(messageCountKey, GetMessageNumber() + 1);
		}
		else
		{
			KTPlayerPrefs.SetInt(messageCountKey, val);
		}
	}
	
	public static int GetMessageNumber()
	{
		return KTPlayerPrefs.GetInt(messageCountKey);
	}
	#endregion
	
	#region Miscellaneous
	/// <summary>
	/// The key joins the worker number and category, each followed by its hash, which for an int is
	/// its value; UnlockWorker builds the identical string.
	/// </summary>
	public static bool IsWorkerUnlocked(int workerNum, int workerCategory)
	{
		int val = KTPlayerPrefs.GetInt(workersKey + "_" + workerNum + "_" + workerNum.GetHashCode() + 
			"_" + workerCategory + "_" + workerCategory.GetHashCode());
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Only a new unlock writes the flag and bumps the overall count. The result says whether
	/// workers 1 to 3 of that category are all unlocked.
	/// </summary>
	public static bool UnlockWorker(int workerNum, int workerCategory)
	{
		if(!IsWorkerUnlocked(workerNum, workerCategory))
		{
			KTPlayerPrefs.SetInt(workersKey + "_" + workerNum + "_" + workerNum.GetHashCode() + 
				"_" + workerCategory + "_" + workerCategory.GetHashCode(), 212);
			IncrementUnlockedWorker();
		}
		return AreAllWorkersUnlocked(workerCategory);
	}
	
	public static bool IsSoliderUnlocked(int soliderNum, int soliderCategory)
	{
		int val = KTPlayerPrefs.GetInt(soliderKey + "_" + soliderNum + "_" + soliderNum.GetHashCode() + 
			"_" + soliderCategory + "_" + soliderCategory.GetHashCode());
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Same flow as UnlockWorker, using soldier keys and the soldier count.
	/// </summary>
	public static bool UnlockSolider(int soliderNum, int soliderCategory)
	{
		if(!IsSoliderUnlocked(soliderNum, soliderCategory))
		{
			KTPlayerPrefs.SetInt(soliderKey + "_" + soliderNum + "_" + soliderNum.GetHashCode() + 
				"_" + soliderCategory + "_" + soliderCategory.GetHashCode(), 212);
			IncrementUnlockedSolider();
		}
		return AreAllSolidersUnlocked(soliderCategory);
	}
	
	public static bool IsQueenUnlocked()
	{
		int val = KTPlayerPrefs.GetInt(queenKey);
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Queen unlock and queen move are separate nonzero flags, and neither method checks the other.
	/// </summary>
	public static void UnlockQueen()
	{
		KTPlayerPrefs.SetInt(queenKey, 212);
	}
	
	public static bool HasQueenMoved()
	{
		int val = KTPlayerPrefs.GetInt(queenMoveKey);
		if(val == 0)
		{
			return false;
		}
		return true;
	}
	
	public static void MoveQueen()
	{
		KTPlayerPrefs.SetInt(queenMoveKey, 212);
	}
	
	public static bool AreAllWorkersUnlocked(int workerCategory)
	{
		return (IsWorkerUnlocked(1, workerCategory) && IsWorkerUnlocked(2, workerCategory) 
			&& IsWorkerUnlocked(3, workerCategory));
	}
	
	public static bool AreAllSolidersUnlocked(int soliderCategory)
	{
		return (IsSoliderUnlocked(1, soliderCategory) && IsSoliderUnlocked(2, soliderCategory) 
			&& IsSoliderUnlocked(3, soliderCategory));
	}
	
	/// <summary>
	/// Init sets both current categories to 1 on the first run if they are still zero.
	/// </summary>
	public static void SetCurrentWorkerCategory(int workerCategory)
	{
		KTPlayerPrefs.SetInt(workersCurrentCategoryKey, workerCategory);
	}
	
	public static int GetCurrentWorkerCategory()
	{
		return KTPlayerPrefs.GetInt(workersCurrentCategoryKey);
	}
	
	public static void SetCurrentSoliderCategory(int soliderCategory)
	{
		KTPlayerPrefs.SetInt(solidersCurrentCategoryKey, soliderCategory);
	}
	
	public static int GetCurrentSoliderCategory()
	{
		return KTPlayerPrefs.GetInt(solidersCurrentCategoryKey);
	}
	
	public static int GetUnlockedWorkersCount()
	{
		return KTPlayerPrefs.GetInt(unlockedWorkersKey);
	}
	
	public static int GetUnlockedSolidersCount()
	{
		return KTPlayerPrefs.GetInt(unlockedSoldiersKey);
	}
	
	/// <summary>
	/// Stores the enum's integer value, and GetUnlockBoss casts it back, so reordering
	/// EnemyBossType changes what saved values mean.
	/// </summary>
	public static void SetUnlockBoss(Constants.EnemyBossType type)
	{
		KTPlayerPrefs.SetInt(unlockBossKey, (int) type);
	}
	
	public static Constants.EnemyBossType GetUnlockBoss()
	{
		return (Constants.EnemyBossType) KTPlayerPrefs.GetInt(unlockBossKey);
	}
	
	public static void SetUnlockClanBoss(int num)
	{
		KTPlayerPrefs.SetInt(unlockClanBossKey, num);
	}
	
	public static int GetUnlockClanBoss()
	{
		return KTPlayerPrefs.GetInt(unlockClanBossKey);
	}
	
	/// <summary>
	/// Type and count are written together under two keys and read back separately.
	/// </summary>
	public static void SetInvasion(Constants.EnemyType type, int num)
	{
		KTPlayerPrefs.SetInt(invasionEnemyTypeKey, (int) type);
		KTPlayerPrefs.SetInt(invasionNumberKey, num);
	}
	
	public static Constants.EnemyType GetInvasionEnemyType()
	{
		return (Constants.EnemyType) KTPlayerPrefs.GetInt(invasionEnemyTypeKey);
	}
	
	public static int GetInvasionNumber()
	{
		return KTPlayerPrefs.GetInt(invasionNumberKey);
	}
	#endregion
}
