/*
 * Drives the lane-configuration side of the geometry dialog. On load it fills the movement-class
 * filter comboboxes, builds the colour-picker palettes and the set of lane colours in use, and
 * highlights the current leg item. F2 steps lane by lane through the legs. The movement-class
 * filter sets Site.CurrentMC and tells the approach lanes to refresh. The dialog's Site,
 * AvailableColours, StandardColours and SiteColours are shared by these handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog {
        /// <summary>
        /// Adds one entry from each leg that has an approach lane to dest; the set decides repeats
        /// by EffectedOD's own equality.
        /// </summary>
        private void AddEffectedODsByDestination(HashSet<EffectedOD> effectedODs, enumSILegOrientations dest) {
            foreach(var l in Site.Legs.Where(l => l.HasApproachLane))
                effectedODs.Add(new EffectedOD { Origin = l.Orientation, Destination = dest });
        }

        private void showErrorMessage(string msg) {
            System.Windows.MessageBox.Show(
                msg,
                TryFindResource("msgboxtextLaneConfigErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// True only when the user presses OK; Cancel or closing the box gives false.
        /// </summary>
        private bool showWarningMessage(string msg) {
            return System.Windows.MessageBox.Show(
                msg,
                TryFindResource("msgboxtextLaneConfigWarningCaption") as string,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Exclamation) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Each combobox gets an "all classes" entry at index 0, then one display name per included
        /// movement class; the first takes that entry from a resource, the second uses a fixed
        /// English string.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e) {
            comboboxShowByMC.Items.Clear();
            comboboxShowByMC.Items.Add(TryFindResource("stringAllMovementClasses") as string);
            foreach (var mc in Site.IncludedMovementClasses)
                comboboxShowByMC.Items.Add(mc.Name_ForDisplay);

            comboboxShowLaneDataByMC.Items.Clear();
            comboboxShowLaneDataByMC.Items.Add("All Movement Classes");
            foreach (var mc in Site.IncludedMovementClasses)
                comboboxShowLaneDataByMC.Items.Add(mc.Name_ForDisplay);

            UpdateSiteColours();

            Site.CurrentLegItems_ForHighlight = new Leg_item[] { Site.CurrentLeg.CurrentLegItem };
        }

        /// <summary>
        /// Both resources are expected to be Color arrays; each colour becomes an unnamed
        /// ColorItem.
        /// </summary>
        private void SetupColourPickerColours() {
            AvailableColours = new ObservableCollection<ColorItem>(
                from Color c in (Color[])TryFindResource("ColorPickerThemeColours")
                select new ColorItem(c, ""));

            StandardColours = new ObservableCollection<ColorItem>(
                from Color c in (Color[])TryFindResource("ColourPickerStandardColours")
                select new ColorItem(c, ""));
        }

        /// <summary>
        /// The palettes are built only while either is still null, so later calls only rebuild
        /// SiteColours.
        /// </summary>
        private void UpdateSiteColours() {
            var intToColour = new IntToColorConverter();
            if (AvailableColours == null || StandardColours == null)
                SetupColourPickerColours();

            // Lanes with configuration R contribute Segment1 and Segment2 colours, other lanes
            // only Segment0; Distinct runs on the raw values before conversion, so lanes coloured
            // A, A and an R lane with A and B yield just A and B.
            if (Site == null) SiteColours = new ObservableCollection<ColorItem>();
                else SiteColours = new ObservableCollection<ColorItem>(
                    (from l in Site.Legs
                     from la in l.Lanes
                     from ci in la.LaneConfiguration == enumSILaneConfigurations.R 
                    ? new[] { la.Segment1.Colour, la.Segment2.Colour } 
                    : new[] { la.Segment0.Colour }
                     select ci).Distinct().Select(ci => intToColour.Convert(ci, typeof(ColorItem), null, System.Threading.Thread.CurrentThread.CurrentUICulture) as ColorItem));
        }

        /// <summary>
        /// Ctrl+F2 steps backward; F2 with no modifier or any other combination steps forward, and
        /// nothing happens while the dialog has an input error.
        /// </summary>
        private void dialog_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.F2)
                return;
            if (HasInputError(this))
                return;
            ChangeLaneSelection(Keyboard.Modifiers != ModifierKeys.Control);
        }

        /// <summary>
        /// Position is compared with the leg's sorted item count: on a leg with 3 items, Position 2
        /// moves to the next leg's first lane, and Position 0 backward moves to the previous leg's
        /// last lane.
        /// </summary>
        private void ChangeLaneSelection(bool forward) {
            var item = selectorLane.SelectedItem as Leg_item;
            if (forward) {
                if (item.Position == item.Leg.SortedLegItems.Count() - 1) {
                    selectorLeg.MoveToNext();
                    selectorLane.MoveToFirst();
                } else
                    selectorLane.MoveToNext();
            } else {
                if (item.Position == 0) {
                    selectorLeg.MoveToPrevious();
                    selectorLane.MoveToLast();
                } else
                    selectorLane.MoveToPrevious();
            }
        }

        /// <summary>
        /// Depth-first: each child is tested before its own descendants are searched, so the first
        /// match in that order is returned, or null.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild; 
                }
            }
            return null;
        }

        private void listboxMovementOD_UpdateSelection(Lane_approach LA)
        {
        }

        private void checkboxExists_Click(object sender, RoutedEventArgs e) {
            // Refreshes the list so a changed Exists flag shows at once.
            selectorLaneDisc.Items.Refresh();

            var li = selectorLaneDisc.SelectedItem as Leg_item;
            if (li == null) return;

            if (li.Lane != null)
                listboxMovementOD_UpdateSelection(li.Lane.LaneApproach);
        }

        /// <summary>
        /// The selection is matched by display name against the current version's classes; the
        /// "all" entry or a name missing there clears CurrentMC and shows every discipline.
        /// </summary>
        private void comboboxShowByMC_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (Site.CurrentVersionMovementClasses.Any(
                    mc => mc.Name_ForDisplay == comboboxShowByMC.SelectedItem as string)) {
                Site.CurrentMC = Site.CurrentVersionMovementClasses.FirstOrDefault(
                    mc => mc.Name_ForDisplay == comboboxShowByMC.SelectedItem as string);

                selectorLaneDisc.IsShowingCurrentMCDisciplineOnly = true;
            } else {
                Site.CurrentMC = null;
                selectorLaneDisc.IsShowingCurrentMCDisciplineOnly = false;
            }

            // The overflow-arrow selector receives the same display text as the filter.
            selectorOverflowArrow2.LaneDisciplineComboboxSelectedItem = comboboxShowByMC.SelectedItem as string;

            if (Site.CurrentLeg == null)
                return;

            // Each approach lane on the current leg is notified so its discipline display follows
            // the new filter.
            foreach (var la in Site.CurrentLeg.SortedApproachLanes)
                la.LaneApproach.NotifyLaneDisciplineChanged();
        }
    }
}
