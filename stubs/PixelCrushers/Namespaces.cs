// Stand-in for the Dialogue System's namespaces that src/ imports without calling anything in them (.Wrappers, .UnityGUI, .SequencerCommands, .ArticyVersion): one plain type each, under names src/ does not use.
namespace PixelCrushers.DialogueSystem.Wrappers
{
    public class DialogueSystemController : UnityEngine.MonoBehaviour { }
}

namespace PixelCrushers.DialogueSystem.UnityGUI
{
    public class UnityDialogueUI : StandardDialogueUI { }
}

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandNone : SequencerCommand
    {
        public void Start() => Stop();
    }
}

namespace PixelCrushers.DialogueSystem.ArticyVersion
{
    public static class ArticyVersionInfo
    {
        public const string version = "none";
    }
}
