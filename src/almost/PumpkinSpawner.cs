/*
 * Runs a monthly spawner whose finished objects roll one outcome: bats, a monster behind the
 * player, a physics-dropped bong object or a seed. While the event runs, it also restyles every
 * spawned customer: at night from Level 5, a customer may get the preferred strain and merch plus
 * a mask on its head bone. StartEvent enables and loads the mission list and subscribes to
 * customer spawns, and OnSave forwards to the mission list.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.AddOns.Swimming;
using Opsive.UltimateCharacterController.Traits;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
public class PumpkinSpawner : TimedSpawner
{

    public MissionList missionList;

    public GameObject bong;
    public GameObject seed;
    public GameObject bats;
    public CharacterRespawner monster;
    public List<GameObject> masks;
    public Vector3 offset;
    public BI preferredStrain;
    public BI preferredMerch;
    public float preferrredProbability;

    /// <summary>
    /// The event is active for the whole of one month on the local clock, with no level or
    /// difficulty check.
    /// </summary>
    public override bool CanActivate
    {
        get
        {
            return System.DateTime.Now.Month == 10;
        }
    }

    public override void OnObjectDone(SpawnedObjectBase sob)
    {
        base.OnObjectDone(sob);

            MasterAudio.PlaySound3DFollowTransformAndForget("pumpkinSplat", sob.transform);

            // Each branch draws a fresh number, so the chances chain. Below Level 5, bats are
            // certain. Otherwise bats get 0.3, the monster 0.7 × 0.1 = 0.07, the bong 0.63 × 0.3 =
            // 0.189, and the seed the remaining 0.441.
            if (Random.Range(0.0f, 1f) < 0.3f || Singleton<Main>.Instance.Level < 5)
        {
            SpawnBats(sob);
                return;
        }
            else if (Random.Range(0.0f, 1f) < 0.1f)
            {
                SpawnMonster();
                return;
            }
            else if (Random.Range(0.0f, 1f) < 0.3f)
        {
            SpawnBong(sob);
                return;
        }

        SpawnSeed(sob);
    }

    protected override void StartEvent()
    {
        base.StartEvent();
        // Unlike the start and save paths that check missionList, this one dereferences it
        // directly, so it must be assigned.
        missionList.enabled = true;
        missionList.OnLoaded(Singleton<MI>.Instance.shops[1]);
        // Subscribed once per spawner; a destroyed spawner unregisters on the next call.
        EventHandler.UnregisterEvent<NPCCustomer>("OnCustomerSpawned", OnCustomerSpawned);
        EventHandler.RegisterEvent<NPCCustomer>("OnCustomerSpawned", OnCustomerSpawned);
    }

    protected override void OnSave()
    {
        base.OnSave();
        missionList.OnSave();
    }

    void OnCustomerSpawned(NPCCustomer npc)
    {
        if (this == null)
        {
            EventHandler.UnregisterEvent<NPCCustomer>("OnCustomerSpawned", OnCustomerSpawned);
            return;
        }
        // Removes whatever an earlier call gave this customer, destroying previous masks too,
        // before deciding again.
        npc.preferredMerch.Clear();
        npc.preferredStrains.Clear();

            for (int i = 0; i < npc.attachments.Count; i++)
            {
                Destroy(npc.attachments[i]);
            }
        npc.attachments.Clear();


        // All three conditions must hold; otherwise the customer keeps the emptied lists and no
        // mask.
        if (Random.Range(0.0f, 1f) < preferrredProbability && Singleton<Main>.Instance.Level >= 5 && EnviroSky.instance.isNight)
        {
                
            npc.preferredStrains.Add(new InventoryItem(preferredStrain, 1, 1)); 
            npc.preferredMerch.Add(new InventoryItem(preferredMerch, 1, 1));
            var head = npc.animator.GetBoneTransform(HumanBodyBones.Head);
            // The mask is parented to the head bone, placed at offset in head space, given the
            // head's world rotation and scaled to 0.2. Storing it in attachments lets the next
            // call remove it.
            var mask = Instantiate(masks[Random.Range(0, masks.Count)]);
            mask.transform.SetParent(head);
            mask.transform.localPosition = offset;
            mask.transform.rotation = head.rotation;
            mask.transform.localScale = Vector3.one * 0.2f;
            npc.attachments.Add(mask);
        }
    }

    void SpawnMonster()
    {
        // Starts 3 units behind the player and 1 unit up, then snaps to the nearest NavMesh point
        // within 5 units. If no point is found, the unsnapped position is used.
        Vector3 spawnPos = Singleton<Main>.Instance.Player.transform.position - Singleton<Main>.Instance.Player.transform.forward * 3 + Vector3.up;

        if (UnityEngine.AI.NavMesh.SamplePosition(spawnPos, out UnityEngine.AI.NavMeshHit hit, 5f, UnityEngine.AI.NavMesh.AllAreas))
        {
            spawnPos = hit.position;
        }

        monster.gameObject.SetActive(true);
        monster.Respawn(spawnPos, Singleton<Main>.Instance.Player.transform.rotation, true);

        }

    void SpawnBats(SpawnedObjectBase sob)
    {
        var batObj = Instantiate(bats, sob.transform.position, sob.transform.rotation);
        // The bat instance is destroyed 10 seconds after it appears.
        Destroy(batObj, 10);
        }

    void SpawnSeed(SpawnedObjectBase sob)
    {
        var drugObj = Instantiate(seed, sob.transform.position, sob.transform.rotation);

                var sobj = drugObj.GetComponent<PurchasableObject>();

        sobj.OnLoaded();
    }


    void SpawnBong(SpawnedObjectBase sob)
    {
        // Raised 0.01 above the finished object before being dropped with physics.
        var bongObj = Instantiate(bong, sob.transform.position + Vector3.up * 0.01f, sob.transform.rotation);
        var mc = bongObj.GetComponent<MovableCarry>();

        mc.DropWithPhysics();
                mc.CancelPhysics(1f);
    }
}
}
