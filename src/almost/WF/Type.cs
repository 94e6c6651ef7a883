/*
 * Kinds of item: shelf, product, box, background and five upgrade types.
 */
using System;
using UnityEngine;

namespace almost.WF
{
    public enum Type
    {
        Shelf, Product, Box, Background, SpeedUpgrade, ProductUpgrade, ShelfUpgrade, BGRUpgrade, IdleUpgrade
    }

}
