/*
 * Placable object using spot data, with no behaviour beyond its base.
 */
namespace almost
{
    public class SimplePlacableObject : PlacableBaseObject<SpotData>
    {

    }
}
