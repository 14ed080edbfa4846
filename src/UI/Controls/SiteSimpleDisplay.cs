using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The simple diagram of one site: the site node in the middle, an approach arrow into it and an
    /// exit arrow out of it for each leg. Each approach arrow carries the value the display shows for
    /// the leg (see <see cref="SetApproachControlText"/>) and, where the display highlights, the
    /// colour of the leg's output. Subclasses pick the value, the colours and the popups of one
    /// output measure; this class shows the arrows alone.
    /// </summary>
    public class SiteSimpleDisplay : SimpleDisplay, IDisposable
    {
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(SiteSimpleDisplay),
            new PropertyMetadata(null, (o, e) => ((SiteSimpleDisplay)o).OnSiteChanged(e)));

        public SiteSimpleDisplay()
        {
            OpenAllPopups = UserSettingsManager.UserOptions.Is_site_display_popup_opened;
        }

        public Site Site
        {
            get => (Site)GetValue(SiteProperty);
            set => SetValue(SiteProperty, value);
        }

        private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Unhooks the exporter, clears the site and empties the canvas.
        /// </summary>
        public void Dispose()
        {
            Graphics.Layout.ExportableDisplay.DisplayExporter.RemoveExportDisplayMouseDownHander(this);
            Site = null;
            Clear();
            BindingOperations.ClearAllBindings(this);
        }

        protected override void Refresh()
        {
            if (Site != null) base.Refresh();
            else Clear();
        }

        protected override bool RequiredInfoMissing()
        {
            return Site == null || MovementDisplayInfo == null;
        }

        /// <returns>The left, right, bottom and top coordinates of the diagram around the site node at 0,0.</returns>
        protected override Tuple<double, double, double, double> GetEdges()
        {
            // The same margins the network display gives a site, with the wider popup margins when
            // the display opens popups.
            double le = -150d, ri = 170d, bo = -120d, to = 200d;
            if (MovementDisplayInfo == null || !PopupsEnabled())
                return new Tuple<double, double, double, double>(le, ri, bo, to);
            return new Tuple<double, double, double, double>(-290d, ri + 180, bo - 170, to + 150);
        }

        protected override void AddNodesToChildren(double minX, double minY)
        {
            var node = new SiteSimpleDisplayNode(Site, this) { Location = new Point(-minX, -minY) };
            SetLeft(node, node.Location.X);
            SetTop(node, node.Location.Y);
            Children.Add(node);
        }

        /// <summary>
        /// One approach arrow into the site node for each leg that is not a one-way exit and one exit
        /// arrow out of it for each leg that is not a one-way approach.
        /// </summary>
        protected override void AddLinksToChildren()
        {
            SiteSimpleDisplayNode node = Children.OfType<SiteSimpleDisplayNode>().Single();
            string colorType = MovementDisplayInfo.Movementdisplay_id == 1 ? "LOSColorCode" : MovementDisplayInfo.Property_arrowcolor_vehicle;
            var arrowColorConverter = new MovementDisplayArrowColorConverter();

            foreach (Leg leg in Site.SortedExistingLegs)
            {
                Output_leg legOutput = Site.Outputset_Mostrecent?.Output_legs.SingleOrDefault(ol => ol.LegNumber == leg.LegNumber);

                if (!leg.IsOneWayExit)
                {
                    var approachLink = new SimpleDisplayNodeLink(null, enumSILegOrientations.Left, node, leg.Orientation, this) { Orientation = leg.Orientation };
                    if (HighlightsEnabled() && legOutput != null && colorType != null && colorType != "NoColorCode")
                    {
                        approachLink.Stroke = (Brush)arrowColorConverter.Convert(new object[] { legOutput, colorType }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLink.StrokeThickness = 2 + (int)arrowColorConverter.Convert(new object[] { legOutput, colorType.Replace("ColorCode", "LineThickness") }, typeof(float), null, CultureInfo.CurrentCulture) * 2;
                    }
                    SetApproachControlText(legOutput, approachLink);
                    approachLink.IsTextButton = !UseButtonIcons && !string.IsNullOrEmpty(approachLink.Text);
                    Children.Add(approachLink);
                }

                if (!leg.IsOneWayApproach)
                {
                    Children.Add(new SimpleDisplayNodeLink(node, leg.Orientation, null, enumSILegOrientations.Left, this) { Orientation = leg.Orientation });
                }
            }
        }

        /// <summary>
        /// Writes the value the display shows for a leg onto its approach arrow; the plain display
        /// writes none.
        /// </summary>
        protected virtual void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
        }

        public override bool PopupsEnabled() => false;

        public override bool HighlightsEnabled() => false;

        public override bool DriveOnLeft => Site == null || Site.Driveonleft;

        public override void DisplayMC(FlowDocument doc)
        {
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput) => "";

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput) => "";

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput) => "";

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) => movementOutput.NoColorCode;

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.NoColorCode;

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput) => pedMovementOutput.NoColorCode;

        public override string GetPopupTitle() => "";
    }
}
