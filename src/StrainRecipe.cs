/*
 * Serializable description of a plant strain: prefab pools for buds, leaves, crowns, branches and
 * stems, plus counts, sizes, distribution curves and colors. Each pool property returns an element
 * chosen at random.
 */
using UnityEngine;
[System.Serializable]
public class StrainRecipe
{
    public bool simple = true;

    [Header("Prefabs")]
    public GameObject[] buds;
    public GameObject[] leaves;
    public GameObject[] crowns;
    public GameObject[] branches;
    public GameObject[] stems;
    [Header("Density")]
    public Vector2 budCount;
    public Vector2 leafCount;

    public AnimationCurve leafDistribution;
    public AnimationCurve leafSizeDistribution;

    public int branchCount;
    [Header("Size")]
    public Vector2 plantHeight;
    public Vector2 leafSize;
    public Vector2 budSize;
    [Header("Colors")]
    public Color colorBud = Color.white;
    public Color colorLeaves = Color.white;

    public GameObject Bud
    {
        get
        {
            // The int overload of Random.Range excludes the maximum, so indices run 0 to Length-1;
            // an empty array throws here.
            return buds[Random.Range(0, buds.Length)];
        }
    }

    public GameObject Leaf
    {
        get
        {
            return leaves[Random.Range(0, leaves.Length)];
        }
    }

    public GameObject Crown
    {
        get
        {
            return crowns[Random.Range(0, crowns.Length)];
        }
    }

    public GameObject Branch
    {
        get
        {
            return branches[Random.Range(0, branches.Length)];
        }
    }

    public GameObject Stem
    {
        get
        {
            return stems[Random.Range(0, stems.Length)];
        }
    }
}
