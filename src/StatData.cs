/*
 * A serializable icon, title and value for one displayed stat.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

[Serializable]
public class StatData
{
    public Sprite icon;
    public string title;
    public string value;
}
