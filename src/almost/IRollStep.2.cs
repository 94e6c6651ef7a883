/*
 * Rolling step tied to RollingLogic that reports completion and supports cancelling.
 */
namespace almost
{
    public interface IRollStep
    {
        RollingLogic logic { get; set; }

        bool IsFinished { get; }

        void OnCancel();
    }
}
