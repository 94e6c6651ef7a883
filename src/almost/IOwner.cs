/*
 * Settable owner and group identifier strings.
 */
namespace almost
{
    public interface IOwner
    {
        string OwnerID { get; set; }
        string GroupID { get; set; }
    }
}
