/*
 * A WPF dialog for a site's demand and sensitivity analysis settings. When Site changes, it brings
 * the stored result targets into line with what the new site has: the vehicle origin–destination
 * movement and its movement class, the pedestrian movement and option, and the sensitivity group.
 * It then marks the dialog unedited. The combo box handlers rerun parts of that work when a
 * selection changes. The quick input button copies the current record to wider site scopes and
 * records it in list_AllSites. A successful validation applies each pending entry in allSitesList
 * to all sites and then empties the dictionary.
 */
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for DemandAndSensitivityAnalysisDialog.xaml
    /// </summary>
    public partial class DemandAndSensitivityAnalysisDialog : MasterSiteBasedDialog
    {
        #region Constructor
        /// <summary>
        /// This constructor is programmed to invoke the constructor
        ///  of it parent class, called <code>MasterSiteBasedDialog</code>.
        ///  so to conform to the usual behaviour of site-based dialog windows.
        /// </summary>
        public DemandAndSensitivityAnalysisDialog()
        {
            #region Logger
            Log.Debug("{ClassName} {MethodName} {Message} ", "DemandAndSensitivityAnalysisDialog", "DemandAndSensitivityAnalysisDialog", "Instantiating DemandAndSensitivityAnalysisDialog");
            #endregion

            // Dictionary is a reference type, so the dialog shares the
            // ApplyToRadioButton.list_AllSites object rather than a copy, and DoValidateChanges
            // later empties that shared dictionary.
            allSitesList = ApplyToRadioButton.list_AllSites;
            InitializeComponent();
        }
        #endregion

        #region SitePropertyChanged to UI
        /// <summary>
        /// Core code to handle a change to the SitePropertyChanged to UI:
        /// this property is controlled by the base class called <code>MasterSiteBasedDialog</code>.
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // With no site there is nothing to check targets against, so the stored values and the
            // DialogEdited flag are left as they are.
            if (Site == null)
            {
                return;
            }

            Analysis analysisdata = Site.AnalysisData;
            Result_target analysis = Site.ResultTarget_DemandSensitivity;

            // Both targets are checked against the new site's movements before the pedestrian
            // option is adjusted below.
            CheckResultForMovVehOD();
            CheckResultForPedMov();

            bool hasPedsOnLeg = Site.HasRunningPedsOnLeg;
            bool hasPedsDiagonal = Site.HasRunningPedDiagonal;
            // Peds only on legs gives origin, and peds only on diagonals gives destination; when
            // both or neither are present, the stored Pedmov_option is kept.
            if (hasPedsOnLeg && !hasPedsDiagonal)
            {
                analysis.Pedmov_option = (int)enumPeddemandOrigin_Destination.origin;
            }
            else if (!hasPedsOnLeg && hasPedsDiagonal)
            {
                analysis.Pedmov_option = (int)enumPeddemandOrigin_Destination.destination;
            }

            // The roundabout parameter group is reset to the general group for any site that is
            // not a roundabout, so a non-roundabout site never keeps that group selected.
            if (!Site.IsRoundabout && analysisdata.Selected_sensitivity_groupno == (int)enumDemandSensitivityGroups.roundaboutParameters)
            {
                analysisdata.Selected_sensitivity_groupno = (int)enumDemandSensitivityGroups.generalParameters;
            }

            // Resetting DialogEdited after the corrections above leaves the dialog marked unedited
            // even when targets were changed here.
            DialogEdited = false;
        }

        /// <summary>
        /// Keeps Vehmov_origin and Vehmov_dest naming an existing movement: it keeps the origin if
        /// any movement starts there, otherwise it takes the first sorted movement's origin. For
        /// example, with movements (1,3) and (2,3) and a stored (2,4), the destination becomes 3.
        /// With no movements, the target is left unchanged.
        /// </summary>
        private void CheckResultForMovVehOD()
        {
            if (Site == null)
            {
                return;
            }

            Result_target analysis = Site.ResultTarget_DemandSensitivity;

            var SortedExistingMovVehODs = Site.SortedExistingMovVehODs;

            if (SortedExistingMovVehODs.Any())
            {
                if (!SortedExistingMovVehODs.Any(m => (int)m.Origin == analysis.Vehmov_origin && (int)m.Destination == analysis.Vehmov_dest))
                {
                    Movement_vehicle_od x = SortedExistingMovVehODs.FirstOrDefault(m => (int)m.Origin == analysis.Vehmov_origin);
                    if (x == null)
                    {
                        x = SortedExistingMovVehODs.First();
                        analysis.Vehmov_origin = (int)x.Origin;
                    }
                    analysis.Vehmov_dest = (int)x.Destination;
                }
            }

            Update_MovementClassList_For_VehMov();
        }

        /// <summary>
        /// The reports name the pedestrian movement by its origin, type and stage, and the dialog
        /// picks only the origin leg: a stored movement that is not on that leg gives way to the
        /// leg's first one (or, with no movement there, to the site's first), as above.
        /// </summary>
        private void CheckResultForPedMov()
        {
            // Site is not checked for null here; both callers test it before calling.
            Result_target analysis = Site.ResultTarget_DemandSensitivity;
            // Flattens every leg's pedestrian movements in leg order, so First() is the first
            // movement of the first leg.
            List<Movement_ped> legPeds = Site.SortedLegsWithPedMovs.SelectMany(l => l.SortedExistingMovementPeds).ToList();
            if (legPeds.Any() && !legPeds.Contains(Site.AnalysisData.SelectedResultPedMov))
            {
                Movement_ped x = legPeds.FirstOrDefault(m => (int)m.Origin == analysis.Pedmov_origin) ?? legPeds.First();
                // Origin, type and stage are all copied from one movement, so together they always
                // name that movement.
                analysis.Pedmov_origin = (int)x.Origin;
                analysis.Pedmov_type = x.Type;
                analysis.Pedmov_stage_no = x.Stage_no;
            }
        }

        #endregion SitePropertyChanged to UI
        #region ValidateChanges to UI
        /// <summary>
        /// Core code to validate the change if there is an input error:
        /// The base.ValidateChanges() property is controlled by the base class named <code>MasterSiteBasedDialog</code>.
        /// </summary>
        /// <returns></returns>
        protected override bool DoValidateChanges()
        {
            #region Logger
            Log.Debug("{ClassName} {MethodName} {Message} ", "DemandAndSensitivityAnalysisDialog", "DoValidateChanges", "Running DoValidateChanges");
            #endregion

            // An input error returns false before anything is applied, so the pending all-sites
            // entries are kept rather than applied or cleared.
            if (this.HasInputError(this))
            {
                return false;
            }
            else
            {
                if (allSitesList != null)
                {
                    // Each key is the parameter name that its stored record was registered under,
                    // and it is passed back to ApplyToAllSitesAnalysi.
                    foreach (var siteName in allSitesList.Keys)
                    {
                        (allSitesList[siteName] as IAllSitesAnalysi).ApplyToAllSitesAnalysi(siteName);
                    }
                    // Clearing the dictionary after the loop stops a later validation from
                    // applying the same entries again.
                    allSitesList.Clear();
                }
                return true;
            }


        }
        #endregion Validate Changes to UI

        #region QuickInput to UI

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }
        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only when the last focused field sits in the same TabItem as
            // the button. Focusing the button with no earlier field, or from another tab, disables
            // it.
            if (PreviousFocusedControl == null || PreviousFocusedControl.FindAncestor<TabItem>() != (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = false;
            }
            else
            {
                IsQuickInputEnabled = true;
            }
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Forgetting the previous control means quick input needs a field to be focused again
            // before the button is enabled.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl is ComboBox)
            {
                var _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton || PreviousFocusedControl is CheckBox)
            {
                var _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox || PreviousFocusedControl is TextBox)
            {
                var _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
        }

        #endregion QuickInput to UI
        #region QuickInput To ALL Sites To UI
        /// <summary>
        /// Pending copies keyed by parameter name, each mapped to the record to copy; set in the
        /// constructor and drained by DoValidateChanges.
        /// </summary>
        private Dictionary<string, object> allSitesList;

        #region Branch off to ApplyResultForMovVehOD
        // Call with event You should call this method once something is changed from Controls
        private void MovOriginCbobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means nothing was replaced, as on the first selection, so only
            // a change away from an earlier origin triggers the check.
            if (e.RemovedItems.Count > 0 && Site != null)
            {
                CheckResultForMovVehOD();
            }
        }
        private void Update_MovementClassList_For_VehMov()
        {
            if (Site != null)
            {
                Result_target analysis = Site.ResultTarget_DemandSensitivity;

                List<Movement_class> dataSource = null;

                // Finds the movement for the current origin and destination; a destination chosen
                // by the user may match none.
                Movement_vehicle_od movement_vehicle_od = Site.SortedExistingMovVehODs.FirstOrDefault(o => (int)o.Origin == Site.ResultTarget_DemandSensitivity.Vehmov_origin
                   && (int)o.Destination == Site.ResultTarget_DemandSensitivity.Vehmov_dest);

                if (movement_vehicle_od == null)
                {
                    // With no matching movement the list is empty and lacks the All entry, so the
                    // MC_class reset below is skipped.
                    dataSource = new List<Movement_class>();
                }
                else
                {
                    // Lists only existing, included classes in MC_class order, with
                    // Movement_class.All inserted at the front.
                    dataSource = movement_vehicle_od.CurrentVersionMovementVehicleODMCs.Where(o => o.Exists
                    && o.Movement_class.Is_included).Select(i => i.Movement_class).OrderBy(i => i.MC_class).ToList();

                    dataSource.Insert(0, Movement_class.All);
                }

                MC_ForVehMov_Cbobox.ItemsSource = dataSource;

                // A stored class missing from a non-empty list is set to 0. For example, a list of
                // All, 1 and 3 with a stored 2 gives 0.
                if (dataSource.Any() && !dataSource.Any(m => m.MC_class == Site.ResultTarget_DemandSensitivity.MC_class))
                {
                    analysis.MC_class = 0;
                }
            }
        }
        #endregion Branch off to ApplyResultForMovVehOD
        #region Branch off to ApplyResultForPedMov
        private void MovDestinationCbobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && Site != null)
            {
                // A destination change can leave the pair with no movement, which the class list
                // update handles by giving an empty list.
                Update_MovementClassList_For_VehMov();
            }
        }

        private void OriginCbobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && Site != null)
            {
                // A new origin leg reruns the pedestrian check, so type and stage follow a
                // movement on that leg.
                CheckResultForPedMov();
            }
        }

        #endregion Branch off to ApplyResultForPedMov

        #region Branch off to ApplyResultForLaneSelection
        private void LaneOriginCboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && Site != null)
            {
                if (LaneOriginCboBox.SelectedItem == null)
                {
                    // Setting SelectedIndex raises SelectionChanged again, but that call has no
                    // removed item and returns at once.
                    LaneOriginCboBox.SelectedIndex = 0;
                }

                Leg selectedLeg = LaneOriginCboBox.SelectedItem as Leg;

                if (selectedLeg != null)
                {
                    // When the stored lane number is not among the chosen leg's approach lanes,
                    // the leg's first sorted approach lane is used.
                    if (!selectedLeg.ApproachLanes.Any(o => o.Laneno == Site.ResultTarget_DemandSensitivity.Laneno))
                    {
                        Site.ResultTarget_DemandSensitivity.Laneno = selectedLeg.SortedApproachLanes.FirstOrDefault().Laneno;
                    }
                }
            }
        }


        private void LaneNoCboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion Branch off to ApplyResultForLaneSelection
        private void BtnQuickInput_Click(object sender, RoutedEventArgs e)
        {
            object target;
            // When the group is bound to a collection, the record copied is the current item of
            // its default view; otherwise it is the DataContext itself.
            if (Demand_Sensitivity_Group.DataContext is IEnumerable)
            {
                target = CollectionViewSource.GetDefaultView(Demand_Sensitivity_Group.DataContext).CurrentItem;
            }
            else
            {
                target = Demand_Sensitivity_Group.DataContext;
            }

            // The dialog's Site is passed on, so the quick input dialog works out its targets from
            // the site now being edited; it offers the site scopes the analysis data takes.
            QuickInputDialog quickInputDialog = new QuickInputDialog() { Site = Site, Record = target, TargetSetting = 24, ParaName_ForDisplay = "Site Demand & Sensitivity", Message = "Apply current settings to" };
            quickInputDialog.Owner = this;
            // ShowDialog blocks until the quick input dialog closes, so the options read below are
            // the user's final choices.
            quickInputDialog.ShowDialog();

            // Only a choice without a movement class (the setting has none) leads to copying; any
            // other choice closes without effect.
            if (quickInputDialog.TargetMCOption != enumSIQuickInputTargetMCOptions.None)
            {
                return;
            }

            // Each scope casts the record to its matching interface and applies it at once under
            // the key "Analysis_option", and also records it in list_AllSites under that key. Any
            // other option does nothing.
            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                    (target as IAllSitesCurrentFolderAnalysis).ApplyToAllSitesCurrentFolderAnalysis("Analysis_option");
                    list_AllSites["Analysis_option"] = target;
                    break;
                case enumSIQuickInputTargetOptions.AllSites:
                    (target as IAllSitesAnalysi).ApplyToAllSitesAnalysi("Analysis_option");
                    list_AllSites["Analysis_option"] = target;
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                    (target as IAllSitesAllSelectedNetworksAnalysis).ApplyToAllSitesAllSelectedNetworksAnalysis("Analysis_option");
                    list_AllSites["Analysis_option"] = target;
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                    (target as IAllSitesAllNetworksAnalysis).ApplyToAllSitesAllNetworksAnalysis("Analysis_option");
                    list_AllSites["Analysis_option"] = target;
                    break;
            }
        }
        #endregion

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // By Loaded the template has been applied, so rootGrid can be found. Its first column
            // takes the remaining width and its second is fixed at 5 pixels.
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);
        }
    }
}
