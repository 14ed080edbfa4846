/*
 * Declares the MapGenerator class, which currently holds no members.
 */
namespace AlroVex.SI.UI.Classes
{
    public class MapGenerator
    {
    }
}
