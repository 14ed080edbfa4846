/*
 * Creates one shared PropertyChangingEventArgs per type and stores it in a static field.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    
    public partial class Output_movement_vehicle_od: INotifyPropertyChanging, INotifyPropertyChanged
    {
        static Output_movement_vehicle_od()
        {
            // The runtime runs this once, before the type is first used.
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
    }
}
