/*
 * Sums a float property, named by the converter parameter, over every item of a bound list, or
 * reads that property from a single bound object. The property is found by reflection on the
 * runtime type of the first item or of the object.
 */
using AlroVex.SI.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    public class GroupedItemsToSumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IList list = value as IList;
            object valueObj = value;
            string prop = parameter as string;

            // Without a property name there is nothing to read, so nothing is returned.
            if (prop == null)
                return null;

            //sum all selected values from the property
            if (list != null && list.Count > 0)
            {
                PropertyInfo propertyInfo = list[0].GetType().GetProperty(prop);
                float sum = 0;

                if (propertyInfo != null)
                {
                    foreach (var item in list)
                    {
                        // The cast needs the property to hold a float; items 1.5 and 2 give 3.5.
                        sum = sum + (float)propertyInfo.GetValue(item);
                    }
                }
                // If the first item lacks the property, this returns 0.
                return sum;
            }
            //return original value if there is only one or no selection
            else if (valueObj != null)
            {
                // An empty list also lands here, and the property is looked up on the list itself.
                PropertyInfo propertyInfo = valueObj.GetType().GetProperty(prop);

                if (propertyInfo != null)
                {
                    return (float)propertyInfo.GetValue(valueObj);
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }



}
