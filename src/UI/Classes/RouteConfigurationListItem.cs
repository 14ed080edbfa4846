/*
 * Holds one step of a route through a network site: the site, the origin and destination codes,
 * and the step's position. The origin and destination pair is turned into a local turn number and
 * a localized turn name for display. Only NetworkSite can be replaced after construction.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;

public class RouteConfigurationListItem
{
    #region Constructors

    public RouteConfigurationListItem(NetworkSite nwSite, int origin, int destination, int position)
    {
        NetworkSite = nwSite;
        Origin = origin;
        Destination = destination;
        Position = position;
    }

    #endregion

    #region Properties

    public NetworkSite NetworkSite
    {
        get { return _networkSite; }
        set { _networkSite = value; }
    }

    public int Origin
    {
        get { return _origin; }
        private set { _origin = value; }
    }

    public int Destination
    {
        get { return _destination; }
        private set { _destination = value; }
    }

    public int Position
    {
        get { return _position; }
        private set { _position = value; }
    }

    /// <summary>
    /// Computed on each read from Origin and Destination, so it is never stored.
    /// </summary>
    public int LocalDestination
    {
        get
        {
            return Movement_vehicle_od.CovertODToLocalTurn(Origin, Destination);
        }
    }

    public string TurnName
    {
        get
        {
            // Builds the resource key from the local turn number; e.g. a turn of 2 looks up
            // enumSILocalTurnName_2.
            return SIResourceManager.GetStringResource($"enumSILocalTurnName_{LocalDestination}");
        }
    }
    #endregion
    private NetworkSite _networkSite;
    private int _origin;
    private int _destination;
    private int _position;
}
