/*
 * Keeps the map control in step with the active project by wrapping its dependency properties in
 * CLR properties and reacting when Project changes. On a project change the handler moves the
 * ProjectEvent subscription from the old project to the new one. It then recomputes the two
 * incompatibility flags and clears map-view selection on incompatible sites and networks. If a map
 * is loaded it redraws, and later project events that can alter site icons trigger another icon
 * refresh.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for MimeviaMaps.xaml
    /// </summary>
    public partial class MimeviaMaps : UserControl
    {
        #region Properties

        /// <summary>
        /// Title of the map.
        /// </summary>
        public string Title 
        { 
            get { return (string)GetValue(TitleProperty); } 
            set { SetValue(TitleProperty, value); } 
        }

        /// <summary>
        /// Default title of the map.
        /// </summary>
        private string DefaultTitle 
        { 
            // TryFindResource yields null when no resource has this key, and the as-cast also
            // yields null when the resource is not a string, so callers must handle a null title.
            get { return TryFindResource("stringMIMEVIAMaps_Title") as string; } 
        }

        public AlroVex.SI.Mapping.MimeviaMapView MimeviaMapView
        {
            get { return (AlroVex.SI.Mapping.MimeviaMapView)GetValue(MimeviaMapViewProperty); }
            set { SetValue(MimeviaMapViewProperty, value); }
        }

        /// <summary>
        /// Currently active project.
        /// </summary>
        public Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }
        /// <summary>
        /// The sender is cast straight to MimeviaMaps, so this callback may only be attached to
        /// properties owned by this control; any other owner would throw InvalidCastException here.
        /// </summary>
        private static void ProjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ((MimeviaMaps)d).ProjectPropertyChanged(args);
        }

        void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            //
            // Unsubscribe events
            //
            if (args.OldValue is Project prj)
                prj.ProjectEvent -= Project_ProjectEvent;
            // Project now holds the new value, so a null new value leaves no handler attached,
            // clears the incompatibility flags and refreshes the icons of a loaded map.
            if (Project == null)
            {
                HasIncompatibleSites = false;
                HasIncompatibleNetworks = false;
                if (IsMapLoaded)
                    UpdateSiteIcons(true);
            }
            else
            {
                Project.ProjectEvent += Project_ProjectEvent;
                // Any is false for an empty collection, so a project with no sites leaves the flag
                // false; with three sites where one has IsInputDataCompatible false, the flag
                // becomes true.
                HasIncompatibleSites = Project.AllSites.Any(s => !s.IsInputDataCompatible);
                HasIncompatibleNetworks = Project.AllNetworks.Any(n => !n.IsInputDataCompatible);
                // Only incompatible items are deselected; compatible sites and networks keep
                // whatever IsSelectedInMapView value they already had.
                foreach (Site s in Project.AllSites.Where(o => !o.IsInputDataCompatible))
                    s.IsSelectedInMapView = false;
                foreach (Network n in Project.AllNetworks.Where(o => !o.IsInputDataCompatible))
                    n.IsSelectedInMapView = false;
                // When no map is loaded nothing is redrawn, but the flags and selections above are
                // still updated.
                if (IsMapLoaded)
                {
                    UpdateCanvas();
                    UpdateSiteIcons(true);
                }
            }
        }

        /// <summary>
        /// Determine is the project has sites with incompatible data.
        /// </summary>
        public bool HasIncompatibleSites
        {
            get { return (bool)GetValue(HasIncompatibleSitesProperty); }
            set { SetValue(HasIncompatibleSitesProperty, value); }
        }

        /// <summary>
        /// Determine is the project has networks with incompatible data.
        /// </summary>
        public bool HasIncompatibleNetworks
        {
            get { return (bool)GetValue(HasIncompatibleNetworksProperty); }
            set { SetValue(HasIncompatibleNetworksProperty, value); }
        }

        public bool IsMapLayersOpen
        {
            get { return (bool)GetValue(IsMapLayersOpenProperty); }
            set { SetValue(IsMapLayersOpenProperty, value); }
        }


        #endregion

        /// <summary>
        /// Events that add, delete or rename sites, or change the schema, flowsheet, node names,
        /// network assignment or outputs can change what a site icon shows, so they all force an
        /// icon refresh.
        /// </summary>
        internal void Project_ProjectEvent(object sender, ProjectEventArgs e)
        {
            // Events in the first group refresh icons. The listed ignored events return at once,
            // and any unlisted event type falls to default, so both of these paths leave the map
            // untouched.
            switch (e.eventtype)
            {
                case AlroVex.SI.Resources.enumSIProjectEventType.SiteAdd:
                case AlroVex.SI.Resources.enumSIProjectEventType.SiteCopy:
                case AlroVex.SI.Resources.enumSIProjectEventType.SiteConvert:
                case AlroVex.SI.Resources.enumSIProjectEventType.SiteDelete:
                case AlroVex.SI.Resources.enumSIProjectEventType.SiteNameChange:
                case AlroVex.SI.Resources.enumSIProjectEventType.schemaChanged:
                case AlroVex.SI.Resources.enumSIProjectEventType.projectRenamed:
                case AlroVex.SI.Resources.enumSIProjectEventType.flowsheetWasChanged:
                case AlroVex.SI.Resources.enumSIProjectEventType.nodeWasDeleted:
                case AlroVex.SI.Resources.enumSIProjectEventType.flowsheetLinkWasCreated:
                case AlroVex.SI.Resources.enumSIProjectEventType.flowsheetLinkWasChanged:
                case AlroVex.SI.Resources.enumSIProjectEventType.flowsheetWasCleared:
                case AlroVex.SI.Resources.enumSIProjectEventType.saDataWasReset:
                case AlroVex.SI.Resources.enumSIProjectEventType.nodeNameWasChanged:
                case AlroVex.SI.Resources.enumSIProjectEventType.networkAssigned:
                case AlroVex.SI.Resources.enumSIProjectEventType.outputsWasCleared:
                case AlroVex.SI.Resources.enumSIProjectEventType.outputsWasUpdated:
                case AlroVex.SI.Resources.enumSIProjectEventType.possibleChangedInSchema:
                    // The same argument is passed to UpdateSiteIcons as in the project-change
                    // handler, so an event refreshes icons the same way as assigning a project
                    // does.
                    UpdateSiteIcons(true);
                    break;
                    // ignore
                case AlroVex.SI.Resources.enumSIProjectEventType.curveStatusUpdated:
                case AlroVex.SI.Resources.enumSIProjectEventType.sensitivityMetricsWasUpdated:
                case AlroVex.SI.Resources.enumSIProjectEventType.onlineExportStarted:
                case AlroVex.SI.Resources.enumSIProjectEventType.onlineExportEnded:
                case AlroVex.SI.Resources.enumSIProjectEventType.onlineMessage:
                case AlroVex.SI.Resources.enumSIProjectEventType.autoLensEnd:
                case AlroVex.SI.Resources.enumSIProjectEventType.flowsheetWasReloaded:
                    // Returning here has the same effect as the break in default, since no code
                    // follows the switch.
                    return;
                default: break;
            }
        }
    }
}
