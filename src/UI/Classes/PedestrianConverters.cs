/*
 * Two one-way WPF converters turn a bound Leg into note text for pedestrian crossing dialogs. Both
 * work out the same "not allowed" condition from the leg's site type and main crossing type. The
 * first builds a note from localized resource strings, with a blank line between messages. The
 * second either clears its note or formats a volume-data message from the site's peak flow period
 * and hours per year. Input that is not a Leg returns Binding.DoNothing, so the target keeps its
 * current value, and ConvertBack throws in both converters.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class PedCrossingBlockNoteConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Binding.DoNothing;

            var leg = value as Leg;
            // A non-null value of another type is also ignored, so only a Leg can produce text.
            if (leg == null) return Binding.DoNothing;

            var txt = "";

            var site = leg.Site;
            var sitetype = site.Sitetype;

            // A crossing on both sides of the main road counts as not allowed only for roundabout
            // or custom site types; other site types never get this note.
            var notAllowed = (sitetype == enumSIIntersectionTypes.ROUNDABOUT || sitetype == enumSIIntersectionTypes.CUSTOM)
                && leg.PedMainCrossingType == CrossingTypes.Bothsides;
            if (notAllowed)
                txt = AddText(txt, Application.Current.TryFindResource("dialogtextPedMovDialogNotePedCrossingNotAllowed") as string);

            if (site.IsRoundabout)
                txt = AddText(txt, Application.Current.TryFindResource("dialogtextPedMovRoundaboutPedestrianNote") as string);

            // The staged-crossing note is added only when neither earlier note applies, so it
            // never appears next to them.
            if (!leg.IsPedStagingPossible && !notAllowed && !site.IsRoundabout)
                txt = AddText(txt, Application.Current.TryFindResource("dialogtextPedMovDialogNoteStagedCrossingBlocked") as string);

            // Returns an empty string when no condition holds, which clears any note shown
            // earlier.
            return txt;
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        // Add a text message to an existing text, or if it is empty, just return the text message
        private string AddText(string result, string text)
        {
            // For result "A" and text "B" this gives "A", two newlines, then "B", which is a blank
            // line between messages. A null result counts as empty.
            return string.IsNullOrEmpty(result) ? text : $"{result}{Environment.NewLine}{Environment.NewLine}{text}";
        }
    }

    public class PedCrossingVolumeDataBlockNoteConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Binding.DoNothing;

            var leg = value as Leg;
            if (leg == null) return Binding.DoNothing;

            var site = leg.Site;
            var sitetype = site.Sitetype;

            var notAllowed = (sitetype == enumSIIntersectionTypes.ROUNDABOUT || sitetype == enumSIIntersectionTypes.CUSTOM)
                && leg.PedMainCrossingType == CrossingTypes.Bothsides;
            // Returns an empty string instead of Binding.DoNothing so that a note already shown is
            // cleared.
            if (notAllowed) return "";

            // The resource's {0} placeholder receives the peak flow period and {1} receives the
            // model setting's hours per year.
            return string.Format(Application.Current.TryFindResource(
                "dialogtextSiteParametersNetworkParametersThatOverrideSiteDataNote_VolumeDataPed") as string,
                site.Peakflowperiod, site.ModelSetting.Hours_per_year);
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
