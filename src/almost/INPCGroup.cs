/*
 * Exposes the NPCGroup that an object belongs to.
 */
namespace almost
{
    public interface INPCGroup
    {
        NPCGroup Group { get; }
    }
}
