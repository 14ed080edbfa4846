/*
 * Builds a layout leg for the intersection preview from one leg edited in the dialog, reusing lane
 * items from the matching stored site leg where both have the same side. The dialog leg's
 * orientation is rotated back to find that stored leg. Approach and exit items are then copied
 * (CopyLayoutApproach, CopyLayoutExit) or created (NewLayoutApproach, NewLayoutExit), with a
 * median island between them chosen by site type. Items are renumbered, and the result is a plain
 * or roundabout layout leg depending on Site.IsRoundabout.
 */
#region Using directives

using Microsoft.Win32;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

using SIGRAPHICS  = AlroVex.SI.Graphics;
using SILAYOUT    = AlroVex.SI.Graphics.Layout;
#endregion

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for IntersectionDialog.xaml
    /// </summary>
    public partial class IntersectionDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Returns a new layout leg and doesn't change the site; the only inputs are the dialog
        /// leg, the site and the selector's rotation.
        /// </summary>
        private SILAYOUT.Test.Mock.Leg GetLayoutLeg(AlroVex.SI.Data.Leg dialogLeg)
        {
            AlroVex.SI.Data.Leg? site_leg = null;
            var copy_approach = false;
            var copy_exit = false;
            var new_approach = false;
            var new_exit = false;
            List<SILAYOUT.Test.Mock.Leg_item> site_leg_items;
            float adjustment_for_chevron_island_to_reinstate_1000sout;
            enumSIIntersectionTypes dialog_intersection_type;
            int item_number = 0;
            SILAYOUT.Test.Mock.Leg_item layout_leg_item;
            Leg_roundabout site_leg_roundabout;
            enumSIOrientationShort site_leg_orientation;

            var rotation = -selectorIntersection.Rotation;
            while (rotation < 0)
            {
                rotation += 8;
            }

            var originalOrientation = Site.LegRemap(dialogLeg.Orientation, rotation % 8 * 45);
            // SingleOrDefault gives null when no stored leg has that orientation and throws if
            // more than one does.
            site_leg = Site.Legs.SingleOrDefault(ll => ll.Orientation == originalOrientation);

            if (site_leg != null)
            {
                // LegGeometry 1 carries both sides, 2 only the approach and 3 only the exit, so a
                // side is copied only when both the stored and the dialog leg have it.
                copy_approach = (site_leg.LegGeometry == 1 || site_leg.LegGeometry == 2)
                    && (dialogLeg.LegGeometry == 1 || dialogLeg.LegGeometry == 2);
                copy_exit = (site_leg.LegGeometry == 1 || site_leg.LegGeometry == 3)
                    && (dialogLeg.LegGeometry == 1 || dialogLeg.LegGeometry == 3);
            }

            // A side is created fresh only when the dialog leg has it and it can't be copied; with
            // no stored leg both sides are new.
            new_approach = !copy_approach && (dialogLeg.LegGeometry == 1 || dialogLeg.LegGeometry == 2);
            new_exit = !copy_exit && (dialogLeg.LegGeometry == 1 || dialogLeg.LegGeometry == 3);
            // Added to the width of the strip islands placed between approach and exit below.
            adjustment_for_chevron_island_to_reinstate_1000sout = 3.3f;

            // Both copy flags are true only when site_leg is non-null, which makes the
            // null-forgiving access below hold.
            if (copy_approach & copy_exit)
            {
                // Each stored item maps to its layout item as the approach and exit copies map
                // them (GetLayoutLegItem).
                site_leg_items = site_leg!.Leg_items
                    .OrderBy(li => li.Position)
                    .Select(li => GetLayoutLegItem(li))
                    .ToList();
            }
            else
            {
                // Items are appended left to right, so the order of the three steps below sets
                // their final positions.
                site_leg_items = new List<SILAYOUT.Test.Mock.Leg_item>();

                // lanes are added from left to right, so the side that comes first depends on the driving side
                if (Site.Driveonleft)
                {
                    if (copy_approach)
                    {
                        CopyLayoutApproach(site_leg, site_leg_items);
                    }
                    else if (new_approach)
                    {
                        NewLayoutApproach(dialogLeg, site_leg_items, adjustment_for_chevron_island_to_reinstate_1000sout);
                    }
                }
                else
                {
                    if (copy_exit)
                    {
                        CopyLayoutExit(site_leg, site_leg_items);
                    }
                    else if (new_exit)
                    {
                        NewLayoutExit(site_leg_items, adjustment_for_chevron_island_to_reinstate_1000sout);
                    }
                }

                // An island goes in only when the leg has both sides.
                if ((new_approach | copy_approach) && (new_exit | copy_exit))
                {
                    dialog_intersection_type = Site.Sitetype;

                    // Site types not listed here get no island.
                    switch (dialog_intersection_type)
                    {
                        // Strip island of length 500 with widths 2 and 2 + 3.3 = 5.3.
                        case enumSIIntersectionTypes.x100Split3way:
                            site_leg_items.Add(SIGRAPHICS.Layout.Test.Mock.Leg_item.StripIsland(500f, 2f, 2f + adjustment_for_chevron_island_to_reinstate_1000sout, false, null, enumSIFillStyles.Solid));
                            break;

                        case enumSIIntersectionTypes.x100split4way:
                        case enumSIIntersectionTypes.x100split4waystring:
                        case enumSIIntersectionTypes.x100split4waySkewed:
                            site_leg_items.Add(SIGRAPHICS.Layout.Test.Mock.Leg_item.SplitterIsland(0f, null, enumSIFillStyles.Solid));
                            break;

                        // Freeway-aligned legs get an even 24 and 24 island; other ramp legs get 2
                        // and 2 + 2 × 3.3 = 8.6.
                        case enumSIIntersectionTypes.x100FreewayRamp:
                            if (dialogLeg.IsFreewayAlignedLeg)
                            {
                                site_leg_items.Add(SIGRAPHICS.Layout.Test.Mock.Leg_item.StripIsland(500f, 24f, 24f, false, null, enumSIFillStyles.Solid));
                            }
                            else
                            {
                                site_leg_items.Add(SIGRAPHICS.Layout.Test.Mock.Leg_item.StripIsland(500f, 2f, 2f + adjustment_for_chevron_island_to_reinstate_1000sout * 2f, false, null, enumSIFillStyles.Solid));
                            }
                            break;
                    }
                }

                // Mirrors the first step, adding whichever side was not added before the island.
                if (Site.Driveonleft)
                {
                    if (copy_exit)
                    {
                        CopyLayoutExit(site_leg, site_leg_items);
                    }
                    else if (new_exit)
                    {
                        NewLayoutExit(site_leg_items, adjustment_for_chevron_island_to_reinstate_1000sout);
                    }
                }
                else
                {
                    if (copy_approach)
                    {
                        CopyLayoutApproach(site_leg, site_leg_items);
                    }
                    else if (new_approach)
                    {
                        NewLayoutApproach(dialogLeg, site_leg_items, adjustment_for_chevron_island_to_reinstate_1000sout);
                    }
                }
            }

            // approach lanes are numbered from the left, exit lanes from the right
            item_number = 0;
            // Position is reset to the list index, overriding any position carried over from
            // copied items.
            while (item_number < site_leg_items.Count)
            {
                layout_leg_item = site_leg_items[item_number];
                layout_leg_item.Position = item_number;

                if (layout_leg_item.Lane != null)
                {
                    if (layout_leg_item.Lane.IsApproachLane)
                    {
                        // Approach lane number is the count of approach lanes to its left, so for
                        // items A, A, island, E, E the approaches get 0 and 1.
                        layout_leg_item.Lane.Laneno = site_leg_items.Take(item_number).Count(li => li.Lane != null && li.Lane.IsApproachLane);
                    }
                    else
                    {
                        // Exit lane number counts exit lanes to its right, so in that example the
                        // exits get 1 and 0.
                        layout_leg_item.Lane.Laneno = site_leg_items.Skip(item_number + 1).Count(li => li.Lane != null && !li.Lane.IsApproachLane);
                    }
                }
                item_number++;
            }

            // Runs whenever the approach was copied, including the case where the whole stored leg
            // was reused.
            if (copy_approach)
            {
                FixLayoutDisciplines(site_leg_items);
            }

            // The short orientation enum supplies the leg's name string.
            site_leg_orientation = (enumSIOrientationShort)dialogLeg.Orientation;

            if (!Site.IsRoundabout)
            {
                // Without a stored leg the crossing type falls back to 1 and the slip and freeway
                // flags to false.
                return new SILAYOUT.Test.Mock.Leg(
                    site_leg_orientation.ToString(),
                    dialogLeg.Orientation,
                    (enumSIPedMovMainCrossingTypes)((site_leg != null) ? site_leg.PedMainCrossingType : 1),
                    site_leg_items,
                    (site_leg != null && site_leg.HasPedMov_Slip),
                    (site_leg != null && site_leg.IsFreewayAlignedLeg)
                )
                {
                    LayoutAngle = dialogLeg.LayoutAngle,
                };
            }

            // A stored leg's roundabout data is used as is; otherwise a default of two circulating
            // lanes with no user-set downstream count is built.
            if (site_leg != null)
            {
                site_leg_roundabout = site_leg.LegRoundabout;
            }
            else
            {
                site_leg_roundabout = new Leg_roundabout
                {
                    Num_circulating_lanes = 2,
                    Num_downstream_circulating_lanes_user = false,
                };
            }

            var orientation_str = site_leg_orientation.ToString();
            // Unlike the non-roundabout path, the crossing type falls back to 0 here.
            int pedMainCrossingType = (site_leg != null) ? site_leg.PedMainCrossingType : 0;
            int n2_circulating_lanes = site_leg_roundabout.Num_circulating_lanes;
            // The downstream lane count is passed only when the user set it; otherwise null goes
            // to the layout constructor.
            int? n3_downstream_circulating = (site_leg_roundabout.Num_downstream_circulating_lanes_user)
                ? site_leg_roundabout.Num_downstream_circulating_lanes
                : null;

            // Metered and controlling are read from the roundabout data only when a stored leg
            // exists, so a default roundabout always gives false for both.
            return new SILAYOUT.Test.Mock.Leg(
                orientation_str,
                dialogLeg.Orientation,
                (enumSIPedMovMainCrossingTypes)pedMainCrossingType,
                new SILAYOUT.Test.Mock.Leg_roundabout(
                    n2_circulating_lanes,
                    n3_downstream_circulating,
                    site_leg_roundabout.Island_diameter,
                    site_leg_roundabout.Circulating_transition_line,
                    site_leg_roundabout.Is_turbo_island
                ),
                site_leg_items,
                site_leg != null && site_leg.HasPedMov_Slip,
                site_leg != null && site_leg_roundabout.Is_metered,
                site_leg != null && site_leg_roundabout.Is_controlling
            )
            {
                LayoutAngle = dialogLeg.LayoutAngle,
            };
        }   // end GetLayoutLeg()
    }
}
