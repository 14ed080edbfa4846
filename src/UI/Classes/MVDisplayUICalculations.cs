/*
 * WPF value converters for the movement display. The multi-value converters take a source object,
 * a property or method name, and sometimes a class index. They use reflection to read that
 * property or call that method, on either the movement or its record for the given class. The
 * single-value converters turn an integer code into a resource string found by key, and convert a
 * zoom slider value to text and back. When input is unset, missing or fails, the multi-value
 * converters return Binding.DoNothing, so the bound target keeps its current value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class MovementDisplayArrowColorConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        /// <summary>
        /// Converts value to another for display.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays Binding.DoNothing unless a branch assigns a value.
            object result = Binding.DoNothing;

      try

      {

        // Bindings that have not resolved yet supply DependencyProperty.UnsetValue, so nothing is
        // shown until every input is ready.
        if (values.Any(v => v == DependencyProperty.UnsetValue)) { return Binding.DoNothing; }

        if ((values[0] == null) || (values[1] == null)) { return Binding.DoNothing; }

        PropertyInfo prop;

        // values[0] is the source object, values[1] a property name, and the optional values[2] a
        // class index; with only two values the property is read straight from values[0].
        if (values.Count() < 3)
        {
          prop = values[0].GetType().GetProperty((string)values[1]);
          if (prop == null) { return Binding.DoNothing; }

          result = prop.GetValue(values[0], null);
        }
        else if ((int)values[2] == 0)
        {
          // For class 0, the source must be an Output_movement_vehicle_od; any other type returns
          // null rather than Binding.DoNothing.
          Output_movement_vehicle_od nextMov = values[0] as Output_movement_vehicle_od;

          if (nextMov == null) { return null; }

          // The name "TravelSpeedColorCode" is routed to the TravelSpeedColorCodeSiteOrNetwork
          // method instead of being read by reflection; any other name is read as a property.
          if ((string)values[1] == "TravelSpeedColorCode")
          {
            result = nextMov.TravelSpeedColorCodeSiteOrNetwork(nextMov, "TravelSpeedColorCodeSiteOrNetwork");
          }
          else
          {
            prop = values[0].GetType().GetProperty((string)values[1]);
            if (prop == null) { return Binding.DoNothing; }

            result = prop.GetValue(values[0], null);
          }
        }
        else
        {
          var currMov = values[0] as Output_movement_vehicle_od;

          if (currMov == null) { return Binding.DoNothing; }

          int mcClass = (int)values[2];

          // Finds the per-class record whose MC_class equals the requested class; if there are
          // several, FirstOrDefault takes the first in the sorted collection.
          Output_movement_vehicle_od_mc currMovODMC = currMov.SortedExistingOutputMovVehODMCs.FirstOrDefault(s => s.MC_class == mcClass);

          // A class with no record is drawn grey instead of being left unchanged.
          if (currMovODMC == null) { return UnsetColor(); }

          if ((string)values[1] == "TravelSpeedColorCode")
          {
            result = currMovODMC.TravelSpeedColorCodeSiteOrNetwork(currMovODMC, "TravelSpeedColorCodeSiteOrNetwork");
          }
          else
          {
            prop = currMovODMC.GetType().GetProperty((string)values[1]);
            if (prop == null) { return Binding.DoNothing; }

            // The volume test comes after the property lookup, so an unknown property name still
            // gives Binding.DoNothing even at zero volume; a known name at zero volume gives grey.
            if (currMovODMC.MovVehODMC.Volume == 0) { return UnsetColor(); }

            result = prop.GetValue(currMovODMC, null);
          }
        }
      }

      catch (Exception)
      {
        // Catches failed casts of values[1] to string or values[2] to int, and getter exceptions
        // wrapped by reflection, so the binding keeps its current value.
        return Binding.DoNothing;
      }
      return result;
    }


            /// <summary>
            /// Gets the brush used where no colour is set.
            /// </summary>
            static SolidColorBrush UnsetColor()
      {
        // Builds a new grey brush from the hex string on each call.
        return ((SolidColorBrush)new BrushConverter().ConvertFrom("#808080"));
      }


      #endregion

      #region IMultiValueConverter Members


      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
        // The binding is one-way only; converting back is not supported.
        throw new NotImplementedException();
      }

      #endregion
    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class MovementDisplayMCPropertyValueConverter : IMultiValueConverter
    {

      #region IMultiValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
        object result = Binding.DoNothing;

        try
        {

          if (values.Any(v => v == DependencyProperty.UnsetValue)) { return Binding.DoNothing; }

          // Expects four values: the class-0 source, the per-class source, the class index and the
          // property name; a null in any of them yields Binding.DoNothing.
          if ((values[0] == null) || (values[1] == null) || (values[2] == null) || (values[3] == null)) { return Binding.DoNothing; }

          // Both branches read the same property name, from values[0] for class 0 and from
          // values[1] for any other class.
          if ((int)values[2] == 0)
          {
            PropertyInfo prop = values[0].GetType().GetProperty((string)values[3]);

            if (prop == null) { return Binding.DoNothing; }

            result = prop.GetValue(values[0], null);
          }
          else
          {
            PropertyInfo prop2 = values[1].GetType().GetProperty((string)values[3]);

            if (prop2 == null) { return Binding.DoNothing; }

            result = prop2.GetValue(values[1], null);
          }


        }
        catch (Exception)
        {
          return Binding.DoNothing;
        }
        return result;
      }

      #endregion

      #region IMultiValueConverter Members


      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion
    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class SpeedEfficiencyArrowColorConverter : IMultiValueConverter
    {

      #region IMultiValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
        object result = Binding.DoNothing;

        try

        {

          // The null check on values[0] runs before the UnsetValue check, so a null first value
          // returns early either way.
          if (values[0] == null) { return Binding.DoNothing; }

          if (values.Any(v => v == DependencyProperty.UnsetValue)) { return Binding.DoNothing; }

          if (values[1] != null)
          {
            // values[1] names a public method on values[0], which is called with the whole values
            // array as its single argument, so the method must take one object[] parameter. A
            // missing method makes GetMethod return null, and the exception that follows is
            // caught. If values[1] is null, result stays Binding.DoNothing.
            result = (values[0].GetType().GetMethod((string)values[1]).Invoke(values[0], new object[] { values }));
          }

        }

        catch (Exception)
        {
          return Binding.DoNothing;
        }
        return result;
      }

      #endregion

      #region IMultiValueConverter Members


      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion
    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class TurnDesignationConverter : IValueConverter
    {
      #region IValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // Builds the resource key from a prefix plus the integer code, so 3 gives
        // "enumSITurnDesignationsLong_3"; TryFindResource returns null when no resource has that
        // key.
        return Application.Current.TryFindResource(string.Format("enumSITurnDesignationsLong_{0}", (int)value));
      }

      public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion

    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class ShortTurnDesignationConverter : IValueConverter
    {
      #region IValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter,
          CultureInfo culture)
      {
        // Same lookup with the short-designation prefix; a value that cannot unbox as int throws,
        // because nothing here catches it.
        return Application.Current.TryFindResource(string.Format("dialogtextDefDataTurnDesignation_{0}", (int)value));
      }

      public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion

    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class FuelEmissionNameConverter : IValueConverter
    {
      #region IValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // Maps the emission code to its display name the same way, by prefix plus integer code.
        return Application.Current.TryFindResource(string.Format("enumEmissions_{0}", (int)value));
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }

      #endregion

    }

    /// <summary>
    /// Converts value to another for display.
    /// </summary>
    public class ZoomSliderPercentConverter : IValueConverter
    {
      #region IValueConverter Members

      /// <summary>
      /// Converts value to another for display.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter,
          CultureInfo culture)
      {
        // value must be a boxed double; ToString formats with the current thread culture, not the
        // culture argument.
        double percent = (double)value;
        return percent.ToString();
      }

      /// <summary>
      /// Converts value from the display back to a number.
      /// </summary>
      public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
      {
        // Parses with the current thread culture. A non-string value becomes null and throws
        // ArgumentNullException, and text that is not a number throws FormatException; neither
        // exception is caught here.
        return double.Parse(value as string);
      }

      #endregion

    }
}
