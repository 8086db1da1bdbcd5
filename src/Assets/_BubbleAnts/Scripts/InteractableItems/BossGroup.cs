/*
 * Marks an object with a boss type, read back through GetBossType.
 */
using UnityEngine;

public class BossGroup : MonoBehaviour 
{
	public Constants.EnemyBossType bossType;

	public Constants.EnemyBossType GetBossType ()
	{
		return bossType;
	}
}
