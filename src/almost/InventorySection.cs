/*
 * Declares a section subtype with no members of its own and a holder pairing a parent category
 * with a subcategory.
 */
using UnityEngine;
using Opsive.Shared.Events;
namespace almost
{
    public class InventorySection : Section
    {
    }

    public class InventorySectionParams
    {
        public ParentCategory parentCat;
        public Category subCat;
    }
}
