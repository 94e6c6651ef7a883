/*
 * Serializable NPC record. The payload is stored as bytes through Serializer, and the item is
 * looked up from DB by id on first use and cached unserialized.
 */
using almost;
using System;
using UnityEngine;

[Serializable]
public class NPCData
{
    public string id;
    public string npcName;
    public string npcNickname;
    public string occupation;
    public int twitchID = -1;

    [NonSerialized]
    public NPCGroup group;

    public virtual void SetPayload<T>(T data)
    {
        // A null argument leaves the existing payload untouched.
        if (data != null)
            payload = Serializer.SerializeValue<T>(data);
    }

    public virtual T GetPayload<T>()
    {
        if (payload == null) return default;
        return Serializer.DeserializeValue<T>(payload);
    }

    [NonSerialized] BI so = null;

    public BI Item
    {
        get
        {
            if (so == null)
            {
                so = DB.Instance.GetItem(id);
            }

            return so;
        }

        set
        {
            // Null assignments are ignored, keeping the cached item and id unchanged.
            if (value != null)
            {
                so = value;
                id = value.ID;
            }
        }
    }

    public T GetItem<T>() where T : BI
    {
        return Item as T;
    }

    public byte[] payload = new byte[0];

    public virtual string Name
    {
        get
        {
            // Example: npcName "X" with nickname "Y" gives "X @Y"; an empty nickname gives just
            // "X".
            return npcName + (string.IsNullOrEmpty(npcNickname) ? "" : " @" + npcNickname);
        }
    }

    public virtual string Occupation
    {
        get
        {
            // Falls back to the group's name; group is not serialized, so it has to be assigned
            // after loading for this path.
            if (!string.IsNullOrEmpty(occupation))
                return occupation;

            return group.GroupName;
        }
    }
}
