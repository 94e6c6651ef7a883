/*
 * Contract for objects a character uses: it checks eligibility, starts use, receives continued-use
 * updates, and reports in-use and free-look flags.
 */
using UnityEngine;

namespace almost
{
    public interface IUsableObject
    {
        bool isInUse { get; set; }

        bool CanUse(GameObject character);

        void StartUsingObject(GameObject character);

        void OnKeepUsing(GameObject character, bool isUse);

        bool freeLook { get; }
    }
}
