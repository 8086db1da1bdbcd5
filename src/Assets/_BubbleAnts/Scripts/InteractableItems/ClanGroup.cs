/*
 * Marks an object with a clan number, read back through GetClanNumber.
 */
using UnityEngine;

public class ClanGroup : MonoBehaviour 
{
	public int clanNumber;

	public int GetClanNumber ()
	{
		return clanNumber;
	}
}
