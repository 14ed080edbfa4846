/*
 * Finds the relevant site display, reads its current selection, and highlights a leg only when
 * that selection is a vehicle origin-destination movement starting from it.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Switch to the 'selected' template if data item matches the current selection of the Site Display
    /// </summary>
    public class SiteDisplaySelectedMovementTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _StandardTemplate;
        public DataTemplate StandardTemplate { get => _StandardTemplate; set => _StandardTemplate = value; }

        private DataTemplate _SelectedTemplate;
        public DataTemplate SelectedTemplate { get => _SelectedTemplate; set => _SelectedTemplate = value; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is used when it is itself a SiteDisplay. Otherwise the Display
            // property is used, and it must be set for highlighting to happen.
            UI.Controls.SiteDisplay display = container as UI.Controls.SiteDisplay ?? Display;

            // A missing display, or any selection that is not a vehicle movement, matches no case
            // and falls through to StandardTemplate.
            switch (display?.Selection)
            {
                case SI.Data.Movement_vehicle_od mv:
                    // The item must be a Leg or null here, because the cast is not guarded by a
                    // type check.
                    if (mv.OriginLeg == (SI.Data.Leg)item)
                        return SelectedTemplate;
                    break;
            }

            return StandardTemplate;
        }

        private UI.Controls.SiteDisplay _Display;
        public UI.Controls.SiteDisplay Display { get => _Display; set => _Display = value; }
    }
}
