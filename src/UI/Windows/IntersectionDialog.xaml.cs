/*
 * This dialog edits an intersection site through a working copy rather than the bound site itself.
 * When the bound site changes, it detaches the previous copy's legs and clones the new site with
 * every orientation. It then builds a layout preview from the copy's legs and fills the category
 * combo with the project's categories. Leg angle edits go through LayoutAngle_ValueChanged and
 * then rebuild the preview. SiteInternal must be set before CreateLayoutSite runs, because the
 * preview reads the copy's legs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;
using Mock = AlroVex.SI.Graphics.Layout.Test.Mock;

namespace AlroVex.SI.UI.Windows
{
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        public static System.Windows.Input.RoutedCommand AddCategoryCommand = new System.Windows.Input.RoutedCommand();
        List<string> SiteCategoryList;

        private bool _comboboxRampGeometrySourceUpdated;
        private bool _comboboxLegGeometrySourceUpdated;
        private int previous_leg_geometry;

        public static readonly DependencyProperty SiteInternalProperty =
            DependencyProperty.Register(
                "SiteInternal",
                typeof(Site),
                typeof(IntersectionDialog),
                new FrameworkPropertyMetadata
                {
                    AffectsRender = false
                }
        );

        public Site SiteInternal
        {
            get { return (Site)GetValue(SiteInternalProperty); }
            // Only this class replaces the working copy: SitePropertyChanged clears it and
            // InitiateInternalSite assigns a fresh clone.
            private set { SetValue(SiteInternalProperty, value); }
        }

        /// <summary>
        /// AffectsRender is true, so each new preview assigned by CreateLayoutSite makes the dialog
        /// re-render.
        /// </summary>
        public static DependencyProperty LayoutSiteProperty =
            DependencyProperty.Register(
                "LayoutSite",
                typeof(ISite),
                typeof(IntersectionDialog),
                new FrameworkPropertyMetadata { AffectsRender = true }
        );

        public ISite LayoutSite
        {
            get { return (ISite)GetValue(LayoutSiteProperty); }
            set { SetValue(LayoutSiteProperty, value); }
        }

        public static DependencyProperty AllowLegChangesProperty =
            DependencyProperty.Register(
                "AllowLegChanges",
                typeof(bool),
                typeof(IntersectionDialog),
                new FrameworkPropertyMetadata
                {
                    AffectsRender = false
                }
        );

        public bool AllowLegChanges
        {
            get { return (bool)GetValue(AllowLegChangesProperty); }
            set { SetValue(AllowLegChangesProperty, value); }
        }

        public IntersectionDialog()
        {
            previous_leg_geometry = -1;
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (SiteInternal != null)
            {
                textboxSiteName.TextChanged -= textboxSiteName_TextChanged;
                try
                {
                    //Clear previous site
                    SiteInternal.Legs.ToList().ForEach(l => { l.Site = null; });
                    SiteInternal = null;
                }
                catch { }
            }

            if (Site != null)
            {
                textboxSiteName.Text = Site.Name;

                textboxSiteName.TextChanged += textboxSiteName_TextChanged;
                InitiateInternalSite();
                CreateLayoutSite();

                // The selector index is the Orientation of the first sorted leg whose LegGeometry
                // is nonzero. This needs at least one such leg, because FirstOrDefault would
                // otherwise yield null.
                selectorIntersection.SelectedIndex = (int)SiteInternal.SortedLegs.FirstOrDefault(l => l.LegGeometry != 0).Orientation;
                SiteCategoryList = new List<string>();

                // The loop keeps each non-empty category once, in SortedSites order. For example,
                // sites with categories "A", "B", "A" and "" give the list [A, B].
                var s = Site.Project.SortedSites.Where(i => !string.IsNullOrEmpty(i.Category));
                foreach (var i in s)
                {
                    if (SiteCategoryList != null)
                    {
                        if (!SiteCategoryList.Contains(i.Category))
                            SiteCategoryList.Add(i.Category);
                    }
                }
                // With no categories the combo gets a null ItemsSource rather than an empty list.
                if (SiteCategoryList.Count > 0) comboboxCategory.ItemsSource = SiteCategoryList;
                else comboboxCategory.ItemsSource = null;
            }
            else
            {
                // Without a site the preview is cleared, while SiteInternal stays null from the
                // block above.
                LayoutSite = null;
            }
        }

        /// <summary>
        /// A leg angle change marks the dialog edited, so OK writes the angle back, and redraws the
        /// layout preview.
        /// </summary>
        void LegAngleChanged(object sender, EventArgs e)
        {
            // The angle handler is called with null event args, so it must not read them.
            LayoutAngle_ValueChanged(sender, null);
            CreateLayoutSite();
        }

        /// <summary>
        /// The dialog edits the legs of a copy of the site (not in the project), so Cancel leaves
        /// the site as it was; the copy has a leg at each orientation, no leg where the site has
        /// none, so the selector's index is the orientation and OK adds a leg given a geometry.
        /// </summary>
        void InitiateInternalSite()
        {
            SiteInternal = Site.CloneWithAllOrientations();
        }

        void CreateLayoutSite()
        {
            try
            {
                // Only legs with nonzero LegGeometry reach the preview, so empty orientations of
                // the clone are not drawn. If construction throws, the exception is swallowed and
                // the previous LayoutSite stays in place.
                LayoutSite = new Mock.Site(Site.Name,
                                           Site.Intersectionid,
                                           Site.Driveonleft,
                                           (enumSIUnits)Site.Units,
                                           Site.Sitetype,
                                           Site.Sitecontroltype,
                                           SiteInternal.Legs.Where(l => l.LegGeometry != 0).Select(l => GetLayoutLeg(l)),
                                           Site.SiteFolder,
                                           Site.HasRunningPedDiagonal,
                                           0);
            }
            catch { }
        }
    }
}
