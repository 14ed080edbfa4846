using System.Linq;
using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a <see cref="SiteBasedSelector"/> control for roundabout metering in the site definition.
    /// </summary>
    public class RoundaboutMeteringSelector : SiteBasedSelector
    {
        /// <summary>
        /// Initialises one-time characteristics.
        /// </summary>
        static RoundaboutMeteringSelector()
        {
            // The theme can then supply a style keyed to this type instead of the
            // SiteBasedSelector one.
            DefaultStyleKeyProperty.OverrideMetadata(
                                                     forType: typeof (RoundaboutMeteringSelector),
                                                     typeMetadata:
                                                     new FrameworkPropertyMetadata(defaultValue:
                                                                                   typeof (RoundaboutMeteringSelector)));
        }

        /// <summary>
        /// Clicking a detector makes its leg the site's only controlling leg, and clicking a signal
        /// makes it the only metered leg. Clicks on other elements change nothing.
        /// </summary>
        protected override void OnSelectorElementClicked(RoutedEventArgs e)
        {
            base.OnSelectorElementClicked(e);

            var element = e.Source as SelectorElement;

            // Elements not bound to a Leg are ignored.
            var leg = element.DataContext as Leg;

            if (leg == null)
            {
                return;
            }

            var roundaboutInfo = leg.LegRoundabout;

            if (element is RoundaboutMeteringDetector)
            {
                // Clicking the current controlling leg again returns before the event, so no
                // add/delete notification fires when nothing changed.
                if (roundaboutInfo.Is_controlling)
                {
                    return;
                }

                //Try to ensure that one and only one roundabout leg is the controlling leg.
                //Set all IsControlling = false, then make True for the selected leg

                Site.Legs.SelectMany(l => l.Leg_roundabouts)
                    .Where(lr => lr.Is_controlling).ToList()
                    .ForEach(a => { a.Is_controlling = false; });

                // This is set after the clearing pass so the clicked leg ends as the one flagged.
                roundaboutInfo.Is_controlling = true;

                if (roundaboutInfo.Is_metered)
                {
                    Site.ResetMeteredLeg(leg);
                }

                base.RaiseEvent(new RoutedEventArgs(SelectableItemsAddDeleteEvent));
            }
            else if (element is RoundaboutMeteringSignal)
            {
                if (roundaboutInfo.Is_metered)
                {
                    return;
                }

                //Try to ensure that one and only one roundabout leg is the metered leg.
                //Set all IsMetered = false, then make True for the selected leg

                Site.Legs.SelectMany(l => l.Leg_roundabouts)
                    .Where(lr => lr.Is_metered).ToList()
                    .ForEach(a => { a.Is_metered = false; });

                roundaboutInfo.Is_metered = true;

                if (roundaboutInfo.Is_controlling)
                {
                    Site.ResetControllingLeg(leg);
                }

                base.RaiseEvent(new RoutedEventArgs(SelectableItemsAddDeleteEvent));
            }
        }
    }
}
