/*
 * Single-method contract for objects that apply their color when asked.
 */
namespace almost
{
    public interface IColorSetter
    {
        void ApplyColor();
    }
}
