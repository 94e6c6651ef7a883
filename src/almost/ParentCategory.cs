/*
 * Top-level category that adds a list of its subcategories and serves as a parent-category key in
 * DataBase.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/ParentCategory")]
    public class ParentCategory : Category
    {
        public List<Category> subCategories;
    }
}
