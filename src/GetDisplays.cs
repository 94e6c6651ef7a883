/*
 * Action that fills the shared display list from the shop's display manager, optionally with
 * active displays only. It succeeds only when the list is non-empty, and a missing shop or manager
 * also fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;

public class GetDisplays : Action
{
	public SharedShop shop;
    public SharedDisplayList displays;
    public bool onlyActive = true;

    public override void OnStart()
    {
        
    }

    public override TaskStatus OnUpdate()
    {
        if(shop.Value == null || shop.Value.DisplayManager == null)
        {
            return TaskStatus.Failure;
        }

        displays.Value = shop.Value.DisplayManager.GetAvailableDisplays(onlyActive);
        if(displays.Value.Count > 0)
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
