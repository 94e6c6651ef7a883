/*
 * Asset listing trash prefabs, created from the WeedShop3/TrashDB menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "WeedShop3/TrashDB")]
public class TrashDB : ScriptableObject
{
    public List<GameObject> trashList;
}
