/*
 * Checks and reacts to edits in the intersection dialog. DoValidateChanges runs its site checks in
 * a fixed order, shows one message for the first check that fails and returns false, or returns
 * true once all pass. The Loaded handler sets focus, sizes the template's root grid and picks a
 * help topic by site kind. F2 and geometry-change handlers move between intersections or rebuild
 * the layout. A helper collects effected ODs from the low angle slip destinations on a leg's
 * approach lanes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Dialog for editing the intersection of a site
    /// </summary>
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        #region Instance methods


        /// <summary>
        /// Adds the effected ODs for every low angle slip destination
        /// defined on the approach lanes of a leg.
        /// </summary>
        private void DetectEffectedODs_DeletingLowAngleSlip(HashSet<EffectedOD> effectedODs, Leg dbLeg, int rotation)
        {
            // Any exception thrown while the lanes are enumerated or ODs are added is swallowed.
            // ODs already added to the set before the failure stay in it.
            try
            {
                // The query is deferred, so it is only run by the foreach below, inside the try.
                // Lanes whose LowAngleSlipDestination is null are skipped.
                var legLowAngleDestinations = from l in dbLeg.ApproachLanes
                                              select l.LaneApproach.LowAngleSlipDestination into d
                                              where d != null
                                              select d;
                
                foreach (var laneDestinationAllowed in legLowAngleDestinations)
                {
                    AddEffectedODsByDestination(effectedODs, (int)laneDestinationAllowed.Value, rotation);
                }
            }
            catch
            {
                // No Low Angle Slip set
            }
        }

        /// <summary>
        /// Returns false on the first failing check, after showing its message. Site-level rules
        /// are checked before HasInputError, so a site error is reported ahead of control binding
        /// errors.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            try 
            {
                // A failed id check is reported through the exception's message.
                Site.ValidateIntersectionid();
            }
            catch (Exception ex) 
            {
                DoNotShowAgainMsgDialog messageDialog = null;
                // The message box shows only an OK button, with no icon. The "do not show again"
                // checkbox is hidden below, so the error is shown every time.
                messageDialog = new DoNotShowAgainMsgDialog(ex.Message) { ShowYesButton = false, ShowNoButton = false, ShowOKButton = true, IconVisibility = Visibility.Collapsed };
                messageDialog.checkboxDoNotShowAgain.Visibility = Visibility.Collapsed;
                messageDialog.Title = Application.Current.TryFindResource("msgboxtextErrorCaption") as string;
                messageDialog.Owner = this;
                messageDialog.ShowDialog();
                return false;
            }

            // This blank check runs only after ValidateIntersectionid has passed without throwing.
            if (Site.Intersectionid == "")
            {
                ShowErrorMessage("Blank Site ID is not allowed.");
                return false;
            }

            // Approach control checks
            if (Site.IsSignControlled)
            {
                // Positions with LegGeometry 0 have no leg and are skipped. Every leg in use must
                // have an approach control of 1 to 4.
                foreach (var leg in SiteInternal.SortedLegs.Where(l => l.LegGeometry != 0))
                {
                    switch (leg.Approach_control)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        {
                            break;
                        }

                        // NOT VALID
                        default:
                        {
                            // The message's first placeholder gets the resource looked up from the
                            // leg's orientation name. For example, orientation North looks up
                            // "enumLegOrientation_North".
                            string msg = TryFindResource("stringFormat_Error_ApproachControlNotSet") as string;
                            ShowErrorMessage(string.Format(msg,
                                TryFindResource("enumLegOrientation_" + leg.Orientation.ToString())));
                            return false;
                        }
                    }
                }
            }

            // A freeway site needs at least 3 legs in use. A one-way freeway also allows at most
            // 3, so 4 legs in use fails the second check.
            if (Site.IsFreewayWithRamps)
            {
                /*
                 * Check the freeway sites
                 */
                if (SiteInternal.SortedLegs.Count(l => l.LegGeometry != 0) < 3)
                {
                    ShowErrorMessage(TryFindResource("stringFormat_Error_NoRampGeometrySet") as string);
                    return false;
                }

                if (Site.Sitetype == enumSIIntersectionTypes.OneWayFreeway && SiteInternal.SortedLegs.Count(l => l.LegGeometry != 0) > 3)
                {
                    ShowErrorMessage(TryFindResource("stringFormat_Error_TooManyRampsForOneWayFreeway") as string);
                    return false;
                }
            }

            // Check for segment validity
            if (Site.IsSegment)
            {
                // A segment's legs must be all two-way (LegGeometry 1) or all one-way (2 or 3); a
                // mix of both is rejected. The positions with no leg (0) are left out.
                if (SiteInternal.Legs.Any(l => l.LegGeometry == 1) && SiteInternal.Legs.Any(l => l.LegGeometry > 1))
                {
                    ShowErrorMessage(TryFindResource("msgboxtextWarningSegmentWithTwoWayAndOneWay") as string);
                    return false;
                }
            }

            // A turbo roundabout needs 3 or 4 legs in use, so 2 or 5 fail.
            if (Site.Sitetype == enumSIIntersectionTypes.Turbo_roundabout)
            {
                // verify roundabout leg count 
                if (SiteInternal.SortedLegs.Count(l => l.LegGeometry != 0) < 3 || SiteInternal.SortedLegs.Count(l => l.LegGeometry != 0) > 4)
                {
                    ShowErrorMessage(TryFindResource("msgboxtextTurboRoundaboutIncorrectNumberOfLegs") as string);
                    return false;
                }

                // adjacent legs must not both be in use
                if (SiteInternal.SortedLegs.Any(l => l.LegGeometry != 0 && l.NextLeg.LegGeometry != 0))
                {
                    // Reached when any leg in use has a NextLeg that is also in use.
                    ShowErrorMessage(TryFindResource("msgboxtextTurboRoundabout45DegreeLeg") as string);
                    return false;
                }
            }

            // Runs last, after all site rules have passed.
            if (HasInputError(this))
            {
                return false;
            }

            return true;
        }


        #endregion

        #region Events

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            textboxSiteName.Focus();

            // The first column takes all remaining width, and the second is fixed at 5 pixels.
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);    // Get a handle on the root grid
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            // Segments and freeway sites are checked before turbo roundabouts. Other site types
            // keep whatever help string is already set.
            if (Site.IsSegment || Site.IsFreewayWithRamps)
            {
                HelpProvider.SetHelpString(this, "arterial_and_freeway_segments");
            }
            else if (Site.IsTurboRoundabout)
            {
                HelpProvider.SetHelpString(this, "turbo_roundabout");
            }
        }

        private void dialog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Navigation is blocked while any control has an input error, so the user cannot move
            // away from invalid input with F2.
            if (e.Key == System.Windows.Input.Key.F2 && !HasInputError(this))    // Return true if a control is in error or a binding error in any control
            {
                // Shift+F2 moves to the previous intersection and F2 alone to the next one.
                if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Shift)
                {
                    selectorIntersection.MoveToPrevious();
                }
                else
                {
                    selectorIntersection.MoveToNext();
                }
            }
        }
        #endregion

        private void selectorIntersection_IntersectionGeometryChanged(object sender, RoutedEventArgs e)
        {
            // Whatever its earlier value, DialogEdited ends up true.
            switch (DialogEdited)
            {
                case false:
                    DialogEdited = true;
                    break;
                case true:
                    break;
            }
            // The layout site is rebuilt on every geometry change.
            CreateLayoutSite();
        }

    }
}
