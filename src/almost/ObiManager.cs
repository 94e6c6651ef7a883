/*
 * Singleton component with no members beyond those of Singleton.
 */
using UnityEngine;

namespace almost
{
    public class ObiManager : Singleton<ObiManager>
    {
    }

}
