/*
 * Listens for OnDeath on its own GameObject. It raises a global OnKilled event with
 * onKilledEventID once per enable, optionally only for attackers carrying attackerTag, and sends
 * EarnXP to the attacker.
 */
using UnityEngine;
using Opsive.Shared.Events;
public class NPCOnKilledEvent : MonoBehaviour {

	public bool compareTag;
	public string attackerTag;
	public string onKilledEventID;
    public int xpReward;

	bool isDead;

	void Awake()
	{
		EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
	}

	void OnEnable()
	{
		isDead = false;
	}

	void OnDeath(Vector3 arg1, Vector3 arg2, GameObject attacker)
    {
        if (isDead) { return; }
        if (!compareTag || attacker.CompareTag(attackerTag))
        {
            isDead = true;
            EventHandler.ExecuteEvent<GameObject, string>("OnKilled", gameObject, onKilledEventID);
        }
        // Runs whenever isDead was false on entry, even if the tag check failed, so a non-matching
        // attacker still earns XP.
        if (xpReward > 0) 
        {
            EventHandler.ExecuteEvent<int>(attacker, "EarnXP", xpReward);
        }
		
	}

	void OnDestroy()
	{
		EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
	}




}
