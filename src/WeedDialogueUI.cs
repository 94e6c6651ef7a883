/*
 * Extends the dialogue UI. While enabled, it exposes ShowDealUI and HideDealUI to Lua. It
 * uppercases responses, refreshes the NPC stats panel on each subtitle, clears both panels on
 * close, and stops the conversation when the actor turns away from the conversant.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;
using Opsive.Shared.Game;
using UnityEngine;


public class WeedDialogueUI : StandardDialogueUI
{
    public almost.NPCStatsUI statUI;
    public almost.DealUI dealUI;

    public override void OnEnable() 
    {
        base.OnEnable();
        // The registrations are removed in OnDisable, so conversation scripts can call these
        // functions only while this UI is enabled.
        Lua.RegisterFunction("ShowDealUI", this, SymbolExtensions.GetMethodInfo(() => ShowDealUI()));
        Lua.RegisterFunction("HideDealUI", this, SymbolExtensions.GetMethodInfo(() => HideDealUI()));
    }

    public override void OnDisable() 
    {
        base.OnDisable();
        Lua.UnregisterFunction("ShowDealUI");
        Lua.UnregisterFunction("HideDealUI");
    }

    public override void Open()
    {
        base.Open();
    }

    public override void ShowSubtitle(Subtitle subtitle)
    {
        base.ShowSubtitle(subtitle);
        UpdateNPCStatUI();
    }

    public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
    {
        for(int i=0;i<responses.Length;i++)
        {
            // The responses' text is changed in place before the base class builds the buttons.
            responses[i].formattedText.text = responses[i].formattedText.text.ToUpper();
        }
        base.ShowResponses(subtitle, responses, timeout);
    }

    public override void Close()
    {
        base.Close();
        // Passing null clears the stats panel.
        statUI.Show(null);
        HideDealUI();
    }

    private void UpdateNPCStatUI()
    {
        // The stats panel shows an NPC only when the current conversant carries one; otherwise it
        // is cleared.
        if(DialogueManager.instance.ConversationController.ConversantInfo != null)
        {
            almost.NPC npc = DialogueManager.instance.ConversationController.ConversantInfo.transform.gameObject.GetCachedComponent<almost.NPC>();
            if(npc != null)
            {
                statUI.Show(npc);
                return;
            }
        }
        statUI.Show(null);
    }

    private void ShowDealUI()
    {
        // Hands the deal panel whatever NPCCustomer the current conversant has, which may be null.
        almost.NPCCustomer npc = DialogueManager.instance.ConversationController.ConversantInfo.transform.gameObject.GetCachedComponent<almost.NPCCustomer>();
        dealUI.Show(npc);
    }

    private void HideDealUI()
    {
        dealUI.Hide();
    }

    public override void Update() 
    {
        base.Update();
        if(DialogueManager.instance.ActiveConversations.Count > 0)
        {
            if(DialogueManager.instance.ConversationController.ConversantInfo != null && DialogueManager.instance.ConversationController.ActorInfo != null)
            {
                Vector3 target = DialogueManager.instance.ConversationController.ConversantInfo.transform.position - DialogueManager.instance.ConversationController.ActorInfo.transform.transform.position;
                // Both vectors are unit length, so a dot product below 0.4 means an angle of more
                // than about 66 degrees. A conversant directly to the side (dot 0) ends the
                // conversation.
                if(Vector3.Dot(target.normalized, DialogueManager.instance.ConversationController.ActorInfo.transform.forward) < 0.4f)
                {
                    DialogueManager.instance.StopConversation();
                }
            }
        }
    }
}
