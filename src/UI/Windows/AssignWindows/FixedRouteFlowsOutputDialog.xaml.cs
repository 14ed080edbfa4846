using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Picks the movement classes (of report 412) and the trip displays of the fixed route flows
    /// report of the chosen assignment schemes (as the O-D paths output dialog does for report 411).
    /// </summary>
    public partial class FixedRouteFlowsOutputDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(FixedRouteFlowsOutputDialog));
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(FixedRouteFlowsOutputDialog), new UIPropertyMetadata(null, (s, e) => ((FixedRouteFlowsOutputDialog)s).AssignSchemesPropertyChanged(e)));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(FixedRouteFlowsOutputDialog));

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }
            set { SetValue(AssignSchemesProperty, value); }
        }

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        /// <summary>
        /// The routes of the schemes' networks included in the assignment reports: the fixed routes
        /// the report shows. Empty when no scheme is given.
        /// </summary>
        public List<Route> FixedRouteSource { get; private set; } = new List<Route>();

        public IEnumerable<Options_AssignODTripDisplay> TripDisplaySource
        {
            get { return UserSettingsManager.SortedOptions_AssignODTripDisplay.Where(d => d.Visible); }
        }

        #endregion

        private string _tempXMLFilePath;

        public FixedRouteFlowsOutputDialog()
        {
            InitializeComponent();
        }

        void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IEnumerable<AssignScheme> schemes)
            {
                CreateMCSource();
                FixedRouteSource = schemes.SelectMany(s => s.Network.SortedRoutes).Where(r => r.IsIncludedInAssignReports).Distinct().ToList();
            }
        }

        /// <summary>
        /// Offers the report-412 movement classes that appear both in some scheme's volume bin and
        /// in some scheme's network, and class 0.
        /// </summary>
        void CreateMCSource()
        {
            var amcsInOutput = AssignSchemes.SelectMany(s => s.VolumeBin.IncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
            var mcsInNetwork = AssignSchemes.SelectMany(s => s.Network.IncludedMCClasses).Distinct().ToList();
            var intersect = amcsInOutput.Intersect(mcsInNetwork).ToList();
            intersect.Add(0);
            var amcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 412 && intersect.Contains(mc.MC_class)).OrderBy(mc => mc.MC_class).ToList();
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(amcs);
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot the user settings, so that Cancel can restore them.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges()) return;
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        /// <summary>
        /// A movement class and a trip display must be selected.
        /// </summary>
        private bool ValidateChanges()
        {
            if (MovementClassSource.All(mc => !mc.IsSelected) || TripDisplaySource.All(d => !d.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
    }
}
