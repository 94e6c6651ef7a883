/*
 * Toggles an options mode and exposes its message text.
 */
namespace almost
{
    public interface IOptionsMode
    {
        bool OptionsMode { get; set; }

        string OptionsMessage { get;}
    }
}
