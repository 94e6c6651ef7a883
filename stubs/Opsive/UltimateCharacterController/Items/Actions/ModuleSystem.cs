// Stand-in for Opsive's item action modules that src/ imports with `using static` (TwoHandedAmmoModule, ReloadSequenceModule, TriggerModule): empty types.
namespace Opsive.UltimateCharacterController.Items.Actions.ModuleSystem
{
    public class TwoHandedAmmoModule { }
    public class ReloadSequenceModule { }
    public class TriggerModule { }
}
