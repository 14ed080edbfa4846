using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    //This converter takes two boolean values and returns true only if the receiving entry is combined and the second value is false.
    //This is used to control the positioning and display of the caption and % for U-Turn Out entries in the InternalView.ArterialUserControl. 

    public class ArterialSegmentUturnConverter : IMultiValueConverter
        {

       
            /// <summary>
            /// Expects at least two bound bools: whether the entry is combined, then a flag that
            /// suppresses the display.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
            // A non-bool bound value makes the casts below throw.
            bool combined;
                //Check if any of the bound values are equal to UnsetValue. This occurs while the series of model entries is being built. Eventually, when the model is fully established, UnsetValue will be overwritten and no UnsetValue will be present in the following calculations: 
                if (values.Any(v => v == DependencyProperty.UnsetValue))
                    return false;
                else
                {
                    //Unpack the bool representing whether this leg entry is combined.
                    combined = (bool)values[0];

                    //If the second value is set, nothing is shown.
                    if ((bool)values[1])
                    {
                        // The suppressing flag wins over the combined state, so true, true gives
                        // false.
                        return false;
                    }

                    //Otherwise show only when the entry is combined.
                    return combined;
                }
            }

            /// <summary>
            /// One-way only; the display flags are never written back.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
