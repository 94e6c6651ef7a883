/*
 * Single-method contract for objects that are initialized by calling Init.
 */
namespace frame8.Logic.Core.Interfaces
{
    public interface IInitializable8
    {
        void Init();
    }
}
