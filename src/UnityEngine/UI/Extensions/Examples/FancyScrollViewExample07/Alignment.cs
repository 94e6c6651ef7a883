/*
 * Three alignment positions, Upper, Middle and Lower, internal to this example's namespace.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples.FancyScrollViewExample07
{
    enum Alignment
    {
        Upper,
        Middle,
        Lower,
    }
}
