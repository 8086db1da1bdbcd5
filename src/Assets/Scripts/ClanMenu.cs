/*
 * Shows a clan's member objects: an enemy clan crossfades every member to idleAnimName after a
 * 0.25 second Invoke delay, while the player's clan activates only members whose slot is unlocked.
 */
using UnityEngine;

public class ClanMenu : MonoBehaviour {
    private void Start()
    {
    }

    public void UpdateMembersState()
    {
        if (isEnemyClan)
        {
            Invoke("AdjustAnimationsForEnemyClan", 0.25f);
        }
        else
        {
            for (int i = 0; i < clanMembers.Length; i++)
            {
                // Slots are numbered from 1, so element 0 checks member 1.
                clanMembers[i].SetActive(Controller.IsFamilyMemberUnlocked(i + 1));
            }
        }   
    }

    private void AdjustAnimationsForEnemyClan()
    {
        for (int i = 0; i < clanMembers.Length; i++)
        {
            clanMembers[i].GetComponent<Animation>().CrossFade(idleAnimName);
        }
    }

    public GameObject[] clanMembers;
    public bool isEnemyClan;
    public string idleAnimName;
    public string deathAnimName;
}
