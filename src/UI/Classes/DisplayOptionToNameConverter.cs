/*
 * Maps a numeric movement-flows display option to its localized dialog label for WPF bindings,
 * choosing one of three application resource keys by number.
 */
using AlroVex.SI.Graphics.Layout;
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

    public class DisplayOptionToNameConverter : IValueConverter
    {
        #region code
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        	// Only 1, 2 and 5 have labels; any other number, such as 3 or 4, yields an empty
        	// string, while a listed number whose resource is missing yields null from
        	// TryFindResource.
        	switch ((int)value)
        	{
                case 1:
                    return Application.Current.TryFindResource("dialogMovementFlowsArrivalOption");
                    
                case 2:
                    return Application.Current.TryFindResource("dialogMovementFlowsDemandOption");

                case 5:
                    return Application.Current.TryFindResource("dialogMovementFlowsInputOption");

                default:
                    return "";

            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion code
    }
