/*
 * Shows the feature's command list in upper case once the base refresh is done.
 */
using UnityEngine;

public class TwitchCommandHolder:ItemHolder<TwitchConnect.Feature> {
    public UnityEngine.UI.Text text;

    public override void RefreshViews() {
        base.RefreshViews();
        text.text = item.GetCommandList().ToUpper();
    }
}
