namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The report IDs of the site output reports (the IDs the network site output reports open
    /// under the network site option).
    /// </summary>
    public enum Standard_Output_Reports
    {
        Movement_Summary = 103,
        Phasing_Summary = 104,
        Intersection_Summary = 107,
        Lane_Summary = 108,
        Timing_Analysis = 111,
        Movement_Timing = 112,
        Critical_Movements = 113,
        Saturation_Flows = 114,
        Signal_Coordination = 115,
        GiveWay_StopSign_Analysis = 116,
        Roundabout_Analysis = 117,
        Roundabout_Metering = 121,
        Diagnostics = 125,
        Multiple_Sequence_Analysis = 126,
        Queue_Analysis = 127,
        Pedestrian_Analysis = 131,
        Fuel_Emissions_Cost = 132
    }
}
