/*
 * Declares the dialog's two bindable values, its static routed commands for sequences, measures
 * and phases, and a set of predicate methods for LINQ filtering. The predicates read the dialog's
 * Site on each call: the sequence filter compares against Site.SelectedSequenceForEditing, and
 * every Phasemovement_vehicle filter compares against Site.CurrentMC_forSequence. Those members
 * must be set before any filter runs, because the movement predicates read
 * CurrentMC_forSequence.MC_class and would throw on null. Every Phasemovement_vehicle predicate
 * here has the same body, so they differ only in name.
 */
using Newtonsoft.Json;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Windows;
public partial class PhasingTimingDialog
{
    #region Dependency Properties

    /// <summary>
    /// Passing null metadata gives the property a default of null and no change callback. Bindings
    /// and XAML setters call GetValue and SetValue directly, bypassing the wrapper below, so the
    /// wrapper must stay free of extra logic.
    /// </summary>
    public static readonly DependencyProperty AggregatePhaseProperty =
        DependencyProperty.Register("AggregatePhase", typeof(AggregatePhase), typeof(PhasingTimingDialog), null);

    #region AggregatePhase

    public AggregatePhase AggregatePhase
    {
        get
        {
            return (AggregatePhase)GetValue(AggregatePhaseProperty);
        }
        set
        {
            SetValue(AggregatePhaseProperty, value);
        }
    }
    #endregion

    /// <summary>
    /// Assigning a new collection through SetValue notifies bindings of the swap. Adding to or
    /// removing from the current collection raises CollectionChanged instead, with no property
    /// change.
    /// </summary>
    public static readonly DependencyProperty ObservablePerfMeasuresProperty =
        DependencyProperty.Register("ObservablePerfMeasures", typeof(ObservableCollection<int>), typeof(PhasingTimingDialog), null);

    #region ObservablePerfMeasures

    public ObservableCollection<int> ObservablePerfMeasures
    {
        get
        {
            return (ObservableCollection<int>)GetValue(ObservablePerfMeasuresProperty);
        }
        set
        {
            SetValue(ObservablePerfMeasuresProperty, value);
        }
    }

    #endregion
    #endregion

    #region Commands

    /// <summary>
    /// Commands are static, so one instance is shared by every dialog. Each only acts where a
    /// CommandBinding for it is found along the routing path.
    /// </summary>
    public static RoutedCommand NewSequence = new RoutedCommand("NewSequence", typeof(PhasingTimingDialog));
    public static RoutedCommand CloneSequence = new RoutedCommand("CloneSequence", typeof(PhasingTimingDialog));
    public static RoutedCommand DeleteSequence = new RoutedCommand("DeleteSequence", typeof(PhasingTimingDialog));

    public static RoutedCommand MoveSequenceUp = new RoutedCommand("MoveSequenceUp", typeof(PhasingTimingDialog));
    public static RoutedCommand MoveSequenceDown = new RoutedCommand("MoveSequenceDown", typeof(PhasingTimingDialog));

    //Measures
    public static RoutedCommand ResetDefaultMeasure = new RoutedCommand("ResetDefaultMeasure", typeof(PhasingTimingDialog));
    /// <summary>
    /// The move commands take the form used for sequences above, applied to measures.
    /// </summary>
    public static RoutedCommand MoveMeasureUp = new RoutedCommand("MoveMeasureUp", typeof(PhasingTimingDialog));
    public static RoutedCommand MoveMeasureDown = new RoutedCommand("MoveMeasureDown", typeof(PhasingTimingDialog));

    //Phases
    public static RoutedCommand NewPhase = new RoutedCommand("NewPhase", typeof(PhasingTimingDialog));
    /// <summary>
    /// Left and Right variants give the insertion side relative to the current phase.
    /// </summary>
    public static RoutedCommand NewPhaseLeft = new RoutedCommand("NewPhaseLeft", typeof(PhasingTimingDialog));
    public static RoutedCommand NewPhaseRight = new RoutedCommand("NewPhaseRight", typeof(PhasingTimingDialog));

    public static RoutedCommand ClonePhase = new RoutedCommand("ClonePhase", typeof(PhasingTimingDialog));
    public static RoutedCommand ClonePhaseLeft = new RoutedCommand("ClonePhaseLeft", typeof(PhasingTimingDialog));
    public static RoutedCommand ClonePhaseRight = new RoutedCommand("ClonePhaseRight", typeof(PhasingTimingDialog));

    public static RoutedCommand DeletePhase = new RoutedCommand("DeletePhase", typeof(PhasingTimingDialog));
    /// <summary>
    /// Phase moves are named Left and Right where sequences use Up and Down, which matches phases
    /// being laid out horizontally.
    /// </summary>
    public static RoutedCommand MovePhaseLeft = new RoutedCommand("MovePhaseLeft", typeof(PhasingTimingDialog));
    public static RoutedCommand MovePhaseRight = new RoutedCommand("MovePhaseRight", typeof(PhasingTimingDialog));
    #endregion

    #region LINQ
    /// <summary>
    /// Keeps every sequence except the one being edited. For example, with sequences A, B and C and
    /// B selected, a Where over them yields A and C. The comparison uses !=, so it honours any
    /// operator Sequence defines.
    /// </summary>
    private bool LinqExpSequenceObsolete(Sequence seq)
    {
        return (seq != Site.SelectedSequenceForEditing);
    }
    /// <summary>
    /// True only for a signalised site that is not this dialog's own Site, so the current site is
    /// never offered as a candidate of itself.
    /// </summary>
    private bool LinqExpSiteSignalised(Site i)
    {
        if (!i.IsSignals)
            return false;

        return (i != Site);
    }
    /// <summary>
    /// Applies exactly the same test as LinqExpSiteSignalised.
    /// </summary>
    private bool LinqExpSiteWithSignalizedSibling(Site i)
    {
        if (!i.IsSignals)
            return false;

        return (i != Site);
    }
    /// <summary>
    /// A record passes only when its MC_class equals the current class's MC_class and
    /// IsMovODMCExisting is true. Records of any other class return false whatever their flag says.
    /// </summary>
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_PhasemovementExist(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);
        else
            return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_Count(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);
        return false;
    }
    private bool LinqExpPhasemovementRecordExistYes(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);
        return false;
    }
    /// <summary>
    /// Returns the same result as LinqExpPhasemovementRecordExistYes, not its negation, so a caller
    /// wanting absent records must negate the result itself.
    /// </summary>
    private bool LinqExpPhasemovementRecordExistNo(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);
        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsMaximumOnly(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsPhaseMovementExist(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsProgressorAllowed(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsProgressorDefined(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsProgressorDefined_ProgressorAllowed(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    /// <summary>
    /// The same class-and-existence test is used here for enabling the active sequence, so disabled
    /// records of other classes are filtered out too.
    /// </summary>
    private bool LinqExpPhasemovement_vehicleSetActiveSequenceEnabled(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleSetActiveSequenceEnabled_IsProgressorAllowed(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    /// <summary>
    /// The suffix names nothing the body reads: hourly PCU values are not examined, only MC_class
    /// and IsMovODMCExisting.
    /// </summary>
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_MC_class_PCU_EgieHourlyValues(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_PCU_EGG(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_PCU_EggHourlyValues(Phasemovement_vehicle i)
    {
        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    /// <summary>
    /// Returns the same result as LinqExpPhasemovement_vehicleIsSelectedMovODMC_BLna_BLQueueStopNa.
    /// </summary>
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_BLna(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_BLna_BLQueueStopNa(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    /// <summary>
    /// Slipping capacity is not checked here. The result still depends only on the class match and
    /// IsMovODMCExisting.
    /// </summary>
    private bool LinqExpPhasemovement_vehicleIsSelectedMovODMC_IsSlippingCapacityDefined(Phasemovement_vehicle i)
    {

        if (i.MC_class == Site.CurrentMC_forSequence.MC_class)
            return (i.IsMovODMCExisting);

        return false;
    }
    #endregion
}
