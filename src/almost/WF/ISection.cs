/*
 * Section contract exposing a title, a Music string and a switchable active state.
 */
namespace almost.WF
{
    public interface ISection
    {
        string Title { get; }

        string Music { get; }

        void SetActive(bool isActive);
    }
}
