/*
 * Edits, validates and commits the analysis settings of the Network held by the window, along with
 * a working list of movement classes. SaveAnalysisNetworkData drives the commit. It calls
 * ValidateEntry, which first lets InvalidateUnitCostsIfNecessary clear the validity flags of
 * out-of-range fields and then reports the first failing field in a modal dialog. On success it
 * derives cost totals and per-km cost strings from the matching cost-rates category, pushes
 * network-level flags down to the movement classes, commits them, recomputes network speed
 * averages and snapshots the saved properties. Route selection and closing share the network's
 * selectedRoute and filter_route fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using Microsoft.Win32;
using Category = AlroVex.SI.UI.UserSettings.Category;
using TextBox = System.Windows.Controls.TextBox;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for NetworkDataWindow.xaml
/// </summary>
public partial class NetworkDataWindow : MasterNetworkBasedDialog
{
    #region Fields

    private AutoCompleteObservableCollection<string> _autoCompleteItem;

    /// <summary>
    /// Rebuilds the list on every read from the category names in the user settings, skipping
    /// categories whose name is empty, so it always reflects the current store; the field only
    /// holds the last result built. On any exception it logs and yields null. Setting it raises a
    /// change notification for bindings.
    /// </summary>
    private AutoCompleteObservableCollection<string> AutoCompleteItem
    {
        get
        {
            try
            {
                IMyUserSettings settings = MyAppServices.UserSettingsStore.UserSettings;
                var autoCompleteCatNames = new AutoCompleteObservableCollection<string>
                                               {
                                                   ValueFunc = nw=>nw
                                               };
                CategoryStore catStore = settings.CategoryStore;
                foreach (Category cat in from category in catStore.Categories
                                         where !(category.Name.IsStringEmpty())
                                         select category)
                    autoCompleteCatNames.Add(cat.Name);

                _autoCompleteItem = autoCompleteCatNames;
                return _autoCompleteItem;
            }
            catch (Exception e)
            {
                LocalExceptionHander(e, "NetworkDataWindow - AutoCompleteItem");
            }
            return null;
        }
        set
        {
            _autoCompleteItem = value;
            OnPropertyChanged("AutoCompleteItem");
        }
    }

    /// <summary>
    /// Both focus handlers do nothing while _popUpWithFocus is null; getting and losing focus set
    /// different opacities on the same popup.
    /// </summary>
    private void Popup_GotFocus(object sender, RoutedEventArgs e)
    {
        if (_popUpWithFocus != null)
        {
            try
            {
                _popUpWithFocus.Opacity = 10;
            }
            catch (Exception errorMsg)
            {
                LocalExceptionHander(errorMsg, "NetworkFullEditIntput - Popup_GotFocus");
            }
        }
    }

    private void Popup_LostFocus(object sender, RoutedEventArgs e)
    {
        if (_popUpWithFocus != null)
        {
            try
            {
                _popUpWithFocus.Opacity = 100;
            }
            catch (Exception errorMsg)
            {
                LocalExceptionHander(errorMsg, "NetworkFullEditIntput - Popup_LostFocus");
            }
        }
    }

    private Popup _popUpWithFocus;

    #endregion

    #region Network Properties

    /// <summary>
    /// The network being edited; the methods here use this field directly rather than the Network
    /// property, so it must be set before any handler or save runs.
    /// </summary>
    private Network _network;

    public Network Network
    {
        get
        {
            try
            {
                return _network;
            }
            catch (Exception e)
            {
                LocalExceptionHander(e, "NetworkDataWindow - Network.getter");
                return null;
            }
        }
        set
        {
            try
            {
                _network = value;
            }
            catch (Exception e)
            {
                LocalExceptionHander(e, "NetworkDataWindow - Network.setter");
            }
        }
    }

    #endregion

    #region TextBox Focus and LostFocus

    #endregion

    #region Quick input ... alternate row colours in data grid

    /// <summary>
    /// Stripes rows by index: even rows (0, 2, 4…) get AlternativeStripesTextBox and odd rows get
    /// RecordUnHighligthedTextBox. The brush is set each time a row loads, so a recycled row takes
    /// the colour of its new index.
    /// </summary>
    private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        if (e.Row.GetIndex() % 2 == 0)
        {
            e.Row.Background = new SolidColorBrush(LinkButton.AlternativeStripesTextBox);
        }
        else
        {
            e.Row.Background = new SolidColorBrush(LinkButton.RecordUnHighligthedTextBox);
        }
    }

    #endregion

    #region Events

    public static readonly RoutedCommand AddCategoryCommand = new RoutedCommand("AddCategoryCommand",
                                                                                typeof(NetworkDataWindow));

    public static readonly RoutedCommand ResetDefaultMeasure = new RoutedCommand("ResetDefaultMeasure",
                                                                typeof(NetworkDataWindow));

    /// <summary>
    /// List positions are zero-based while the route numbers stored on the network start at 1, with
    /// 0 used for no route. Selecting the third entry (index 2) stores 3 in both selectedRoute and
    /// filter_route, and clearing the selection (index -1) stores 0.
    /// </summary>
    private void listboxRoute_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (RouteList.SelectedIndex >= 0)
        {
            _network.selectedRoute = RouteList.SelectedIndex + 1;
            _network.filter_route = RouteList.SelectedIndex + 1;
        }
        else
        {
            _network.selectedRoute = 0;
            _network.filter_route = 0;
        }
    }

    /// <summary>
    /// Clears the unsaved-change flag and returns the route fields to 0, the same state as an empty
    /// route selection.
    /// </summary>
    private void CloseNetworkDataWindow()
    {
        try
        {
            _dataHasChanged = false;
            _network.selectedRoute = 0;
            _network.filter_route = 0;
        }
        catch (Exception e)
        {
            LocalExceptionHander(e, "NetworkDataWindow - btnCancel_Click");
        }
    }

    #endregion

    #region InvalidateUnitCostsIfNecessary

    /// <summary>
    /// Only clears validity flags and never sets them back to true, apart from
    /// percentile_queue_validity, so a flag made false here stays false until other code resets it.
    /// Initial cost, discount rate, fuel cost and fund limit must be at least 0. The discount
    /// period may not exceed the project's evaluationTime, peak times must lie within 0 to 168
    /// inclusive, and digits_audit within 0 to 6 inclusive.
    /// </summary>
    private void InvalidateUnitCostsIfNecessary()
    {
        try
        {
            // If no model is selected, reading evaluationTime below throws and the catch logs it,
            // so only the checks before that point take effect.
            MyProject.Project project = MyAppServices.ModelStore.SelectedModel;
            if (_network.initial_cost < 0)
            {
                _network.initial_cost_validity = false;
            }
            if (_network.defaultDiscountRate < 0)
            {
                _network.defaultDiscountRate_validity = false;
            }
            if (_network.discountPeriodWeeks > project.evaluationTime)
            {
                _network.discountPeriodWeeks_validity = false;
            }
            if (_network.peakTimesInHours < 0 ||
                _network.peakTimesInHours > 168)
            {
                _network.peakTimesInHours_validity = false;
            }
            if (_network.fuelCostPerVeh < 0)
            {
                _network.fuelCostPerVeh_validity = false;
            }
            if (_network.digits_audit > 6 || _network.digits_audit < 0)
            {
                _network.digits_audit_validity = false;
            }
            if (_network.fundLimit < 0)
            {
                _network.fundLimit_validity = false;
            }
            
            // Marks the queue percentile valid when averages are chosen, or when percentiles are
            // chosen for any measure other than QUEUE_INCRE; in the remaining case the flag keeps
            // its current value for ValidateEntry to test.
            if (((Radio_Button_Percentile.IsChecked == true) && (_network.selectedMeasure != MyProject.myTASIDRAEvents.QUEUE_INCRE)) ||
                (Radio_Button_Average.IsChecked == true))
            {
                _network.percentile_queue_validity = true;
            }
        }
        catch (Exception ex)
        {
            LocalExceptionHander(ex, "NetworkDataWindow - InvalidateUnitCostsIfNecessary");
        }
    }

    #endregion

    #region DataEntryError

    /// <summary>
    /// ShowDialog blocks until the user dismisses the message, so callers return false only after
    /// the error has been seen.
    /// </summary>
    private void DataEntryError(string error)
    {
        var errorDlg = new ErrorMessageDialog(error);
        errorDlg.ShowDialog();
        errorDlg.Close();
    }

    #endregion

    #region ValidateEntry

    /// <summary>
    /// Stops at the first failing check and shows one message. The order is line colour, queue
    /// percentile, initial cost, discount rate, discount period, peak times, fuel cost,
    /// digits_audit, fund limit. Quick input is marked closed even when validation fails.
    /// </summary>
    private bool ValidateEntry()
    {
        InvalidateUnitCostsIfNecessary();
        Network network = _network;
        MyProject.Project project = MyAppServices.ModelStore.SelectedModel;
        _network.isQuickInputOpen = false;

        //check color input
        string colorRegEx = @"\G#(?=[A-F\d])(?:(?:[A-F\d]{3}){1,2})\z";
        // Requires "#" followed by exactly 3 or 6 upper-case hex digits up to the end of the
        // string. "#F0A" and "#00FF7F" pass, while "#f0a" (lower case) and "#F0A1" (four digits)
        // fail. The rejected value is echoed in the message.
        Match mtcColor = Regex.Match(_network.lineColour, colorRegEx);
        if (!mtcColor.Success)
        {
            DataEntryError(Local.GetValue("input_validation.error_line_colour0") + Environment.NewLine + _network.lineColour + Environment.NewLine);
            return false;
        }

        // This check applies only with the Percentile option selected and validatedQueuePercentile
        // still at -1; any other value skips the percentile_queue_validity test.
        if (Radio_Button_Percentile.IsChecked.GetValueOrDefault())
        {
            if (_network.validatedQueuePercentile == -1)
            {
                if (!network.percentile_queue_validity)
                {
                    DataEntryError(Local.GetValue("input_validation.error_detailsrequirequeuepercentile"));
                    return false;
                }
            }
        }

        if (!network.initial_cost_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequireinitialcost"));
            return false;
        }
        if (!network.defaultDiscountRate_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequirediscountrate"));
            return false;
        }
        if (!network.discountPeriodWeeks_validity)
        {
            // The message quotes the project's evaluationTime with the weeks unit label, the same
            // limit tested in InvalidateUnitCostsIfNecessary.
            DataEntryError(Local.GetValue("input_validation.error_detailsrequirediscountperiod") + " " +
                                                        project.evaluationTime + " " +
                                                        Local.GetValue("window_networkdatawindow.units_weeks") +
                            Environment.NewLine +
                        Local.GetValue("window_networkdatawindow.entry_not_accepted_discount_period"));
            return false;
        }
        if (!network.peakTimesInHours_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequirepeaktimesinhours"));
            return false;
        }
        if (!network.fuelCostPerVeh_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequirefuelcost"));
            return false;
        }
        if (!network.digits_audit_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequiresigdigits"));
            return false;
        }
        if (!network.fundLimit_validity)
        {
            DataEntryError(Local.GetValue("input_validation.error_detailsrequirefundlimit"));
            return false;
        }

        return true;
    }

    #endregion

    #region SaveAnalysisNetworkData

    /// <summary>
    /// Commits only after ValidateEntry succeeds; otherwise nothing is changed. OKChange is false
    /// for the whole run and set true only as the last step. Nothing here catches exceptions, so a
    /// throw part-way leaves OKChange false.
    /// </summary>
    private void SaveAnalysisNetworkData()
    {
        if (!ValidateEntry())
        {
            return;
        }
        // Reset before the category scan so that, when no matching category is found,
        // hasQueueCostInput stays false and costOutputUnitVolStrings stays null.
        _network.OKChange = false;
        _network.hasQueueCostInput = false;
        _network.costOutputUnitVolStrings = null;
        MyProject.Project project = MyAppServices.ModelStore.SelectedModel;
        CostRatesCategory catCost = null;
        IMyUserSettings settings = MyAppServices.UserSettingsStore.UserSettings;
        // Matches on exact type and on name; GetType equality means subclasses of
        // CostRatesCategory are not taken. Values are recalculated from the project's
        // userValuesOfTime before CostRates is read. If several categories match, each is
        // recalculated and the last one found is used.
        foreach (BaseStoreItem cat in settings.CategoryStore.Categories)
        {
            if (cat.GetType() == typeof(CostRatesCategory))
            {
                if (cat.Name == _network.costRatesCategoryName)
                {
                    catCost = (cat as CostRatesCategory);
                    if (catCost != null) catCost.CalculateValues(project.userValuesOfTime);
                }
            }
        }

        // networkUnitCost becomes the sum of MarginalTotalCost over all cost rates; for example,
        // marginal totals 1.2 and 0.8 give 2.0. hasQueueCostInput becomes true if any rate has a
        // positive queueCost. With no matching category, networkUnitCost is 0.
        double costRates =0;
        if (catCost != null)
        {
            for (int i = 0; i < catCost.CostRates.Count; i++)
            {
                if (catCost.CostRates[i].queueCost > 0)
                {
                    _network.hasQueueCostInput = true;
                }
                costRates = costRates + catCost.CostRates[i].MarginalTotalCost;
            }

            _network.costOutputUnitVolStrings = new List<string>();
            // Builds one string per cost rate, in CostRates order. The value is MarginalTotalCost,
            // plus queueCost when costOutputAgg2Combine is set, scaled by Conversions.MilesTokm(1)
            // and suffixed "/km". Rates whose costOutputUnit is "USD" use currency format "C2"
            // (current-culture symbol, two decimals) and others use "f2", so a scaled 1.5 becomes
            // "1.50/km".
            for (int i = 0; i < catCost.CostRates.Count; i++)
            {
                double v;
                double conv = Conversions.MilesTokm(1);
                if (_network.costOutputAgg2Combine)
                {
                    v = (double)catCost.CostRates[i].MarginalTotalCost + (double)catCost.CostRates[i].queueCost;
                    if (catCost.CostRates[i].costOutputUnit == "USD")
                    {
                        _network.costOutputUnitVolStrings.Add((v * conv).ToString("C2") + "/km");
                    }
                    else
                    {
                        _network.costOutputUnitVolStrings.Add((v * conv).ToString("f2") + "/km");
                    }

                }
                else
                {
                    v = (double)catCost.CostRates[i].MarginalTotalCost;
                    if (catCost.CostRates[i].costOutputUnit == "USD")
                    {
                        _network.costOutputUnitVolStrings.Add((v * conv).ToString("C2") + "/km");
                    }
                    else
                    {
                        _network.costOutputUnitVolStrings.Add((v * conv).ToString("f2") + "/km");
                    }
                }
            }
        }

        _network.networkUnitCost = costRates;

        //synchronize efficiency properties in "movement classes" with the "network" properties for turning, sidfriction and gradient
        if (!_network.isTandemLaneAnalysis)
        {
            // Each network-level flag that is set clears the matching flag on every movement
            // class, while flags clear at network level leave the class values alone.
            // initial_queue, capacity_variation and the three offset fields are zeroed
            // unconditionally. The whole step is skipped in tandem-lane analysis.
            foreach (Network_mc mc in _movementClasses)
            {
                if (_network.DetailInitialQueueDelay)
                {
                    mc.DetailInitialQueueDelay = false;
                }
                if (_network.Merge_UseDefaultDataForAllMovements)
                {
                    mc.UseDefaultDataForAllMovements = false;
                }
                mc.initial_queue = 0; mc.capacity_variation = 0; mc.bay_flare_offset = 0;
                mc.priority_offset = 0; mc.opposing_priority_offset = 0;
                if (_network.turning)
                {
                    mc.turning = false;
                }
                if (_network.sidefriction)
                {
                    mc.sidefriction = false;
                }
                if (_network.gradient)
                {
                    mc.gradient = false;
                }
                if (_network.switchEfficiencyRatesToReductionRates)
                {
                    mc.switchEfficiencyRatesToReductionRates = false;
                }
                if (_network.flaringOffsetMethod_MIMEVIA5)
                {
                    mc.flaringOffsetMethod_MIMEVIA5 = false;
                }
                if (_network.flaringAboveZero)
                {
                    mc.flaringAboveZero = false;
                }
            }
        }

        //If is modifying the Network:
        if (MyAppServices.CurrentAppView != null) //Note: CurrentAppView == null when importing network data because the data window is opened with Open() rather than ShowDialog()
        {
            //Remember the modification of efficiency properties in NetworkDataWindow in order that the changes occurred above can be undone by cancel button
            Mediator.NotifyColleagues("RememberCurrentView", _network.isTandemLaneAnalysis);
        }

        // Cleared again because GetProperties and the svcRoadCapM call below read this flag.
        _network.isQuickInputOpen = false;

        // A class with change_mc set is first marked valid. Then each class with mcprop_validity
        // true and initial_queue other than -1 becomes the current Network_mc and is passed, with
        // its change_mc, to AddAndDeleteNetworkMovementClasses.
        for (int i = 0; i < _movementClasses.Count; i++)
        {
            if (_movementClasses[i].change_mc)
            {
                _movementClasses[i].movementClass_validity = true;
            }

            if (_movementClasses[i].mcprop_validity == true && _movementClasses[i].initial_queue != -1)
            {
                _network.Network_mc = _movementClasses[i];
                _network.AddAndDeleteNetworkMovementClasses(_movementClasses[i], _movementClasses[i].change_mc);
            }
        }
        
            MyAppServices.LogService.Here("Entering : SaveAnalysisNetworkData");

            //Calculate network-level average min speeds
            _movementClasses = _network.Network_mcs;
            // Speeds are read from the network's committed movement classes, which replace the
            // working list just above. The sums hold values after UserDistance3DTokm conversion,
            // and count includes only classes with a positive MinSpeedProvidedBySignalControl.
            decimal min_speed = 0;
            decimal entry_min_speed = 0;
            decimal exit_min_speed = 0;

            decimal ped_min_speed = 0;
            int count = 0;
            // Requires at least one movement class. The exit speed starts from the first class and
            // the loop raises it to the largest ExitSpeedProvidedBySignalControl, so 40, 55 and 50
            // end at 55 before conversion.
            decimal exitSpeedInXUserUnits = (decimal)_movementClasses[0].ExitSpeedProvidedBySignalControl;
            exit_min_speed = (decimal)Conversions.UserDistance3DTokm(exitSpeedInXUserUnits);
            for (int i = 0; i < _movementClasses.Count; i++)
            {
                if (_movementClasses[i].MinSpeedProvidedBySignalControl > 0)
                {
                    min_speed = min_speed + (decimal)Conversions.UserDistance3DTokm(_movementClasses[i].MinSpeedProvidedBySignalControl);
                    count++;
                }
                if (_movementClasses[i].EntryMinSpeedProvidedBySignalControl > 0)
                {
                    entry_min_speed = entry_min_speed + (decimal)Conversions.UserDistance3DTokm(_movementClasses[i].EntryMinSpeedProvidedBySignalControl);
                }
                
                if (exitSpeedInXUserUnits < _movementClasses[i].ExitSpeedProvidedBySignalControl)
                {
                    exitSpeedInXUserUnits = _movementClasses[i].ExitSpeedProvidedBySignalControl;

                    exit_min_speed = (decimal)Conversions.UserDistance3DTokm(exitSpeedInXUserUnits);
                }

                    // Positive pedestrian minimum speeds are summed, and the total, converted back
                    // with kmInUserDistance3D, becomes networkAvgPedMinSpeed.
                    if (_movementClasses[i].PedMinSpeedProvidedBySignalControl > 0)
                    {
                        ped_min_speed = ped_min_speed + (decimal)Conversions.UserDistance3DTokm(_movementClasses[i].PedMinSpeedProvidedBySignalControl);
                    }
            }

            _network.networkAvgPedMinSpeed = (decimal)Conversions.kmInUserDistance3D(ped_min_speed);
            _network.networkExitSpeed = (decimal)Conversions.kmInUserDistance3D(exit_min_speed);

            // Both averages divide by count, so entry speeds of classes without a positive min
            // speed still add to the entry sum. Converted min speeds 30, 0, 50 with entry speeds
            // 20, 10, 0 give count 2, average min 40 and average entry 15. With count 0 the entry
            // average is set to 0 and networkAvgMinSpeed keeps its previous value.
            if (count > 0)
            {
                _network.networkAvgEntryMinSpeed = entry_min_speed / count;

                //Adjust the average min speeds to be more than zero if the site exit speed is more than zero so that the travel distance can be calculated
                if (_network.networkAvgEntryMinSpeed <= 0M)
                {
                    // Falls back to the network exit speed only when the site-level entry speed is
                    // also not positive; if the site-level value is positive, the non-positive
                    // average is kept.
                    decimal entrySpeedInXUserUnitsSiteLevel = Conversions.UserDistance3DTokm((double)_network.entryMinSpeedProvidedBySignalController);
                    if (entrySpeedInXUserUnitsSiteLevel <= 0M)
                    {
                        _network.networkAvgEntryMinSpeed = _network.networkExitSpeed;
                    }
                }
                decimal networkAvgMinSpeed = min_speed / count;

            //Adjust the average min speeds to be more than zero if the site exit speed is more than zero so that the travel distance can be calculated
            if (networkAvgMinSpeed <= 0M)
                {
                    // With a non-positive site-level min speed, the entry average is used if the
                    // largest exit speed is not positive, otherwise the network exit speed. With a
                    // positive site-level value, the computed average is kept.
                    decimal minSpeedInXUserUnitsSiteLevel = Conversions.UserDistance3DTokm((double)_network.minSpeedProvidedBySignalController);
                    if (minSpeedInXUserUnitsSiteLevel <= 0M)
                    {
                        if (exitSpeedInXUserUnits <= 0M)
                        {
                            _network.networkAvgMinSpeed = _network.networkAvgEntryMinSpeed;
                        }
                        else
                        {
                            _network.networkAvgMinSpeed = _network.networkExitSpeed;
                        }
                    }
                    else
                    {
                        _network.networkAvgMinSpeed = networkAvgMinSpeed;
                    }
                }  
                else
                {
                    _network.networkAvgMinSpeed = networkAvgMinSpeed;
                }
            }
            else
            {
                _network.networkAvgEntryMinSpeed = 0;
            }
            // Recomputed from svcRoadCapMethod and maxDegreeOfSaturation. Since isQuickInputOpen
            // was cleared above, the last argument is usageFlowRateropertyForPci unless the flag
            // was set again in between, in which case false is passed.
            _network.svcRoadCapM = CongestionFunctions.CalcSvcRoadCapM(_network.svcRoadCapMethod, -1, _network.maxDegreeOfSaturation, _network.isQuickInputOpen ? false : _network.usageFlowRateropertyForPci);

            // The snapshot is taken after every derived value above is set, so it records the
            // committed state; OnPropertyChanged then makes bindings on Network refresh.
            _network.lastSavedProperties = _network.GetProperties(_network.isQuickInputOpen, false, this);

            OnPropertyChanged("Network");
            MyAppServices.LogService.Done();
        _network.OKChange = true;
    }

    #endregion
}
