/*! 
 * \file     VolumeConverter.cs
 * \brief    If percent vehicles is selected in the UI, it converts it and returns the correct value to the friendly notation dictionary.
 */

using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    #region Class Volume Converter

    /// <summary>
    /// Combines two float binding values into a display string, chosen by the string
    /// ConverterParameter: "TotalVehicles" or "PercentVehicles"; any other parameter yields "0".
    /// </summary>
    public class VolumeConverter : IMultiValueConverter
    {
        #region IMultiValueConverter interface

        /// <summary>
        /// Both values must arrive as boxed floats; any other boxed type makes the unboxing cast
        /// throw, and the catch then returns null instead of text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result;

            try
            {
                string par = (string)parameter;
                float value;

                switch (par)
                {
                    case "TotalVehicles":
                        // Example: values 30 and 10 give 40.
                        value = (float)values[0] + (float)values[1];
                        break;

                    case "PercentVehicles":
                        // Gives values[1] as a percentage of the sum, e.g. 30 and 10 give 10 / 40
                        // * 100 = 25; when both are 0 the float division yields NaN rather than
                        // throwing.
                        value = (float)values[1] / ((float)values[0] + (float)values[1]) / 1 * 100;
                        break;
                    default:
                        value = 0;
                        break;
                }

                // Formatting uses the thread's current culture, not the culture argument.
                result = value.ToString();

            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Only the first source receives the parsed number; the second gets Binding.DoNothing, so
        /// it is left unchanged.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            object[] returns;

            try
            {
                var par = (string)parameter;
                switch (par)
                {
                    case "TotalVehicles":
                        // A non-string value becomes null through the as-cast, so float.Parse
                        // throws and the catch returns DoNothing for both sources.
                        returns = new object[] { float.Parse(value as string), Binding.DoNothing };
                        break;

                    case "PercentVehicles":
                        // The typed number goes back into the first source exactly as entered,
                        // with no conversion from a percentage.
                        returns = new object[] { float.Parse(value as string), Binding.DoNothing };
                        break;
                    default:
                        returns = new object[] { Binding.DoNothing, Binding.DoNothing };
                        break;
                }

            }
            catch (Exception)
            {
                returns = new object[] { Binding.DoNothing, Binding.DoNothing };
            }
            return returns;
        }
        #endregion
    }
    #endregion

    #region Class Movement Display Arrow Text Converter

    /// <summary>
    /// Reads a property named at run time from a movement result, or from its entry for a selected
    /// MC class, and turns it into display text.
    /// </summary>
    public class MovementDisplayArrowTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter interface

        /*! 
         * \brief                  Process inputs from xaml and return a value to display
         * \details
         * values[0]               Object that contains the data we're trying to access, an Output_movement_vehicle_od
         *                         when results are shown per MC class
         * values[1]               XAML string that specifies what property to look for
         * values[2]               Format string for the display text; when empty the value's own text is used
         * values[3]               Current selected MC class to be displayed; 0 reads the property from values[0] directly
         * values[4]               Site or NetworkSite, used to check for an OD/MC class with zero volume
         * Returns "-" for queue storage ratios below -1 and for zero volume, "NA" when the MC class has no results.
         */
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object r_object = null;

            try
            {
                // Bindings that have not resolved yet pass UnsetValue; returning DoNothing keeps
                // the current text until all inputs are available.
                if (values.Any(v => v == DependencyProperty.UnsetValue))
                {
                    return Binding.DoNothing;
                }

                System.Reflection.PropertyInfo r_propertyInfo = null;

                if (values[0] == null)
                {
                    return Binding.DoNothing;
                }

                object r_value = null;
                Output_movement_vehicle_od_mc vehMovODMC = null;


                if (values[1] == null)
                {
                    return Binding.DoNothing;
                }

                // values[3] must be a boxed int when present, otherwise the cast throws and the
                // catch returns DoNothing.
                if (Enumerable.Count(values) > 3 && (int)values[3] != 0)
                {
                    Output_movement_vehicle_od output_od = values[0] as Output_movement_vehicle_od;

                    if (output_od == null)
                    {
                        return Binding.DoNothing;
                    }

                    int mcClass = (int)values[3];
                    // Takes the first entry whose MC class matches the selection.
                    vehMovODMC = output_od.SortedExistingOutputMovVehODMCs.FirstOrDefault(s => s.MC_class == mcClass);

                    //Generic properties like delay, queue, stops, etc
                    if (vehMovODMC is null)
                    {
                        return "NA";
                    }
                    // The property is looked up by name on the entry's runtime type, so values[1]
                    // must match a public property name exactly.
                    r_propertyInfo = vehMovODMC.GetType().GetProperty((string)values[1]);
                    if (r_propertyInfo == null)
                    {
                        return Binding.DoNothing;
                    }
                    r_value = r_propertyInfo.GetValue(vehMovODMC, null);
                }
                else
                {
                    r_propertyInfo = values[0].GetType().GetProperty((string)values[1]);
                    if (r_propertyInfo == null)
                    {
                        return Binding.DoNothing;
                    }
                    r_value = r_propertyInfo.GetValue(values[0], null);
                }

                // Both queue storage ratio properties must be floats for this cast to succeed; a
                // value below -1 is shown as "-".
                if (((string)values[1] == "Queue_storage_ratio_avg" || (string)values[1] == "Queue_storage_ratio_percentile") && (float)r_value < -1)
                {
                    return "-";
                }

                // check for ODMC with zero volume
                if (vehMovODMC != null && Enumerable.Count(values) == 5)
                {
                    bool zeroVolume = false;

                    if (values[4] is Site)
                    {
                        // For a Site, the volume comes from the entry's own site scenario, not
                        // from the object in values[4], which only picks the branch.
                        var siteVolumeBin = vehMovODMC.MovVehOD.Site.SelectedSiteScenario.SelectedVolumeBin;

                        if (siteVolumeBin != null)
                        {
                            // A selected volume bin takes precedence over the movement's base
                            // volume.
                            zeroVolume = vehMovODMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(siteVolumeBin).Volume == 0;
                        }
                        else
                        {
                            zeroVolume = vehMovODMC.MovVehODMC.Volume == 0;
                        }
                    }
                    else if (values[4] is NetworkSite)
                    {
                        var networkSite = values[4] as NetworkSite;
                        var volumeBin = networkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(networkSite).SelectedVolumeBin;

                        if (volumeBin != null)
                        {
                            // Finds the bin's OD movement with the same origin and destination as
                            // this entry.
                            var siteVolumeMovVehOD = volumeBin.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == vehMovODMC.MovVehOD.Origin && m.Destination == vehMovODMC.MovVehOD.Destination);

                            if (siteVolumeMovVehOD is not null)
                            {
                                // If no MC entry in the bin matches the class, reading Volume
                                // throws and the catch returns DoNothing.
                                zeroVolume = siteVolumeMovVehOD.SortedMovVehODMCs.FirstOrDefault(m => m.MCClass == vehMovODMC.MovVehODMC.Movement_class.MC_class).Volume == 0;
                            }
                        }
                        else
                        {
                            zeroVolume = vehMovODMC.MovVehODMC.Volume == 0;
                        }
                    }

                    if (zeroVolume)
                    {
                        return "-";
                    }
                }

                // values[2] is a composite format string with the value as argument {0}, e.g.
                // "{0:F1}" turns 3.456 into "3.5".
                if (!string.IsNullOrEmpty(values[2] as string))
                {
                    r_object = string.Format(values[2] as string, r_value);
                }
                else
                {
                    // A null property value makes ToString throw, so the catch returns DoNothing.
                    r_object = r_value.ToString();
                }
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
            return r_object;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way; any binding that tries to write back through it raises
            // this exception.
            throw new NotSupportedException();
        }
        #endregion
    }
    #endregion
}
