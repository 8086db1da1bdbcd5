/*
 * Answers questions about an inspector-filled list of MessageData, using the message number,
 * message type, unlocked bosses and invasion state read from Controller. GetMessageToShow indexes
 * the list by the message number. The two GetNext invasion methods find the boss or clan-boss
 * entry matching Controller's current unlock and return the invasion described by the entry
 * directly after it. GetInvasionData searches the invasion entries directly. Results are
 * InvasionData records, with null or default values meaning no match.
 */
using UnityEngine;



public class MessageController : MonoBehaviour
{
	[SerializeField] public int totalRows;
	[SerializeField] public MessageData[] messagesData;

	public Transform[] targetPoints;

	void Start ()
	{
	
	}

	public string GetMessageToShow()
	{
		int num = Controller.GetMessageNumber();

		// A message number past the end gives an empty string; for example, number 12 in a
		// 12-entry list.
		if(num < messagesData.Length)
		{
			return messagesData[num].message;
		}
		else
		{
			return string.Empty;
		}
	}

	public InvasionData GetNextInvasionData()
	{
		InvasionData invasionData = null;
		KTMessageType messageType = Controller.GetMessageType();

		if(messageType == KTMessageType.kBosses)
		{
			Constants.EnemyBossType bossType = Controller.GetUnlockBoss();
			for(int i = 0 ; i < messagesData.Length; i++)
			{
				MessageData messageData = messagesData[i];
				
				// Only the first matching boss entry counts, and the loop stops there whether or
				// not an invasion follows it.
				if(messageData.type == messageType && messageData.enemyBossType == bossType)
				{
					// A match on the last entry has no following entry, so the result stays null.
					if(i + 1 >= messagesData.Length)
					{
						break;
					}

					MessageData nextInvasionMessageData = messagesData[i + 1];
					
					// Bosses and their invasions are linked only by list order: the entry right
					// after the boss must be an invasion, or null is returned.
					if(nextInvasionMessageData.type == KTMessageType.kInvasion)
					{
						invasionData = new InvasionData(nextInvasionMessageData.enemyType, 
								                        nextInvasionMessageData.invasionCount, 
								                        nextInvasionMessageData.invasionNumber, 
								                        nextInvasionMessageData.invadingClanNumber);
					}
					break;
				}
			}
		}
		return invasionData;
	}

	public InvasionData GetNextInvasionDataForClan()
	{
		InvasionData invasionData = null;
		KTMessageType messageType = Controller.GetMessageType();
		
		if(messageType == KTMessageType.kClanBosses)
		{
			int levelNumber = Controller.GetUnlockClanBoss();
			
			for(int i = 0 ; i < messagesData.Length; i++)
			{
				MessageData messageData = messagesData[i];
				
				if(messageData.type == messageType && messageData.clanBossNumber == levelNumber)
				{
					if(i + 1 >= messagesData.Length)
					{
						break;
					}

					MessageData nextInvasionMessageData = messagesData[i + 1];
					
					if(nextInvasionMessageData.type == KTMessageType.kInvasion)
					{
						invasionData = new InvasionData(nextInvasionMessageData.enemyType, 
						                                nextInvasionMessageData.invasionCount, 
						                                nextInvasionMessageData.invasionNumber, 
						                                nextInvasionMessageData.invadingClanNumber);
					}
					break;
				}
			}
		}
		return invasionData;
	}

	public InvasionData GetInvasionData()
	{
		InvasionData invasionData = null;
		KTMessageType messageType = Controller.GetMessageType();
		Constants.EnemyType enemyType = Controller.GetInvasionEnemyType();
		// The invading clan is compared against Controller's currently unlocked clan boss number.
		int invadingClanNumber = Controller.GetUnlockClanBoss();
		int invasionNumber = Controller.GetInvasionNumber();

		if(messageType == KTMessageType.kInvasion)
		{
			for(int i = 0 ; i < messagesData.Length; i++)
			{
				MessageData messageData = messagesData[i];
				
				if(messageData.type == messageType)
				{
					// Because && binds tighter than ||, an entry qualifies either by enemy type
					// (when that type is not kEnemyNone) or by invading clan number. In both cases
					// it must also carry the current invasion number.
					if(messageData.enemyType == enemyType && enemyType != Constants.EnemyType.kEnemyNone || messageData.invadingClanNumber == invadingClanNumber)
					{
						if(messageData.invasionNumber == invasionNumber)
						{
							invasionData = new InvasionData(messageData.enemyType, messageData.invasionCount, messageData.invasionNumber, messageData.invadingClanNumber);
							break;
						}
					}
				}
			}
		}
		return invasionData;
	}

	public Constants.EnemyBossType GetNextBossType()
	{
		Constants.EnemyBossType bossType = Constants.EnemyBossType.kBossNone;
		KTMessageType messageType = Controller.GetMessageType();
		
		for(int i = 0 ; i < messagesData.Length; i++)
		{
			MessageData messageData = messagesData[i];
			
			// The loop in effect examines only the entry at the current message number. It returns
			// that entry's boss type if the entry has the current message type, and kBossNone
			// otherwise.
			if(messageData.type == messageType && i == Controller.GetMessageNumber())
			{
				bossType = messageData.enemyBossType;
				break;
			}
		}
		return bossType;
	}

	public int GetNextClanNumber()
	{
		int clanNumber = 0;
		KTMessageType messageType = Controller.GetMessageType();
		
		for(int i = 0 ; i < messagesData.Length; i++)
		{
			MessageData messageData = messagesData[i];
			
			if(messageData.type == messageType && i == Controller.GetMessageNumber())
			{
				// Works the same way as GetNextBossType but returns the clan boss number, or 0
				// when the entry does not match.
				clanNumber = messageData.clanBossNumber;
				break;
			}
		}
		return clanNumber;
	}
}

/// <summary>
/// One inspector-edited list entry whose meaningful fields depend on type. Boss entries use
/// enemyBossType and clan-boss entries use clanBossNumber. Invasion entries use enemyType,
/// invasionCount, invasionNumber and invadingClanNumber.
/// </summary>
[System.Serializable]
public class MessageData
{
	[SerializeField] public KTMessageType type;
	[SerializeField] public string message = "Message";
	[SerializeField] public int clanBossNumber = -1;

	[SerializeField] public Constants.EnemyBossType enemyBossType;

	[SerializeField] public bool showDetail = true;
	[SerializeField] public int invasionCount;
	[SerializeField] public Constants.EnemyType enemyType;
	[SerializeField] public int invasionNumber = -1;
	[SerializeField] public int invadingClanNumber = -1;
	[SerializeField] public int index;

}


/// <summary>
/// Holds the values copied out of a matching invasion entry; the lookup methods return null rather
/// than an instance when nothing matches.
/// </summary>
public class InvasionData
{
	public Constants.EnemyType enemyType;
	public int invasionCount;
	public int invasionNumber;
	public int invadingClanNumber;

	public InvasionData(Constants.EnemyType enemyType, int invasionCount, int invasionNumber, int invadingClanNumber)
	{
		this.enemyType = enemyType;
		this.invasionCount = invasionCount;
		this.invasionNumber = invasionNumber;
		this.invadingClanNumber = invadingClanNumber;
	}
}
