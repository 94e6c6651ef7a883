/*
 * Declares an empty component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Object = UnityEngine.Object;

public class BlendTreeCopyPaste : MonoBehaviour
{

}
