/*
 * Holds a list of Output_leg_mc entities and reports whether a given entity is absent from that
 * list.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_leg : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        private sealed partial class LegMcLoadFilter
        {
            internal System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Output_leg_mc> currentEntities;

            internal bool IsNotCurrentEntity(AlroVex.SI.Entities.ProjectDB.Output_leg_mc e)
            {
                // currentEntities must be assigned before this is called. Contains scans the list
                // linearly, using each entity's equality.
                return !currentEntities.Contains(e);
            }
        }
    }
}
