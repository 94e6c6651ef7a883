/*
 * Speed unit choice: MPH or KPH.
 */
using UnityEngine;

namespace almost
{

    public enum SpeedType { MPH, KPH }
}
