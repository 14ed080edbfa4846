using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PedestrianMovementsDialog.xaml
    /// </summary>
    public partial class PedestrianMovementsDialog : MasterSiteBasedDialog
    {
        // Dictionary to store the old ped main crossing types
        private Dictionary<int, enumSIPedMovMainCrossingTypes> _oldPedMainCrsTypes;
        
        /// <summary>
        /// This refers to the static ApplyToButton dictionary itself, not a copy.
        /// </summary>
        private Dictionary<string, object> allSitesAllLanesList = AlroVex.SI.UI.Controls.ApplyToButton.list_AllSitesAllLanes;
        private List<int> siteIDs = new List<int>();

        /// <summary>
        /// Constructor
        /// </summary>
        public PedestrianMovementsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Performs any actions required when the Movement data is updated
        /// </summary>
        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName) {
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);

            // Only these four property names affect what the layout and movement-ID panels draw,
            // so other updates skip the redraw.
            if (propertyName == "SlipLaneZebraCrossingExists" || propertyName == "SlipLaneSignalCrossingExists" || propertyName == "Exists" || propertyName == "PedMainCrossingType") {
                siteLayoutSlidePanel.Refresh();
                movementIDsSlidePanel.Refresh();
            }
        }

        /*************************************************** Site property and method calls ************************************************************/

        #region Diagonal Crossing

        /// <summary>
        /// Property for Lane data objects of the Diagonal Crossing
        /// </summary>
        public List<Movement_ped> DiagonalCrossingList {

            /// <summary>
            /// Gets the value of the property
            /// </summary>
            get 
            { 
                return (List<Movement_ped>)GetValue(DiagonalCrossingListProperty); 
            }

            /// <summary>
            /// Sets the value of the property
            /// </summary>
            set 
            { 
                SetValue(DiagonalCrossingListProperty, value); 
            }
        }
            

        /// <summary>
        /// Identifies the DiagonalCrossing Dependency Property
        /// </summary>
        public static readonly DependencyProperty DiagonalCrossingListProperty = DependencyProperty.Register(
                "DiagonalCrossingList",
                typeof(List<Movement_ped>),
                typeof(PedestrianMovementsDialog),
                new PropertyMetadata());

        #endregion

        #region Approaches

        /// <summary>
        /// Property for Site object of the current dialog
        /// </summary>
        public Site SiteInternal
        {
            /// <summary>
            /// Gets the value of the property
            /// </summary>
            get { return (Site)GetValue(SiteInternalProperty); }

            /// <summary>
            /// Sets the value of the property
            /// </summary>
            private set { SetValue(SiteInternalProperty, value); }
        }

        /// <summary>
        /// Identifies the SiteInternal Dependency Property
        /// </summary>
        public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register(
                                                                                       "SiteInternal",
                                                                                       typeof(Site),
                                                                                       typeof(PedestrianMovementsDialog),
                                                                                       new PropertyMetadata());

        /// <summary>
        /// Called when the Site property has been changed
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (DiagonalCrossingList != null)
            {
                // The old list is emptied in place before any early return, so a binding still
                // holding it shows no diagonal crossing for a cleared or replaced site.
                DiagonalCrossingList.Clear();
            }

            if (Site == null)
            {
                // With no site, the internal site is cleared and the old crossing types and the
                // diagonal list are left as they are.
                SiteInternal = null;
                return;
            }

            // Refresh old ped main crossing data
            RefreshOldValues();
            
            // Add the diagonal crossing data object to the list of data objects
            // This is done since the diagonal crossing data object is not part of the list of movements
            DiagonalCrossingList = new List<Movement_ped>();
            // The diagonal crossing is held apart from the site's movement list, so it is wrapped
            // in a one-item list to be bound like the other movements.
            DiagonalCrossingList.Add(Site.MovementPedDiagonalCrossing);
        }
        #endregion

        #region Validation of Data on Dialog Close and on Invalidate Geometry when Cancel
        
        /// <summary>
        /// If the Ok button is pressed, ensure the data is validated and refresh
        /// </summary>
        protected override void DoAcceptChanges()
        {
            // Phase pedestrian movements are rebuilt only when the dialog reports an edit, so an
            // unedited accept leaves them as they were; a crossing switched on gets its priority
            // rows by the rule and one switched off loses them (the priorities set kept), as a
            // crossing made later gets its phase rows.
            if (DialogEdited)
            {
                UpdatePhasePedMovs();
                Site.ResetMovControlData();
            }

            // The pedestrian option is written to the demand sensitivity target only when that
            // target exists; with no target this step is skipped entirely.
            Result_target resultTarget = Site.ResultTarget_DemandSensitivity;
            if (resultTarget != null)
            {
                // Check if there are any peds on the existing movements
                var existingPeds = Site.HasRunningPedsOnLeg;
                var diagonalPed = Site.HasRunningPedDiagonal;

                // Option 1 is set when pedestrians run only on the legs, option 2 only on the
                // diagonal. When both or neither run, the existing option is kept unchanged.
                if (existingPeds && !diagonalPed)
                {
                    resultTarget.Pedmov_option = 1;
                }
                else if (!existingPeds && diagonalPed)
                {
                    resultTarget.Pedmov_option = 2;
                }
            }

            base.DoAcceptChanges();

            // After the base accept, if the dialog did not close with a true result, the stored
            // crossing types are re-captured so they match the values now accepted.
            if (Site != null && DialogResult != true)
            {
                RefreshOldValues();
            }

            Enumerable.ToList(Site.SortedExistingMovementPeds);
        }

        /// <summary>
        /// Restore edited values when pressing Cancel button 
        /// </summary>
        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();
            // Site geometry is invalidated after the base reject restores values, so it is rebuilt
            // from the restored data.
            Site.InvalidateSiteGeometry();
            siteIDs.Clear();
            // This clears the dictionary shared through the ApplyToButton field, so the change is
            // seen by every other user of that same object.
            allSitesAllLanesList.Clear();
        }
        #endregion
    }
}
