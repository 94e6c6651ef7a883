/*
 * Binds the generic list adapter to ItemRequirement entries; Start and Update are empty.
 */
using UnityEngine;

namespace almost
{
    public class RequirementListUI : ListAdapter<ItemRequirement>
    {
        
        void Start()
        {
         
        }

        void Update()
        {
          
        }
    }

}
