/*
 * Keeps three bindable collections (legs, vehicle movements and pedestrian movements) and
 * refreshes their default collection views when something they depend on changes. The triggers are
 * the site's GeometryChanged and ChangesRejected events and the static
 * UserSettingsManager.VolumeEntryMethodChanged event. When the Site property changes, handlers are
 * moved from the old site to the new one. Refreshing does nothing while Site is null.
 */
using AlroVex.SI.Data;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using System.Collections.Generic;
using AlroVex.SI.Classes;
using AlroVex.SI.UI.Classes;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Controls
{
    public class VolumesDisplay : Display
    {

        #region Dependency Properties

        /// <summary>
        /// Bound lists read this collection through its default view, so RefreshViews can re-apply
        /// their filter and sort without the collection being replaced.
        /// </summary>
        public static readonly DependencyProperty DisplayLegsProperty =
            DependencyProperty.Register("DisplayLegs", typeof(IEnumerable), typeof(VolumesDisplay),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty DisplayMovementVehiclesProperty =
            DependencyProperty.Register("DisplayMovementVehicles", typeof(IEnumerable), typeof(VolumesDisplay),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty DisplayMovementPedsProperty =
            DependencyProperty.Register("DisplayMovementPeds", typeof(IEnumerable), typeof(VolumesDisplay),
            new UIPropertyMetadata(null));

        private static void VolumeEntryMethodPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as VolumesDisplay).VolumeEntryMethodPropertyChanged(args);
        }

        public IEnumerable DisplayLegs
        {
            get { return (IEnumerable)GetValue(DisplayLegsProperty); }
            set { SetValue(DisplayLegsProperty, value); }
        }

        public IEnumerable DisplayMovementVehicles
        {
            get { return (IEnumerable)GetValue(DisplayMovementVehiclesProperty); }
            set { SetValue(DisplayMovementVehiclesProperty, value); }
        }

        public IEnumerable DisplayMovementPeds
        {
            get { return (IEnumerable)GetValue(DisplayMovementPedsProperty); }
            set { SetValue(DisplayMovementPedsProperty, value); }
        }

        /// <summary>
        /// Points the default style key at this type, so a theme style keyed by VolumesDisplay
        /// supplies the control's template.
        /// </summary>
        static VolumesDisplay()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VolumesDisplay),
            new FrameworkPropertyMetadata(typeof(VolumesDisplay)));
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Derived controls can override this to do more than the refresh.
        /// </summary>
        protected virtual void VolumeEntryMethodPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            RefreshViews();

        }

        /// <summary>
        /// Handlers are detached from the previous site before any are attached to the new one;
        /// otherwise a replaced site would keep calling RefreshViews on this control.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            base.SitePropertyChanged(args);

            // The settings event is static, so it is dropped here and re-added below only if a new
            // site exists; a control whose site becomes null stays unsubscribed.
            if (args.OldValue != null)
            {

                // Remove existing event handlers

                UserSettingsManager.VolumeEntryMethodChanged -= UserSettingsManager_VolumeEntryMethodChanged;

                var oldSite = args.OldValue as Site;

                oldSite.GeometryChanged -= Site_GeometryChanged;
                oldSite.ChangesRejected -= Site_GeometryChanged;

            }

            if (Site != null)
            {

                // Add new event handlers
                
                UserSettingsManager.VolumeEntryMethodChanged += UserSettingsManager_VolumeEntryMethodChanged;

                Site.GeometryChanged += Site_GeometryChanged;
                // ChangesRejected shares the geometry handler, so a rejected edit triggers the
                // same refresh as a geometry change.
                Site.ChangesRejected += Site_GeometryChanged;

            }

        }

        private void UserSettingsManager_VolumeEntryMethodChanged(object sender, EventArgs e)
        {

            RefreshViews();

        }

        private void Site_GeometryChanged(object sender, EventArgs e)
        {

            RefreshViews();

        }

        private void RefreshViews()
        {

            #region Allow for errors: should not be needed for regular users

            // Not ready?

            if (Site == null)
                return;

            #endregion

            // Each call re-evaluates the shared default view, so every list bound to these
            // collections updates at once.
            CollectionViewSource.GetDefaultView(DisplayLegs).Refresh();
            CollectionViewSource.GetDefaultView(DisplayMovementPeds).Refresh();
            CollectionViewSource.GetDefaultView(DisplayMovementVehicles).Refresh();

        }

        #endregion

    }
}
