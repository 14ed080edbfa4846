/*
 * A settings dialog that tracks whether network output is still valid as bound controls are
 * edited. It starts out valid after construction. Each source update from a bound control clears
 * that flag, except updates from a fixed set of controls. Base handling then runs either way.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
namespace AlroVex.SI.UI.Windows {
    using AlroVex.GUIResources;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Shapes = System.Windows.Shapes;
    /// <summary>
    /// AdvancedModelSettingsDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Initialized per instance from the ApplyTo controls' list_AllSites members before the
        /// constructor body runs.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> allSitesList = ApplyToButton.list_AllSites;
        private System.Collections.Generic.Dictionary<string, object> allSitesListForCombobox = ApplyToComboBox.list_AllSites;
        private System.Collections.Generic.Dictionary<string, object> allSitesListForCheckbox = ApplyToCheckBox.list_AllSites;
        private bool outsideModified = true;
        private string _previousCostUnit;
        protected override void DialogSourceUpdated(System.Object sender, System.Windows.Data.DataTransferEventArgs e) {
            // Edits to any control in this list leave the output flag unchanged. Any other bound
            // control's update invalidates it.
            if (e.TargetObject != comboxLOSMethod
                && e.TargetObject != validatedNumericBoxPercentileQueue && e.TargetObject != radioButtonPercentileQueueOption_Average && e.TargetObject != radioButtonPercentileQueueOption_Percentile
                && e.TargetObject != checkBoxShortlaneQueueStorageRatioIncl
                && e.TargetObject != CheckboxExcludeGeometryDelay
                && e.TargetObject != CheckBoxHcmDelayFormula
                && e.TargetObject != CheckBoxHcmQueueFormula
                && e.TargetObject != textBoxCostUnit)
            {
                this.IsNetworkOutputValid = false;
            }
            // Runs for every update, excluded or not, after the flag is set.
            base.DialogSourceUpdated(sender, e);
        }
        public AdvancedModelSettingsDialog() {
            InitializeComponent();
            // Set after InitializeComponent, so the dialog opens as valid.
            this.IsNetworkOutputValid = true;
        }
    }
}
