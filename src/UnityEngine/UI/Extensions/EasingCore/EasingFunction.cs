using UnityEngine;

namespace UnityEngine.UI.Extensions.EasingCore
{

    /// <summary>
    /// Function to based on a ease type
    /// </summary>
    /// <param name="t">The duration coeff, should be 0-1</param>
    /// <returns>The resulted coeff</returns>
    public delegate float EasingFunction(float t);
}
