/*
 * Connects a character's High and Health attributes to game-wide events. Awake caches both
 * attributes from the AttributeManager, and the properties read and write their values. OnEnable
 * and OnDisable pair up the registration of events sent to this object, plus the global
 * OnGameReady, which enables locomotion. Gains, sobering, death and attribute ticks are turned
 * into OnPlayerGotHigh, OnPlayerDeath, OnHealthChanged and OnBreathChanged broadcasts.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using Attribute = Opsive.UltimateCharacterController.Traits.Attribute;
using EventHandler = Opsive.Shared.Events.EventHandler;


namespace almost
{
	public class AttributeTracker : MonoBehaviour, INPCGroup
	{
		public NPCGroup npcGroup;
		string playerTag = "Player";
		

		Attribute high;
		Attribute health;
		void Awake()
		{
			AttributeManager a = gameObject.GetCachedComponent<AttributeManager>();
			high = a.GetAttribute("High");
			health = a.GetAttribute("Health");
		}

		public NPCGroup Group
		{
			get{ return npcGroup;}
		}
		public float High
		{
			get
			{
				return high.Value;
			}
			set
			{
				high.Value = value;

			}
		}

		public float Health
		{
			get
			{
				return health.Value;
			}
			set
			{
				health.Value = value;
			}
		}

		
		public void OnEnable()
		{
			EventHandler.RegisterEvent<BI, float>(gameObject, "GetHigh", OnGotHigh);
			EventHandler.RegisterEvent<BI, float>(gameObject, "GetContactHigh", OnGotHigh);
			EventHandler.RegisterEvent<float>(gameObject, "GetSober", OnGotSober);
			EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
			EventHandler.RegisterEvent<Attribute>(gameObject, "OnAttributeUpdateValue", OnUpdateValue);
			EventHandler.RegisterEvent("OnGameReady", OnReady);
		}

		public void OnDisable()
		{
			EventHandler.UnregisterEvent<BI, float>(gameObject, "GetHigh", OnGotHigh);
			EventHandler.UnregisterEvent<BI, float>(gameObject, "GetContactHigh", OnGotHigh);
			EventHandler.UnregisterEvent<float>(gameObject, "GetSober", OnGotSober);
			EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
			EventHandler.UnregisterEvent<Attribute>(gameObject, "OnAttributeUpdateValue", OnUpdateValue);
			EventHandler.UnregisterEvent("OnGameReady", OnReady);
		}

		void OnReady()
		{
			GetComponent<UltimateCharacterLocomotion>().enabled = true;
		}

		void OnDeath(Vector3 arg1, Vector3 arg2, GameObject arg3)
		{
			High = 0;
			Health = 0;
			// Below level 20 the value is 0. Otherwise it is a random whole number from Level-5 up
			// to but not including Level+5, times 150: at level 30 that is 25 to 34, giving 3750
			// to 5100.
			int rnd = Main.Instance.Level < 20 ? 0 : UnityEngine.Random.Range(Main.Instance.Level - 5, Main.Instance.Level + 5) * 150;
			EventHandler.ExecuteEvent<GameObject, string, int>("OnPlayerDeath", this.gameObject, null, rnd);
		}

		void OnGotHigh(BI item, float amount)
		{
			High += amount;
			// Rebroadcasts globally with this tracker and the item; MissionSmoke listens for this
			// event.
			EventHandler.ExecuteEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", this, item, amount);
		}
		void OnGotSober(float amount)
		{
			High -= amount;
		}

		void OnUpdateValue(Attribute attribute)
		{
			switch (attribute.Name) 
			{
				case "High":
					// Auto-update ticks are reported with a null item and the negated tick amount.
					// MissionSmoke applies these through its null-item branch unless ignoreSoberup
					// is set.
					EventHandler.ExecuteEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", this, null, -attribute.AutoUpdateAmount);
					// Health gains one tick's worth while it is below 100 and High is still above
					// zero.
					if(Health < 100 && attribute.Value > 0)
					{
						Health += attribute.AutoUpdateAmount;
					}
				break;

				case "Health":
					EventHandler.ExecuteEvent<float>("OnHealthChanged", Health);
				break;

				case "Breath":
					EventHandler.ExecuteEvent<float>("OnBreathChanged", attribute.Value);
				break;
			}
		}
	}
}
