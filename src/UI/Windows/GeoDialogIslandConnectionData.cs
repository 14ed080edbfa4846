/*
 * Groups one island connection with two islands in a single mutable holder; each property just
 * reads or replaces its field, with no checks or side effects.
 */
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    internal class GeoDialogIslandConnectionData
    {
        IslandConnection _islandConnection;
        Island _island1;
        Island _island2;

        internal IslandConnection IslandConnection
        {
            get { return _islandConnection; }
            set { _islandConnection = value; }
        }

        internal Island Island1
        {
            get { return _island1; }
            set { _island1 = value; }
        }

        internal Island Island2
        {
            get { return _island2; }
            set { _island2 = value; }
        }
    }
}
