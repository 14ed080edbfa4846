using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Picks the route user report templates the route user report button opens for the selected
    /// routes (as the network user report dialog does for networks).
    /// </summary>
    public partial class RouteUserReportDialog : SI.UI.Controls.GeneralPurposeModelDialog
    {
        #region - Dependency properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteUserReportDialog));
        public bool DialogEdited { get { return ((bool)GetValue(DialogEditedProperty)); } set { SetValue(DialogEditedProperty, value); } }

        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<SI.Data.Route>), typeof(RouteUserReportDialog), new UIPropertyMetadata(null, (s, e) => ((RouteUserReportDialog)s).RoutesPropertyChanged(e)));
        public IEnumerable<SI.Data.Route> Routes { get { return ((IEnumerable<SI.Data.Route>)GetValue(RoutesProperty)); } set { SetValue(RoutesProperty, value); } }

        public static readonly DependencyProperty TemplateSourceProperty = DependencyProperty.Register("TemplateSource", typeof(ObservableCollection<Data.UserReportTemplate>), typeof(RouteUserReportDialog));
        public ObservableCollection<Data.UserReportTemplate> TemplateSource { get { return ((ObservableCollection<Data.UserReportTemplate>)GetValue(TemplateSourceProperty)); } set { SetValue(TemplateSourceProperty, value); } }

        #endregion

        private string? _tempXMLFilePath;
        public RouteUserReportDialog()
        {
            InitializeComponent();
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Templates are loaded only once a non-null route set is assigned.
            if (Routes == null) return;
            TemplateSource = Classes.UserReportTemplateManager.Instance.DataContainer.RouteUserReportTemplateObservableCollection;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot the current user settings, so that Cancel can restore them from this file.
            _tempXMLFilePath = Classes.TempFilesManager.AllocateTransitoryTempFile();
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshTemplatesSelection();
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
            Classes.TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath!);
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
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath!);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited) Classes.UserSettingsManager.UserSetting.IsModified = true;
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
                Classes.UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath!);
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // No template selected blocks OK.
            if (TemplateSource.All(t => !t.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        private void RefreshTemplatesSelection()
        {
            checkboxSelectAllTemplates.IsChecked = TemplateSource.All(o => o.IsSelected) ? true
                : TemplateSource.All(o => !o.IsSelected) ? false
                : null;
        }

        private void TemplateCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshTemplatesSelection();
        }

        private void checkboxSelectAllTemplates_Click(object sender, RoutedEventArgs e)
        {
            // Null goes to false and false to true, so the box is never left indeterminate.
            switch (checkboxSelectAllTemplates.IsChecked)
            {
                case null: checkboxSelectAllTemplates.IsChecked = false; break;
                case false: checkboxSelectAllTemplates.IsChecked = true; break;
            }
            foreach (var template in TemplateSource) template.IsSelected = checkboxSelectAllTemplates.IsChecked == true;
            DialogEdited = true;
        }
    }
}
