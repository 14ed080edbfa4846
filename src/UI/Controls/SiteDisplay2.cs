/*
 * Lays out the legs of an intersection as item containers arranged around a square centre image.
 * Each leg's SiteDisplayItem is placed north, south, east, west or on a diagonal of a centre
 * point, and the control then sizes itself to the union of all their rectangles. ItemsSource is
 * bound to a leg list on Site or on SiteVolumeBin, and the change callbacks of those two
 * properties choose which of two LayoutUpdated handlers is attached. On each layout pass the
 * attached handler collects generated containers by orientation into a shared dictionary. Only
 * when one of them is flagged dirty does it recompute their Canvas.Left and Canvas.Top values,
 * shift everything so the top-left corner is zero, and clear the flags. Refresh, container
 * generation and CentreImageSize changes empty that dictionary or mark its entries dirty, so the
 * next pass repositions everything.
 */
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// OnApplyTemplate also looks up PART_CentreImageContainer as a Viewbox. A part of the wrong
    /// type makes the explicit casts there throw. A missing part leaves its field null, and both
    /// layout handlers then return without positioning anything.
    /// </summary>
    [TemplatePart(Name = "PART_CentreImage", Type = typeof(SimpleSite))]
    [TemplatePart(Name = "PART_CentrePresenter", Type = typeof(ContentPresenter))]
    public class SiteDisplay2 : ItemsControl, IDisposable
    {

        /// <summary>
        /// Positioned together with centrePresenter so both share the centre square's top-left
        /// corner; it stays null until the template is applied.
        /// </summary>
        private Viewbox centreImageContainer;
        /// <summary>
        /// Receives the intersection id text binding from OnShowIntersectionIdChanged; it may be
        /// null, hence the null-conditional calls there.
        /// </summary>
        private SimpleSite centreImage;
        private ContentPresenter centrePresenter;
        /// <summary>
        /// Holds one container per leg orientation and is filled lazily by the LayoutUpdated
        /// handlers. When two items share an orientation, only the first is kept, because the
        /// collecting loop skips keys already present. It is cleared by Refresh and by every new
        /// container generation, which forces a rebuild on the next layout pass.
        /// </summary>
        private Dictionary<SI.Resources.enumSILegOrientations, SiteDisplayItem> containers = new();



        /// <summary>
        /// Changing Site attaches or detaches the leg layout handler through OnSiteChanged. The
        /// ItemsSource binding follows the new value on its own, because its path starts at this
        /// control.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnSiteChanged(e);
        }));


        /// <summary>
        /// Changing this property swaps both the ItemsSource path and the LayoutUpdated handler
        /// that is attached.
        /// </summary>
        public static DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnSiteVolumeBinPropertyChanged(e);
        }));



        /// <summary>
        /// Has no change callback and is read only when AssignScheme changes, so it must be set
        /// before AssignScheme for the output set to be looked up.
        /// </summary>
        public static DependencyProperty NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(SiteDisplay2), new PropertyMetadata());


        public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnAssignSchemeChanged(e);
        }));


        /// <summary>
        /// Written by OnAssignSchemeChanged from AssignScheme and NetworkSite; it keeps its
        /// previous value when either of those is null.
        /// </summary>
        public static DependencyProperty AssignSchemeNetworkSiteOutputSetProperty = DependencyProperty.Register("AssignSchemeNetworkSiteOutputSet", typeof(Outputset), typeof(SiteDisplay2), new PropertyMetadata());


        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnSelectedItemChanged(e);
        }));


        /// <summary>
        /// Also applied once from OnApplyTemplate, since a value set before the template exists
        /// finds no centreImage to bind.
        /// </summary>
        public static DependencyProperty ShowIntersectionIdProperty = DependencyProperty.Register("ShowIntersectionId", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnShowIntersectionIdChanged(e);
        }));


        public static DependencyProperty ShowSiteTypeIconProperty = DependencyProperty.Register("ShowSiteTypeIcon", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(true));


        public static DependencyProperty ShowSiteVolumeBinIconProperty = DependencyProperty.Register("ShowSiteVolumeBinIcon", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(false));


        public static DependencyProperty IsForSiteVolumesSlideDisplayProperty = DependencyProperty.Register("IsForSiteVolumesSlideDisplay", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(false));


        public static DependencyProperty ShowRoadNamesProperty = DependencyProperty.Register("ShowRoadNames", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(true));


        /// <summary>
        /// Read only inside OnSiteVolumeBinPropertyChanged and has no callback of its own. It must
        /// therefore be set before SiteVolumeBin to select the volume-input leg list and handler.
        /// </summary>
        public static DependencyProperty IsForVolumeBinSiteVolumeInputDisplayProperty = DependencyProperty.Register("IsForVolumeBinSiteVolumeInputDisplay", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(false));
        public static DependencyProperty IsForVolumeBinVolumeStoreVolumeInputDisplayProperty = DependencyProperty.Register("IsForVolumeBinVolumeStoreVolumeInputDisplay", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(false));


        /// <summary>
        /// Read only when a leg container is first collected. A change reaches legs already
        /// collected only after containers is cleared, for example through Refresh.
        /// </summary>
        public static DependencyProperty IsForApproachExitDisplayProperty = DependencyProperty.Register("IsForApproachExitDisplay", typeof(bool), typeof(SiteDisplay2), new PropertyMetadata(false));


        /// <summary>
        /// The default is written as 500.0 because a dependency property's default must match its
        /// registered type exactly; an int literal would fail at registration. The value is the
        /// side of the centre square and the minimum cross-width used for each cardinal leg during
        /// layout.
        /// </summary>
        public static DependencyProperty CentreImageSizeProperty = DependencyProperty.Register("CentreImageSize", typeof(double), typeof(SiteDisplay2), new PropertyMetadata(500.0, (s, e) =>
        {


            ((SiteDisplay2)s).OnCentreImageSizeChanged(e);
        }));


        public static DependencyProperty SiteCentreTemplateProperty = DependencyProperty.Register("SiteCentreTemplate", typeof(DataTemplate), typeof(SiteDisplay2), new PropertyMetadata((s, e) =>
        {


            ((SiteDisplay2)s).OnSiteCentreTemplateChanged(e);
        }));


        /// <summary>
        /// Points the default style key at this type, so the theme style declared for SiteDisplay2
        /// supplies its template instead of the ItemsControl one.
        /// </summary>
        static SiteDisplay2()
        {

            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiteDisplay2),
                new FrameworkPropertyMetadata(typeof(SiteDisplay2)));
        }


        public SiteDisplay2()
        {

            if (SiteVolumeBin is not null)
            {
                // Both bindings use Source = this, so the path is read from this control's own
                // SiteVolumeBin or Site property and is re-evaluated when that property is
                // replaced.
                SetBinding(ItemsSourceProperty,
                    new Binding("SiteVolumeBin.SortedLegsWithExistingPedsExcludeDiagonalCrossing") { Source = this });
            }
            else
            {
                SetBinding(ItemsSourceProperty,
                    new Binding("Site.SortedLegs") { Source = this });
            }
        }


        public Site Site
        {
            get => (Site)GetValue(SiteProperty);
            set => SetValue(SiteProperty, value);
        }

        /// <summary>
        /// Attaches SiteDisplay2_LayoutUpdated only while a Site is set and no SiteVolumeBin is
        /// set; when a bin is present, the bin callback chooses the handler.
        /// </summary>
        private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
        {

            if (Site is null)
            {
                LayoutUpdated -= SiteDisplay2_LayoutUpdated;
            }
            else
            {
                if (SiteVolumeBin is null)
                {
                    // Removing before adding keeps a single subscription, since Site may change
                    // many times and each += would otherwise add another call to every layout
                    // pass.
                    LayoutUpdated -= SiteDisplay2_LayoutUpdated;
                    LayoutUpdated += SiteDisplay2_LayoutUpdated;
                }
            }
        }



        public SiteVolumeBin SiteVolumeBin
        {
            get => (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
            set => SetValue(SiteVolumeBinProperty, value);
        }

        /// <summary>
        /// Chooses between two modes. In volume input, the control shows the bin's existing volume
        /// legs using SiteVolumeBin_LayoutUpdated; otherwise it shows the site's sorted legs using
        /// SiteDisplay2_LayoutUpdated. Each branch detaches the other mode's handler before
        /// attaching its own.
        /// </summary>
        private void OnSiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs e)
        {

            if (SiteVolumeBin is not null)
            {
                if (IsForVolumeBinSiteVolumeInputDisplay is true)
                {

                    // Each existing leg of the set shows its volumes, whether or not it has a
                    // crossing.
                    SetBinding(ItemsSourceProperty,
                        new Binding("SiteVolumeBin.SortedExistingVolumeLegs") { Source = this });
                    LayoutUpdated -= SiteDisplay2_LayoutUpdated;
                    LayoutUpdated += SiteDisplay2VolumeBin_LayoutUpdated;
                }
                else
                {

                    // Without the volume-input flag, the bin does not feed ItemsSource and the
                    // site's legs are shown instead.
                    SetBinding(ItemsSourceProperty,
                        new Binding("Site.SortedLegs") { Source = this });
                    LayoutUpdated -= SiteDisplay2VolumeBin_LayoutUpdated;
                    LayoutUpdated += SiteDisplay2_LayoutUpdated;
                }
            }
            else
            {

                SetBinding(ItemsSourceProperty,
                    new Binding("Site.SortedLegs") { Source = this });
                LayoutUpdated -= SiteDisplay2VolumeBin_LayoutUpdated;
                LayoutUpdated += SiteDisplay2_LayoutUpdated;
            }
        }




        public NetworkSite NetworkSite
        {
            get => (NetworkSite)GetValue(NetworkSiteProperty);
            set => SetValue(NetworkSiteProperty, value);
        }



        public AssignScheme AssignScheme
        {
            get => (AssignScheme)GetValue(AssignSchemeProperty);
            set => SetValue(AssignSchemeProperty, value);
        }

        /// <summary>
        /// Looks up the output set only when both AssignScheme and NetworkSite are present, then
        /// calls Refresh in every case so all leg containers are regenerated and repositioned.
        /// </summary>
        private void OnAssignSchemeChanged(DependencyPropertyChangedEventArgs e)
        {

            if (AssignScheme is not null && NetworkSite is not null)
            {
                AssignSchemeNetworkSiteOutputSet = AssignScheme.GetNetworkSiteOutputset(NetworkSite);
            }
            Refresh();
        }



        public Outputset AssignSchemeNetworkSiteOutputSet
        {
            get => (Outputset)GetValue(AssignSchemeNetworkSiteOutputSetProperty);
            set => SetValue(AssignSchemeNetworkSiteOutputSetProperty, value);
        }



        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        private void OnSelectedItemChanged(DependencyPropertyChangedEventArgs e)
        {
        }



        public bool ShowIntersectionId
        {
            get => (bool)GetValue(ShowIntersectionIdProperty);
            set => SetValue(ShowIntersectionIdProperty, value);
        }

        private void OnShowIntersectionIdChanged(DependencyPropertyChangedEventArgs e)
        {

            // Clearing removes the local binding, so SimpleSite.Text falls back to its default or
            // styled value instead of keeping the last id.
            if (ShowIntersectionId is false) { centreImage?.ClearValue(SimpleSite.TextProperty); }
            else
            {
                centreImage?.SetBinding(SimpleSite.TextProperty, new Binding("Site.Intersectionid") { Source = this });
            }
        }



        public bool ShowSiteTypeIcon
        {
            get => (bool)GetValue(ShowSiteTypeIconProperty);
            set => SetValue(ShowSiteTypeIconProperty, value);
        }



        public bool ShowSiteVolumeBinIcon
        {
            get => (bool)GetValue(ShowSiteVolumeBinIconProperty);
            set => SetValue(ShowSiteVolumeBinIconProperty, value);
        }



        public bool IsForSiteVolumesSlideDisplay
        {
            get => (bool)GetValue(IsForSiteVolumesSlideDisplayProperty);
            set => SetValue(IsForSiteVolumesSlideDisplayProperty, value);
        }




        public bool ShowRoadNames
        {
            get => (bool)GetValue(ShowRoadNamesProperty);
            set => SetValue(ShowRoadNamesProperty, value);
        }




        public bool IsForVolumeBinSiteVolumeInputDisplay
        {
            get => (bool)GetValue(IsForVolumeBinSiteVolumeInputDisplayProperty);
            set => SetValue(IsForVolumeBinSiteVolumeInputDisplayProperty, value);
        }




        public bool IsForVolumeBinVolumeStoreVolumeInputDisplay
        {
            get => (bool)GetValue(IsForVolumeBinVolumeStoreVolumeInputDisplayProperty);
            set => SetValue(IsForVolumeBinVolumeStoreVolumeInputDisplayProperty, value);
        }



        public bool IsForApproachExitDisplay
        {
            get => (bool)GetValue(IsForApproachExitDisplayProperty);
            set => SetValue(IsForApproachExitDisplayProperty, value);
        }


        public double CentreImageSize
        {
            get => (double)GetValue(CentreImageSizeProperty);
            set => SetValue(CentreImageSizeProperty, value);
        }

        /// <summary>
        /// Only flags containers already collected. Positions are recomputed on the next
        /// LayoutUpdated pass, which returns early while no container is dirty.
        /// </summary>
        private void OnCentreImageSizeChanged(DependencyPropertyChangedEventArgs e)
        {

            foreach (var c in containers.Values.Where(c => c is not null))
            {
                c.IsDirty = true;
            }
        }



        public DataTemplate SiteCentreTemplate
        {
            get => (DataTemplate)GetValue(SiteCentreTemplateProperty);
            set => SetValue(SiteCentreTemplateProperty, value);
        }

        private void OnSiteCentreTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
        }


        public override void OnApplyTemplate()
        {

            centreImageContainer = (Viewbox)GetTemplateChild("PART_CentreImageContainer");
            centreImage = (SimpleSite)GetTemplateChild("PART_CentreImage");
            centrePresenter = (ContentPresenter)GetTemplateChild("PART_CentrePresenter");

            // Replays the current ShowIntersectionId value onto the newly found centre image. The
            // old value passed is just its negation and is not read by the handler.
            OnShowIntersectionIdChanged(new DependencyPropertyChangedEventArgs(ShowIntersectionIdProperty, !ShowIntersectionId, ShowIntersectionId));
            base.OnApplyTemplate();
        }


        /// <summary>
        /// Clearing these three properties runs their change callbacks, which rebind ItemsSource
        /// and move the LayoutUpdated subscriptions as described in those callbacks.
        /// </summary>
        public void Dispose()
        {

            Site = null;
            NetworkSite = null;
            SiteVolumeBin = null;
        }


        /// <summary>
        /// Positions volume legs around the centre image. LayoutUpdated fires after every layout
        /// pass, so the method returns at once until the item source and both template parts exist.
        /// Setting Canvas positions and Width and Height below starts another pass, which then
        /// stops at the dirty check because the flags are cleared at the end.
        /// </summary>
        private void SiteDisplay2VolumeBin_LayoutUpdated(object sender, EventArgs e)
        {
            if (ItemsSource == null)
            {
                return;
            }

            if (centreImageContainer == null)
            {
                return;
            }

            if (centrePresenter == null)
            {
                return;
            }


            // The Where filter runs as the loop advances, so once an orientation has been added, a
            // later item with the same orientation is skipped.
            foreach (var item in ItemsSource.OfType<SiteVolumeLeg>().Where(l => !containers.ContainsKey(l.Orientation)))
            {

                SiteDisplayItem lineItemContainer = (SiteDisplayItem)ItemContainerGenerator.ContainerFromItem(item);
                // A container that has not been generated yet ends this pass. Entries already
                // added stay, and the remaining legs are picked up on a later pass.
                if (lineItemContainer is null)
                {
                    return;
                }

                containers.Add(item.Orientation, lineItemContainer);
            }


            // Also returns when containers is empty, since Any over no values is false.
            if (!containers.Values.Any(c => c.IsDirty))
            {
                return;
            }


            // Holds the cross-width of each cardinal leg: a north or south leg contributes its
            // width, an east or west leg its height. Entries for the enum values 0, 2, 4 and 6
            // start at zero before the legs that exist overwrite theirs.
            Dictionary<SI.Resources.enumSILegOrientations, double> stemLength = new();
            for (int i = 0; i < 8; i += 2) { stemLength[(SI.Resources.enumSILegOrientations)i] = 0; }

            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.South))
            {
                stemLength[SI.Resources.enumSILegOrientations.South] = containers[SI.Resources.enumSILegOrientations.South].ItemSize.Width;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.East))
            {
                stemLength[SI.Resources.enumSILegOrientations.East] = containers[SI.Resources.enumSILegOrientations.East].ItemSize.Height;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.North))
            {
                stemLength[SI.Resources.enumSILegOrientations.North] = containers[SI.Resources.enumSILegOrientations.North].ItemSize.Width;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.West))
            {
                stemLength[SI.Resources.enumSILegOrientations.West] = containers[SI.Resources.enumSILegOrientations.West].ItemSize.Height;
            }

            // Raises each cardinal width to at least CentreImageSize, so opposite legs clear the
            // centre square even when the legs between them are narrow. Example: CentreImageSize
            // 500, East height 600 and no West leg give East 600 and West 500.
            Dictionary<SI.Resources.enumSILegOrientations, double> maxStemLength = stemLength
                .ToDictionary(p => p.Key, p => Math.Max(p.Value, CentreImageSize));


            // Equals half the centre square's diagonal; for a size of 500 this is about 353.55. It
            // is the smallest offset used for diagonal legs.
            double imageMargin = CentreImageSize / Math.Sqrt(2);

            foreach (var item in containers.Keys)
            {

                System.Windows.Size s = containers[item].ItemSize;
                SiteDisplayItem i = containers[item];
                // Positions are relative to the centre of the image at (0,0). Cardinal legs are
                // centred on their axis and pushed out by half the larger cross-width of the two
                // perpendicular legs. North and west legs also subtract their own size so their
                // inner edge faces the centre. Example with the values above: a South leg gets Top
                // = max(500, 600) / 2 = 300, and a North leg of height 120 gets Top = -300 - 120 =
                // -420.
                switch (item)
                {
                    case SI.Resources.enumSILegOrientations.South:
                        Canvas.SetLeft(i, s.Width / -2.0);
                        Canvas.SetTop(i, Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.West], maxStemLength[SI.Resources.enumSILegOrientations.East]) / 2.0);
                        break;
                    // Diagonals use the raw stem lengths, not the raised ones, with imageMargin as
                    // the floor. Example: South width 200, East height 600 and size 500 give Left
                    // = max(353.55, 200) / 2 ≈ 176.78 and Top = max(353.55, 600) / 2 = 300.
                    case SI.Resources.enumSILegOrientations.SouthEast:
                        Canvas.SetLeft(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.South]) / 2.0);
                        Canvas.SetTop(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.East]) / 2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.East:
                        Canvas.SetLeft(i, Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.South], maxStemLength[SI.Resources.enumSILegOrientations.North]) / 2.0);
                        Canvas.SetTop(i, s.Height / -2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.NorthEast:
                        Canvas.SetLeft(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.North]) / 2.0);
                        Canvas.SetTop(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.East]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.North:
                        Canvas.SetLeft(i, s.Width / -2.0);
                        Canvas.SetTop(i, -Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.West], maxStemLength[SI.Resources.enumSILegOrientations.East]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.NorthWest:
                        Canvas.SetLeft(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.North]) / 2.0 - s.Width);
                        Canvas.SetTop(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.West]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.West:
                        Canvas.SetLeft(i, -Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.South], maxStemLength[SI.Resources.enumSILegOrientations.North]) / 2.0 - s.Width);
                        Canvas.SetTop(i, s.Height / -2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.SouthWest:
                        Canvas.SetLeft(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.South]) / 2.0 - s.Width);
                        Canvas.SetTop(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.West]) / 2.0);
                        break;
                    default:
                        break;
                }
            }


            // Starts from the centre square so the control never gets smaller than it, then grows
            // to cover every positioned container.
            Rect bounds = new(-CentreImageSize / 2.0, -CentreImageSize / 2.0, CentreImageSize, CentreImageSize);

            foreach (var item in containers.Values)
            {
                bounds.Union(new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.ItemSize.Width, item.ItemSize.Height));
            }


            // Shifting by the bounds' top-left corner moves the layout into non-negative
            // coordinates. Example: a bounds.Left of -700 moves a container at Left -250 to 450.
            foreach (var item in containers.Values)
            {
                Canvas.SetLeft(item, Canvas.GetLeft(item) - bounds.Left);
                Canvas.SetTop(item, Canvas.GetTop(item) - bounds.Top);
                // Clearing the flag is what stops the next LayoutUpdated pass from repeating this
                // work.
                item.IsDirty = false;
            }

            // The centre image and the presenter get the same shifted square origin, so whatever
            // either of them draws covers the same area.
            Canvas.SetLeft(centreImageContainer, -CentreImageSize / 2.0 - bounds.Left);
            Canvas.SetTop(centreImageContainer, -CentreImageSize / 2.0 - bounds.Top);

            Canvas.SetLeft(centrePresenter, -CentreImageSize / 2.0 - bounds.Left);
            Canvas.SetTop(centrePresenter, -CentreImageSize / 2.0 - bounds.Top);

            // The control sizes itself to the union of everything placed, replacing any Width or
            // Height set from outside.
            Width = bounds.Width;
            Height = bounds.Height;
        }


        /// <summary>
        /// Uses the same placement as SiteDisplay2VolumeBin_LayoutUpdated, but works over Leg items
        /// and applies a visibility rule when a leg is first collected.
        /// </summary>
        private void SiteDisplay2_LayoutUpdated(object sender, EventArgs e)
        {
            if (ItemsSource == null)
            {
                return;
            }

            if (centreImageContainer == null)
            {
                return;
            }

            if (centrePresenter == null)
            {
                return;
            }


            foreach (var item in ItemsSource.OfType<Leg>().Where(l => !containers.ContainsKey(l.Orientation)))
            {

                SiteDisplayItem lineItemContainer = (SiteDisplayItem)ItemContainerGenerator.ContainerFromItem(item);
                if (lineItemContainer is null)
                {
                    return;
                }

                // A leg is laid out when HasVehOrPedMov is true, or in approach-exit display mode.
                // Otherwise its container is collapsed and left out of containers, so it takes no
                // space and does not widen the bounds. Because such a leg is never recorded, each
                // pass looks it up and collapses it again.
                if (item.HasVehOrPedMov || IsForApproachExitDisplay)
                {
                    containers.Add(item.Orientation, lineItemContainer);
                }
                else
                {
                    lineItemContainer.Visibility = Visibility.Collapsed;
                }
            }


            // As in the volume-bin handler, nothing is recomputed unless a collected container is
            // dirty.
            if (!containers.Values.Any(c => c.IsDirty))
            {
                return;
            }


            Dictionary<SI.Resources.enumSILegOrientations, double> stemLength = new();
            for (int i = 0; i < 8; i += 2) { stemLength[(SI.Resources.enumSILegOrientations)i] = 0; }

            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.South))
            {
                stemLength[SI.Resources.enumSILegOrientations.South] = containers[SI.Resources.enumSILegOrientations.South].ItemSize.Width;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.East))
            {
                stemLength[SI.Resources.enumSILegOrientations.East] = containers[SI.Resources.enumSILegOrientations.East].ItemSize.Height;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.North))
            {
                stemLength[SI.Resources.enumSILegOrientations.North] = containers[SI.Resources.enumSILegOrientations.North].ItemSize.Width;
            }
            if (containers.ContainsKey(SI.Resources.enumSILegOrientations.West))
            {
                stemLength[SI.Resources.enumSILegOrientations.West] = containers[SI.Resources.enumSILegOrientations.West].ItemSize.Height;
            }

            Dictionary<SI.Resources.enumSILegOrientations, double> maxStemLength = stemLength
                .ToDictionary(p => p.Key, p => Math.Max(p.Value, CentreImageSize));


            double imageMargin = CentreImageSize / Math.Sqrt(2);

            foreach (var item in containers.Keys)
            {

                System.Windows.Size s = containers[item].ItemSize;
                SiteDisplayItem i = containers[item];
                switch (item)
                {
                    case SI.Resources.enumSILegOrientations.South:
                        Canvas.SetLeft(i, s.Width / -2.0);
                        Canvas.SetTop(i, Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.West], maxStemLength[SI.Resources.enumSILegOrientations.East]) / 2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.SouthEast:
                        Canvas.SetLeft(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.South]) / 2.0);
                        Canvas.SetTop(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.East]) / 2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.East:
                        Canvas.SetLeft(i, Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.South], maxStemLength[SI.Resources.enumSILegOrientations.North]) / 2.0);
                        Canvas.SetTop(i, s.Height / -2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.NorthEast:
                        Canvas.SetLeft(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.North]) / 2.0);
                        Canvas.SetTop(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.East]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.North:
                        Canvas.SetLeft(i, s.Width / -2.0);
                        Canvas.SetTop(i, -Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.West], maxStemLength[SI.Resources.enumSILegOrientations.East]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.NorthWest:
                        Canvas.SetLeft(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.North]) / 2.0 - s.Width);
                        Canvas.SetTop(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.West]) / 2.0 - s.Height);
                        break;
                    case SI.Resources.enumSILegOrientations.West:
                        Canvas.SetLeft(i, -Math.Max(maxStemLength[SI.Resources.enumSILegOrientations.South], maxStemLength[SI.Resources.enumSILegOrientations.North]) / 2.0 - s.Width);
                        Canvas.SetTop(i, s.Height / -2.0);
                        break;
                    case SI.Resources.enumSILegOrientations.SouthWest:
                        Canvas.SetLeft(i, -Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.South]) / 2.0 - s.Width);
                        Canvas.SetTop(i, Math.Max(imageMargin, stemLength[SI.Resources.enumSILegOrientations.West]) / 2.0);
                        break;
                    default:
                        break;
                }
            }


            Rect bounds = new(-CentreImageSize / 2.0, -CentreImageSize / 2.0, CentreImageSize, CentreImageSize);

            foreach (var item in containers.Values)
            {
                bounds.Union(new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.ItemSize.Width, item.ItemSize.Height));
            }


            foreach (var item in containers.Values)
            {
                Canvas.SetLeft(item, Canvas.GetLeft(item) - bounds.Left);
                Canvas.SetTop(item, Canvas.GetTop(item) - bounds.Top);
                item.IsDirty = false;
            }

            Canvas.SetLeft(centreImageContainer, -CentreImageSize / 2.0 - bounds.Left);
            Canvas.SetTop(centreImageContainer, -CentreImageSize / 2.0 - bounds.Top);

            Canvas.SetLeft(centrePresenter, -CentreImageSize / 2.0 - bounds.Left);
            Canvas.SetTop(centrePresenter, -CentreImageSize / 2.0 - bounds.Top);

            Width = bounds.Width;
            Height = bounds.Height;
        }


        /// <summary>
        /// Drops the orientation map and regenerates the item view. The attached layout handler
        /// then collects and positions the fresh containers.
        /// </summary>
        internal void Refresh()
        {
            containers.Clear();
            Items.Refresh();
        }


        protected override DependencyObject GetContainerForItemOverride()
        {

            // Every newly generated container empties the map, so the map never mixes containers
            // from different generations; the layout handler rebuilds it from
            // ItemContainerGenerator.
            containers.Clear();
            return new SiteDisplayItem();
        }


        /// <summary>
        /// An item that already is a SiteDisplayItem is shown as its own container, so
        /// GetContainerForItemOverride is not called for it and containers is not cleared.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SiteDisplayItem;
        }


        /// <summary>
        /// Defers to ItemsControl measurement; the control's own size comes from the Width and
        /// Height set by the layout handlers.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {

            return base.MeasureOverride(constraint);
        }


        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {

            return base.ArrangeOverride(arrangeBounds);
        }

    }
}
