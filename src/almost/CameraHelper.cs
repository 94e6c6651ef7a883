/*
 * Singleton exposing one camera reference through its public field.
 */
using UnityEngine;

namespace almost
{
    public class CameraHelper : Singleton<CameraHelper>
    {
        public Camera main;
    }

}
