using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class NetworkLeg_OutputConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            Leg leg = values[0] as Leg;
            NetworkSite networkSite = values[1] as NetworkSite;
            AssignScheme assignScheme = values[2] as AssignScheme;

            # region Return the appropriate Outputset

            // A site inside a network takes its results from the assignment scheme; its own
            // outputset is only used when no scheme, or no scheme output for this site, is
            // available.
            if ( leg != null && networkSite != null && assignScheme != null && assignScheme.GetNetworkSiteOutputset(networkSite) != null )
                return assignScheme.GetNetworkSiteOutputset(networkSite).Output_legs.SingleOrDefault(ol => ol.Leg == leg);

            if ( leg != null && networkSite?.SiteOutputset != null )
                return networkSite.SiteOutputset.Output_legs.SingleOrDefault(ol => ol.Leg == leg);

            # endregion

            return null; // Input parameter not yet available, return null (case applies to Setting Output Movement Rows)
        }



        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts an array of two values (leg orientations and a flag) to an enumSILegOrientations value. The first
    /// value in the array of values should be a boolean parameter, indicating whether or not the Leg in question
    /// is situated on the opposite side of the Junction from the Leg which defines the Orientation the enumeration,
    /// and the second value should be an instance of the enumSILegOrientations enumeration. 
    /// </summary>
    public class OrientationToCirculatingDirectionConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            int val = 0;
            // Bindings can deliver UnsetValue before every source has resolved; returning
            // DoNothing keeps the target's current value instead of letting the casts below throw.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // Past the UnsetValue check, the first value must be a bool and the second must unbox
            // to int; any other type makes these casts throw.
            bool isOpposite = (bool)values[0];
            val = (int)values[1];
            if ( isOpposite ) val += 2;
            else val += 6;

            // Adding 2 or 6 and then taking modulo 8 keeps the result within the eight orientation
            // values 0..7, with 6 behaving as a step of -2. For example, orientation 7 on the
            // opposite side gives (7+2)%8 = 1, and orientation 1 on the same side gives (1+6)%8 =
            // 7.
            return (enumSILegOrientations)(val % 8);
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Value converter intended for binding output DataGrid source and translating from a <i><b>Leg</b></i>
    /// to sequence of <i>Output_movement_vehicle_od</i>s of the most recent Outputset of its Site, filtering them
    /// for the movements emerging from that <i><b>Leg</b></i>.
    /// </summary>
    public class Movement_vehicle_od_OutputConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            Leg leg = value as Leg;
            if ( leg?.Site.Outputset_Mostrecent == null )
                return null;

            IEnumerable<Output_movement_vehicle_od> series = leg.Site.Outputset_Mostrecent.SortedOutput_movement_vehicle_ods_exists.Where( o_od => o_od.Origin == leg.Orientation );

            // Orientations 0 and 1 keep the sorted order, 2 through 5 are reversed, and 6 and 7
            // keep the sorted order again, so each approach lists its rows in an order suited to
            // its position.
            if ( (int)leg.Orientation < 2 )
                return series;

            if ( (int)leg.Orientation <= 5 )
                return series.Reverse();

            return series;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }

    public class NetworkMovement_vehicle_od_OutputConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            Leg leg = values[0] as Leg;
            NetworkSite networkSite = values[1] as NetworkSite;
            AssignScheme assignScheme = values[2] as AssignScheme;

            # region Return the appropriate Outputset

            // Once a scheme is present this branch always returns and never falls back to the
            // site's own outputset, even when the scheme has no outputset for the site; the result
            // is then null.
            if ( leg != null && networkSite != null && assignScheme != null )
            {
                Outputset site_Outputset = assignScheme.GetNetworkSiteOutputset(networkSite);
                IEnumerable<Output_movement_vehicle_od> result;
                if ( site_Outputset != null )
                    result = site_Outputset.SortedOutput_movement_vehicle_ods_exists.Where( o_od => o_od.Origin == leg.Orientation );
                else result = null;

                // The ordering rule by orientation is the same as in
                // Movement_vehicle_od_OutputConverter.
                if ( (int)leg.Orientation < 2 )
                    return result;

                if ( (int)leg.Orientation <= 5 )
                    return result?.Reverse();

                return result;
            }

            if ( leg != null && networkSite?.SiteOutputset != null )
            {
                IEnumerable<Output_movement_vehicle_od> result = networkSite.SiteOutputset.SortedOutput_movement_vehicle_ods_exists.Where( o_od => o_od.Origin == leg.Orientation );

                if ( (int)leg.Orientation < 2 )
                    return result;

                if ( (int)leg.Orientation <= 5 )
                    return result.Reverse();

                return result;
            }

            # endregion

            return null; // Input parameter not yet available, return null (case applies to Setting Output Movement Rows)
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// <para>
    /// Value converter intended for binding MovementClasses part of output data grids.
    /// Input is a Movement_vehicle_od_mc, which only identifies the MC class and its Movement_vehicle_od;
    /// </para>
    /// <para>the matching Output_movement_vehicle_od_mc is retrieved from the most recent Outputset of the Site by the converter</para>
    /// </summary>
    public class MovementVehicleODMC_OutputConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            Outputset site_Outputset = null;
            Output_movement_vehicle_od movVehOD = null;

            Movement_vehicle_od_mc od_mc = value as Movement_vehicle_od_mc;
            if ( od_mc == null )
                return null;

            site_Outputset = od_mc.Movement_vehicle_od.Site.Outputset_Mostrecent;
            if ( site_Outputset == null )
                return null;

            // The output row is matched by its origin and destination rather than by reference, so
            // the row from the most recent outputset is found.
            movVehOD = site_Outputset.Output_movement_vehicle_ods.FirstOrDefault( m => m.Origin == od_mc.Movement_vehicle_od.Origin && m.Destination == od_mc.Movement_vehicle_od.Destination );
            if ( movVehOD == null )
                return null;

            // Only the current-version movement class rows are searched, and the first one with
            // the same class is taken.
            return movVehOD.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault( o => o.MC_class == od_mc.MC_class ); // == class
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            Output_movement_vehicle_od_mc od_mc;
            od_mc = value as Output_movement_vehicle_od_mc;
            if ( od_mc == null )
                return null;

            // Going back to the source yields the input movement class object that the output row
            // refers to.
            return od_mc.MovVehODMC;
        }
    }
}
