/*
 * Fills a named footnote paragraph in a report document with a localized note chosen by a key
 * string, and computes the diagram's bounding box for the network view. The note method gives up
 * without changes unless a network with sites exists and the current movement display id is one
 * that carries a flow note. The bounds method pads the extent of the visible network sites, and
 * also of the visible zones in assign view. It then widens each side further when popups are
 * enabled.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static AlroVex.SI.UI.Controls.SimpleDisplay;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {
        // Movement display ids that carry a flow note in the report
        private static readonly int[] CapacityNoteDisplayIds = { 29, 31, 33, 34 };
        // The display id whose note is only shown together with arrival values
        private const int ArrivalFlowsDisplayId = 34;

        /// <summary>
        /// Reads and writes the _routeSite1 backing field directly, with no checks or side effects.
        /// </summary>
        public RouteNwSite routeSite1
        {
            get {
                return _routeSite1;
            }
            set {
                _routeSite1 = value;
            }
        }

        /// <summary>
        /// Clears the paragraph before adding text, so repeated calls replace the note rather than
        /// append to it. A footnote key that matches no branch, including the default empty string,
        /// leaves the paragraph empty.
        /// </summary>
        public void CreateArrivalCapacityConstraintBlueText(FlowDocument displayreport, string footnote = "")
        {
            if (Network == null) return;
            if (Network.NetworkSites == null) return;
            int type = MovementDisplayInfo.Movementdisplay_id;
            if (!CapacityNoteDisplayIds.Contains(type)) return;
            // Display id 34 shows its note only while arrival values are being shown.
            if (type == ArrivalFlowsDisplayId && !this.ShowArrivalValues) return;
            Paragraph para = displayreport.FindName("ArrivalCapConstNotePara") as Paragraph;
            para.Inlines.Clear();
            // Each branch adds exactly one run from the document's resources and returns, so only
            // one note is ever written.
            if (footnote == "movement")
            {
                para.Inlines.Add(new Run((string)displayreport.TryFindResource("reportArrivalFlowsNote")));
                return;
            }
            if (footnote == "lane")
            {
                para.Inlines.Add(new Run((string)displayreport.TryFindResource("reportLaneFlowsNote")));
                return;
            }
            if (footnote == "lanechanges")
            {
                para.Inlines.Add(new Run((string)displayreport.TryFindResource("dialogtextNetworkSiteLaneChangesDialogNote")));
                return;
            }
            if (footnote == "midblock")
            {
                para.Inlines.Add(new Run((string)displayreport.TryFindResource("reportMidblockFlowsNote")));
            }
        }

        // Some total Inflow values for Arrival Flows are larger than total Inflow values for Demand Flows.
        // This is because some individual Movement Classes have 
        // reduced Outflow values 
        // due to upstream Capacity Constraint.
        private void AddSecondBlueText(Paragraph para)
        {
            if (para == null) return;
            Run run1 = new Run("Some total ");
            Run run2 = new Run("Inflow values for Arrival Flows") { FontWeight = System.Windows.FontWeights.Bold };
            Run run3 = new Run(" are larger than total ");
            Run run4 = new Run("Inflow values for Demand Flows") { FontWeight = System.Windows.FontWeights.Bold };
            Run run5 = new Run(".  This is because some individual Movement Classes have ");
            Run run6 = new Run("reduced Outflow values") { FontWeight = System.Windows.FontWeights.Bold };
            Run run7 = new Run(" due to upstream Capacity Constraint.");
            // The line break comes first so this note starts on its own line after whatever the
            // paragraph already holds.
            para.Inlines.Add(new LineBreak());
            para.Inlines.Add(run1);
            para.Inlines.Add(run2);
            para.Inlines.Add(run3);
            para.Inlines.Add(run4);
            para.Inlines.Add(run5);
            para.Inlines.Add(run6);
            para.Inlines.Add(run7);
        }

        /// <returns> the left, right, bottom and top coordinates for the diagram </returns>
        protected override Tuple<double, double, double, double> GetEdges()
        {
            // The tuple is ordered left, right, bottom, top, which differs from the order in which
            // the variables are declared.
            double le, ri, bo, to;
            int margin = 30;
            IEnumerable<NetworkSite> networkSites = FindVisibleNetworkSites();
            le = 0;
            ri = 0;
            bo = 0;
            to = 0;
            // Sites get asymmetric padding. For example, sites with LayoutX from 100 to 500 give
            // siteMinX -50 and siteMaxX 670.
            double siteMinX = networkSites.Min(ns => ns.LayoutX) - 150d;
            double siteMinY = networkSites.Min(ns => ns.LayoutY) - 120d;
            double siteMaxX = networkSites.Max(ns => ns.LayoutX) + 70f + 100d;
            double siteMaxY = networkSites.Max(ns => ns.LayoutY) + 100f + 100d;
            double zoneMinX = 0, zoneMinY = 0, zoneMaxX = 0, zoneMaxY = 0;
            // Zones count toward the bounds only when an assign scheme exists and this is an
            // assign display.
            bool assignView = AssignScheme != null && IsAssignDisplay;
            if (assignView)
            {
                IEnumerable<AssignSchemeZone> zones = FindVisibleZones();
                // A zone at LayoutX 200 gives zoneMinX 200 - 50 - 30 = 120, and the left edge
                // becomes the smaller of that and siteMinX.
                zoneMinX = zones.Min(z => z.LayoutX) - 50f - margin;
                le = Math.Min(siteMinX, zoneMinX);
                zoneMinY = zones.Min(z => z.LayoutY) - 50f - margin;
                bo = Math.Min(siteMinY, zoneMinY);
                zoneMaxX = zones.Max(z => z.LayoutX) + 50f - margin;
                ri = Math.Max(siteMaxX, zoneMaxX);
                zoneMaxY = zones.Max(z => z.LayoutY) + 50f - margin;
                to = Math.Max(siteMaxY, zoneMaxY);
            }
            else
            {
                le = siteMinX;
                bo = siteMinY;
                ri = siteMaxX;
                to = siteMaxY;
            }

            // Without a movement display or enabled popups, the padded extent is returned
            // unchanged.
            if (MovementDisplayInfo == null || !PopupsEnabled())
            {
                return new Tuple<double, double, double, double>(le, ri, bo, to);
            }

            // With popups enabled, the left edge is recomputed rather than added to. It is the
            // zone edge minus 50 when a zone lies furthest left, otherwise the lowest site LayoutX
            // minus 290, so a site at 100 gives -190.
            if (assignView && Math.Min(zoneMinX, siteMinX) == zoneMinX)
            {
                le = zoneMinX - 50d;
            }
            else
            {
                le = networkSites.Min(ns => ns.LayoutX) - 250d - 40d;
            }
            // Each remaining edge grows by 70 when a zone sets it. Otherwise it grows by the site
            // amount of 180, 170 or 150, which always applies outside assign view.
            ri += (assignView && Math.Max(zoneMaxX, siteMaxX) == zoneMaxX) ? 70 : 180;
            bo -= (assignView && Math.Min(zoneMinY, siteMinY) == zoneMinY) ? 70 : 170;
            to += (assignView && Math.Max(zoneMaxY, siteMaxY) == zoneMaxY) ? 70 : 150;

            return new Tuple<double, double, double, double>(le, ri, bo, to);
        }
    }
}
