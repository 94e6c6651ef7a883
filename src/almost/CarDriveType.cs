/*
 * Which wheels a car drives: front, rear or all four.
 */
using UnityEngine;

namespace almost
{
    public enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }
}
