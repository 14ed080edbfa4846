using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;

using Xceed.Wpf.Toolkit;
using static AlroVex.SI.Data.Models;
using static AlroVex.SI.Licensing.Licensing;
using static AlroVex.SI.UI.Modelling.Calibration.PQueueSummaryWindow;
using AlroVex.SI.UI.Windows.SiteSummaries;
using static AlroVex.SI.Graphics.Layout.LayoutOptions;

using AlroVex.Logging;
using AlroVex.SI.UI.ConfigurationForms;

namespace AlroVex.SI.UI.Windows;

public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog, IComponentConnector
{
    /// <summary>
    /// WPF calls this while the XAML loads, once for each element that has a name or an event hook,
    /// passing that element's connection ID. The IDs follow the order of those elements in the
    /// XAML, so adding, removing or reordering elements there renumbers every case after the
    /// change. Each cast must match the element type declared in the XAML, or loading throws
    /// InvalidCastException.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "10.0.1.0"), EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            // The dialog's own root element is stored as dialog, so XAML bindings and code can
            // reach the window by name.
            case 1:
                dialog = (AlroVex.SI.UI.Windows.AdvancedModelSettingsDialog)target;
                break;
            // One import handler serves the import button on every tab (see also 4, 16, 25, 49).
            // It must work out from its arguments which tab raised the click.
            case 2:
                this.tabControlParameterSettings = (System.Windows.Controls.TabControl)target;
                break;
            case 3:
                this.tabitemextOptions = (System.Windows.Controls.TabItem)target;
                break;
            // The same three button handlers are wired on every tab (see also 5, 17, 26, 45).
            // Click, GotFocus and LostFocus are wired together, so the quick input button knows
            // when it holds focus.
            case 4:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.buttonCopyParamSettingsImport_Click);
                break;
            // This quick input button has no field of its own. It can only be reached through the
            // sender argument of its handlers.
            case 5:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                ((System.Windows.Controls.Button)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                ((System.Windows.Controls.Button)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                break;
            case 6:
                this.comboxLOSMethod = (System.Windows.Controls.ComboBox)target;
                // Controls that quick input can fill register GotFocus and LostFocus as a pair, so
                // the current target is set on entry and cleared on exit. A new target control
                // needs both handlers.
                this.comboxLOSMethod.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.comboxLOSMethod.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 7:
                this.comboxLevelOfServiceTarget = (System.Windows.Controls.ComboBox)target;
                this.comboxLevelOfServiceTarget.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.comboxLevelOfServiceTarget.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 8:
                this.comboxPedLevelOfServiceMethod = (System.Windows.Controls.ComboBox)target;
                this.comboxPedLevelOfServiceMethod.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.comboxPedLevelOfServiceMethod.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 9:
                this.comboxPedLevelOfServiceTarget = (System.Windows.Controls.ComboBox)target;
                this.comboxPedLevelOfServiceTarget.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.comboxPedLevelOfServiceTarget.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 10:
                this.comboxPerformanceMeasure = (System.Windows.Controls.ComboBox)target;
                this.comboxPerformanceMeasure.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.comboxPerformanceMeasure.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 11:
                this.radioButtonPercentileQueueOption_Average = (System.Windows.Controls.RadioButton)target;
                this.radioButtonPercentileQueueOption_Average.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.radioButtonPercentileQueueOption_Average.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 12:
                this.radioButtonPercentileQueueOption_Percentile = (System.Windows.Controls.RadioButton)target;
                this.radioButtonPercentileQueueOption_Percentile.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.radioButtonPercentileQueueOption_Percentile.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            // This box gets no quick input focus handlers, unlike the radio buttons beside it, so
            // quick input never targets it.
            case 13:
                this.validatedNumericBoxPercentileQueue = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 14:
                this.checkBoxShortlaneQueueStorageRatioIncl = (System.Windows.Controls.CheckBox)target;
                this.checkBoxShortlaneQueueStorageRatioIncl.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.checkBoxShortlaneQueueStorageRatioIncl.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 15:
                this.tabitemextModelParameters = (System.Windows.Controls.TabItem)target;
                break;
            case 16:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.buttonCopyParamSettingsImport_Click);
                break;
            case 17:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                ((System.Windows.Controls.Button)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                ((System.Windows.Controls.Button)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                break;
            case 18:
                this.listbox_PassengerCarEqui_MC = (System.Windows.Controls.ListBox)target;
                break;
            case 19:
                this.listbox_PassengerCarEqui_MC2 = (System.Windows.Controls.ListBox)target;
                break;
            case 20:
                this.CheckboxExcludeGeometryDelay = (System.Windows.Controls.CheckBox)target;
                this.CheckboxExcludeGeometryDelay.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.CheckboxExcludeGeometryDelay.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 21:
                this.CheckBoxHcmDelayFormula = (System.Windows.Controls.CheckBox)target;
                // Click is wired here on top of the focus pair. It fires only on user clicks, not
                // on changes made through bindings.
                this.CheckBoxHcmDelayFormula.Click += new System.Windows.RoutedEventHandler(this.CheckBoxHcmDelayFormula_Click);
                this.CheckBoxHcmDelayFormula.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.CheckBoxHcmDelayFormula.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 22:
                this.CheckBoxHcmQueueFormula = (System.Windows.Controls.CheckBox)target;
                this.CheckBoxHcmQueueFormula.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.CheckBoxHcmQueueFormula.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 23:
                this.tabitemextCostEfficiency = (System.Windows.Controls.TabItem)target;
                break;
            case 24:
                this.Button_ResetToDefaults_Cost = (System.Windows.Controls.Button)target;
                this.Button_ResetToDefaults_Cost.Click += new System.Windows.RoutedEventHandler(this.Button_ResetToDefaults_Cost_Click);
                break;
            case 25:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.buttonCopyParamSettingsImport_Click);
                break;
            case 26:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                ((System.Windows.Controls.Button)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                ((System.Windows.Controls.Button)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                break;
            case 27:
                this.listbox_MC = (System.Windows.Controls.ListBox)target;
                // listbox_MC and listboxMC (46) share one SelectionChanged handler. The handler
                // has to tell the two apart by sender, because they sit on different tabs.
                this.listbox_MC.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listboxMC_SelectionChanged);
                break;
            // This combo box has no field. Its SelectionChanged handler gets it only through
            // sender.
            case 28:
                ((System.Windows.Controls.ComboBox)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                ((System.Windows.Controls.ComboBox)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                ((System.Windows.Controls.ComboBox)target).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.dataComboboxProgInput_SelectionChanged);
                break;
            case 29:
                // The field is named as a group box but holds a StackPanel. Changing the XAML
                // element to a GroupBox would break this cast.
                this.groupBoxVehicleCost = (System.Windows.Controls.StackPanel)target;
                break;
            case 30:
                ((System.Windows.Controls.ComboBox)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                ((System.Windows.Controls.ComboBox)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 31:
                this.Fuelpumpprice = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 32:
                this.Resourcecostfactor = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 33:
                this.Runcostfuelratio = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 34:
                this.Averageincome = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 35:
                this.Timevaluefactor = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 36:
                this.groupBoxCostOptions = (System.Windows.Controls.GroupBox)target;
                break;
            case 37:
                this.textBoxCostUnit = (System.Windows.Controls.TextBox)target;
                this.textBoxCostUnit.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                this.textBoxCostUnit.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                // SourceUpdated is raised only when the binding on this TextBox sets
                // NotifyOnSourceUpdated. Without that flag the handler never runs, even when the
                // bound value changes.
                this.textBoxCostUnit.SourceUpdated += new System.EventHandler<System.Windows.Data.DataTransferEventArgs>(this.textBoxCostUnit_SourceUpdated);
                break;
            case 38:
                this.groupBoxPedCost = (System.Windows.Controls.GroupBox)target;
                break;
            case 39:
                this.PedAverageincome = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            case 40:
                this.PedTimevaluefactor = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            // This checkbox has no field. It takes part in quick input only through its focus
            // handlers.
            case 41:
                ((System.Windows.Controls.CheckBox)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                ((System.Windows.Controls.CheckBox)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 42:
                this.tabitemextFuelAndEmissions = (System.Windows.Controls.TabItem)target;
                break;
            case 43:
                this.Button_ResetToDefaults_FuelEmission = (System.Windows.Controls.Button)target;
                this.Button_ResetToDefaults_FuelEmission.Click += new System.Windows.RoutedEventHandler(this.Button_ResetToDefaults_FuelEmission_Click);
                break;
            case 44:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.buttonCopyParamSettingsImport_Click);
                break;
            case 45:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                ((System.Windows.Controls.Button)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                ((System.Windows.Controls.Button)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                break;
            case 46:
                this.listboxMC = (System.Windows.Controls.ListBox)target;
                this.listboxMC.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listboxMC_SelectionChanged);
                break;
            case 47:
                this.VehFuelEmissParameters = (System.Windows.Controls.StackPanel)target;
                break;
            case 48:
                this.tabitemextAdvanced = (System.Windows.Controls.TabItem)target;
                break;
            case 49:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.buttonCopyParamSettingsImport_Click);
                break;
            case 50:
                ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                ((System.Windows.Controls.Button)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                ((System.Windows.Controls.Button)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                break;
            case 51:
                this.groupBoxPlatoonDispersionModelParameters = (System.Windows.Controls.GroupBox)target;
                break;
            case 52:
                ((System.Windows.Controls.CheckBox)target).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                ((System.Windows.Controls.CheckBox)target).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                break;
            case 53:
                this.Min_Downstream_Util_Ratio = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                break;
            default:
                // Any ID not listed above sets _contentLoaded instead of wiring an element.
                this._contentLoaded = true;
                break;
        }
    }

    private bool IsCheckBoxEnabled_OriginDestinationWeights(StandardReportTabItem t)
    {
        // The project must match before any membership check. Only reports 202 and 302 can turn
        // the checkbox on; every other ID returns false whatever sites the report covers.
        if (t.Project != Site.Project || (t.ReportID != 202 && t.ReportID != 302))
            return false;

        // A matching network settles it. A null network, or one without this site, falls through
        // to the route check, so the site only needs to be in one of the two.
        if (t.Network != null && t.Network.NetworkSites.Select(s => s.Site).Contains(Site))
            return true;

        // A null route gives false. Contains compares Site with Equals, which is reference
        // equality unless Site's type overrides it.
        return t.Route != null &&
            t.Route.RouteNwSites.Select(s => s.NetworkSite.Site).Contains(Site);
    }

    /// <summary>
    /// Overload for user-built reports. These carry lists of networks and routes and a template,
    /// where standard reports carry a single network, a single route and a report ID.
    /// </summary>
    private bool IsCheckBoxEnabled_OriginDestinationWeights(UserReportTabItem t)
    {
        if (t.Project != Site.Project)
            return false;

        // The template must hold at least one of these four fragment IDs; otherwise the result is
        // false. SelectedTemplate is dereferenced without a null check, so it must be set before
        // this runs. Each Contains walks the fragment list again, so a miss costs four passes.
        if (!(t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20201) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20202) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30201) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30202)))
            return false;

        // Every network's sites are flattened into one sequence. A site shared by several networks
        // just shows up more than once, which does not change the Contains result. An empty list
        // gives false and falls through to the routes.
        if (t.Networks != null && t.Networks.SelectMany(n => n.NetworkSites).Select(a => a.Site).ToList().Contains(Site))
            return true;

        // Null or empty Routes gives false. This check runs only after the network check has
        // failed.
        return t.Routes != null &&
            t.Routes.SelectMany(r => r.RouteNwSites).Select(s => s.NetworkSite.Site).Contains(Site);
    }
}
