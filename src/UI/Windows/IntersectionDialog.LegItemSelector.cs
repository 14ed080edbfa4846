/*
 * Handles the intersection dialog's leg menu and site category controls. selectorLegItem_Unchecked
 * saves the tag of the menu item being left into previous_leg_geometry, and selectorLegItem_Click
 * then validates the newly selected geometry. On a rejected change, the click handler writes that
 * saved value back to the selected leg. When the site is used in a network or has non-local
 * scenarios, the preview handler swallows mouse presses and warns. The category handlers pick a
 * category from a dialog or append a new uniquely named one to the user settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows
{
    public partial class IntersectionDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog, IComponentConnector
    {
        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, so each rejected change
        /// shows one warning. Every path, accepted or rejected, ends by resetting the selected
        /// index.
        /// </summary>
        private void selectorLegItem_Click(object sender, RoutedEventArgs e)
        {
            var selected = selectorIntersection.SelectedIndex;
            var menuItem = sender as MenuItem;
            var okay = true;

            if (Site.IsUsedInNetwork || Site.HasNonLocalScenarios)
            {
                // Leg geometry can't be changed here, so restore the previous one
                Leg legBlocked = selectorIntersection.SelectedItem as Leg;

                // A value of -1 means no earlier geometry was captured, so there is nothing to
                // write back.
                if (legBlocked != null && previous_leg_geometry != -1)
                {
                    legBlocked.LegGeometry = previous_leg_geometry;

                    // The same adjustment appears in all three branches: a leg with geometry 3
                    // whose exit distance is not user-set gets its approach distance copied in.
                    // The exit distance is then flagged as user-set, so later passes leave it
                    // alone.
                    if (legBlocked.LegGeometry == 3 && !legBlocked.Exit_distance_user)
                    {
                        legBlocked.Exit_distance_user = true;
                        legBlocked.Exit_distance = legBlocked.Approach_distance;
                    }

                    selectorIntersection.RefreshOutlineLegs();
                    CreateLayoutSite();
                }

                if (Site.IsUsedInNetwork)
                    ShowWarningMessage(TryFindResource("dialogtextIntersectionLegGeometryBlocked_Note") as string);

                if (Site.HasNonLocalScenarios)
                    ShowWarningMessage(TryFindResource("dialogtextIntersectionLegGeometryBlockedScenario_Note") as string);
            }
            else
            {
                if (Site.IsFreeway)
                {
                    Leg legFreeway = selectorIntersection.SelectedItem as Leg;

                    // For a freeway-aligned leg, only the choice whose tag parses to 0 is refused.
                    // Any other choice for that leg passes this block.
                    if (legFreeway != null && legFreeway.IsFreewayAlignedLeg)
                    {
                        var tag = -1;

                        if (menuItem != null)
                            Int32.TryParse(menuItem.Tag as string, out tag);

                        // Can't delete a Freeway-aligned leg
                        if (tag == 0)
                        {
                            okay = false;
                            ShowWarningMessage(TryFindResource("msgboxtextDeleteFreewayLegWarning") as string);
                        }
                    }
                    else if (legFreeway != null && legFreeway.LegGeometry != 0)
                    {
                        // Only one ramp per approach is allowed
                        if ((legFreeway.NextLeg.LegGeometry != 0 && !legFreeway.NextLeg.IsFreewayAlignedLeg) ||
                            (legFreeway.PreviousLeg.LegGeometry != 0 && !legFreeway.PreviousLeg.IsFreewayAlignedLeg))
                        {
                            // For a non-aligned leg with geometry other than 0, the change is
                            // refused if either neighbouring leg is also non-aligned with non-zero
                            // geometry. For example, geometries 2, 3, 0 with the middle one
                            // selected fail because the previous leg has geometry 2.
                            okay = false;
                            ShowWarningMessage(TryFindResource("msgboxtextOneRampPerApproachWarning") as string);
                        }
                    }
                }

                // These checks run over all legs of SiteInternal, not only the selected one. At
                // least one leg must have geometry 1 or 2, and at least one must have geometry 1
                // or 3.
                if (okay && !SiteInternal.Legs.Any(l => l.LegGeometry == 1 || l.LegGeometry == 2))
                {
                    okay = false;
                    ShowWarningMessage(TryFindResource("msgboxtextWarningNoApproachLeg") as string);
                }

                if (okay && !SiteInternal.Legs.Any(l => l.LegGeometry == 1 || l.LegGeometry == 3))
                {
                    okay = false;
                    ShowWarningMessage(TryFindResource("msgboxtextWarningNoExitLeg") as string);
                }

                if (okay)
                {
                    // The default minimum is two legs with non-zero geometry, and SPUI or AWS
                    // sites need three. If a site is both, the AWS message key is used because it
                    // is assigned last.
                    var validLegsCount = 2;
                    string messageBoxItem = "msgboxtextDeleteLegWarning";

                    if (Site.IsSPUI)
                    {
                        validLegsCount = 3;
                        messageBoxItem = "msgboxtextSPUIWrongLegsCount";
                    }

                    if (Site.IsAWS)
                    {
                        validLegsCount = 3;
                        messageBoxItem = "msgboxtextAWSCWrongLegsCount";
                    }

                    // Example: geometries 1, 0, 0, 3 give a count of 2. That passes on an ordinary
                    // site but fails on an SPUI or AWS site.
                    if (SiteInternal.Legs.Count(l => l.LegGeometry != 0) < validLegsCount)
                    {
                        okay = false;
                        ShowWarningMessage(TryFindResource(messageBoxItem) as string);
                    }
                }

                Leg leg = selectorIntersection.SelectedItem as Leg;

                if (okay)
                {
                    if (leg != null && leg.LegGeometry == 3 && !leg.Exit_distance_user)
                    {
                        leg.Exit_distance_user = true;
                        leg.Exit_distance = leg.Approach_distance;
                    }

                    selectorIntersection.RefreshOutlineLegs();
                    CreateLayoutSite();

                    if (!DialogEdited)
                        DialogEdited = true;
                }
                else if (leg != null && previous_leg_geometry != -1)
                {
                    // Change was rejected, so restore the previous leg geometry
                    leg.LegGeometry = previous_leg_geometry;

                    if (leg.LegGeometry == 3 && !leg.Exit_distance_user)
                    {
                        leg.Exit_distance_user = true;
                        leg.Exit_distance = leg.Approach_distance;
                    }

                    selectorIntersection.RefreshOutlineLegs();
                    CreateLayoutSite();
                }
            }

            // Do this to tell the dialog to refresh itself
            selectorIntersection.SelectedIndex = selected;
        }

        /// <summary>
        /// Only records a value while a leg is selected, so a stale geometry from another selection
        /// is not overwritten.
        /// </summary>
        private void selectorLegItem_Unchecked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            
            if (menuItem == null || !(selectorIntersection.SelectedItem is Leg))
                return;

            Int32.TryParse(menuItem.Tag as string, out previous_leg_geometry);
        }

        /// <summary>
        /// Marking the event handled stops the press from reaching the menu item. On blocked sites
        /// the geometry therefore does not change by mouse, and only the warnings appear.
        /// </summary>
        private void selectorLegItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Site.IsUsedInNetwork && !Site.HasNonLocalScenarios)
                return;

            if (Site.IsUsedInNetwork)
                ShowWarningMessage(TryFindResource("dialogtextIntersectionLegGeometryBlocked_Note") as string);

            if (Site.HasNonLocalScenarios)
                ShowWarningMessage(TryFindResource("dialogtextIntersectionLegGeometryBlockedScenario_Note") as string);

            e.Handled = true;
        }

        private void btnSelectCategory_Click(object sender, RoutedEventArgs e)
        {
            var categoryDialog = new SelectCategoryDialog(Site.Category);

            var result = categoryDialog.ShowDialog();

            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (result != true)
                return;

            object selectedItem = categoryDialog.listBoxCategories.SelectedItem;

            // If nothing or a non-Category item is selected, the site's category and the edited
            // flag stay unchanged.
            if (selectedItem is Category)
            {
                Site.Category = (selectedItem as Category).Name;

                if (!DialogEdited)
                    DialogEdited = true;
            }
        }

        private void commandAddCategory_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The working list is a copy of the sorted categories. Position equals its count
            // before the add, so the new category goes at the end, e.g. position 4 after four
            // existing ones.
            var lstCategories = UserSettingsManager.SortedCategories.ToList();

            var category = new Category
            {
                Name = txtBoxCategory.Text,
                Position = lstCategories.Count
            };
            lstCategories.Add(category);

            UserSettingsManager.UpdateCategories(lstCategories);
        }

        private void commandAddCategory_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicates are found case-insensitively by upper-casing both sides, so "Rural" is
            // refused when "RURAL" exists. Empty text also disables the command, and the button is
            // dimmed to match.
            if (txtBoxCategory.Text != "" && !UserSettingsManager.SortedCategories.Select(s => s.Name.ToUpper()).Contains(txtBoxCategory.Text.ToUpper()))
            {
                e.CanExecute = true;
                btnAddCategory.Opacity = 1;
            }
            else
            {
                e.CanExecute = false;
                btnAddCategory.Opacity = 0.4;
            }
        }
    }
}
