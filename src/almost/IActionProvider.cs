/*
 * Contract exposing a list of actions, the GameObject they target, and an action name string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public interface IActionProvider
    {
        List<ActionBase> Actions { get; }

        GameObject ActionTarget { get; }

        string ActionName { get; }
    }
}
