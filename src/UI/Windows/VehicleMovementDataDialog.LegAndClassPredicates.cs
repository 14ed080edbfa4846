/*
 * Supplies the vehicle movement dialog with one-argument predicates, each testing a single data
 * row against the site's current selection. One kind compares an origin-destination row's Origin
 * with the orientation of Site.CurrentLeg. The other two kinds compare the MC_class of a
 * model-class row or a per-class movement row with that of Site.CurrentMC. None of them caches
 * anything: they read Site at every call, so a result follows whichever leg or class is current
 * when the predicate runs. Site.CurrentLeg and Site.CurrentMC therefore need to be set before any
 * of these is called, since each predicate reads a member through them.
 */
using CommunityToolkit.Mvvm.Input;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for Vehicle Movement Data
/// </summary>
public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
{
    /// <summary>
    /// Returns true when the row's Origin equals the orientation of the leg currently selected on
    /// the site. With three rows of which one has a matching Origin, a filter using this predicate
    /// keeps that one row. If the selected leg changes later, the same predicate gives different
    /// results on its next call without being rebuilt.
    /// </summary>
    private bool IsFromCurrentLeg1(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    /// <summary>
    /// Returns true when a model-class row has the same MC_class as the site's current class, so a
    /// filter keeps only rows for the class now selected. If Site.CurrentMC is null when this runs,
    /// reading its MC_class throws instead of returning false.
    /// </summary>
    private bool IsCurrentModelClass1(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// Applies the same class test as the model-class predicate, but to per-class
    /// origin-destination movement rows. Rows whose MC_class differs from Site.CurrentMC.MC_class
    /// are rejected.
    /// </summary>
    private bool IsCurrentMovementClass1(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// From here on, each numbered predicate repeats the test of the lowest-numbered one of its
    /// kind. That means leg, model-class or movement-class, and no numbered copy adds any other
    /// condition.
    /// </summary>
    private bool IsCurrentModelClass2(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass2(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass3(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass3(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass4(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass4(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass5(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass5(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass6(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// Same leg test as the first leg predicate. Origin is checked against
    /// Site.CurrentLeg.Orientation as it stands at the moment of the call.
    /// </summary>
    private bool IsFromCurrentLeg2(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentMovementClass6(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsFromCurrentLeg3(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentModelClass7(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass7(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass8(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass8(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass9(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass9(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass10(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass10(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass11(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass11(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// Like the other model-class predicates, this returns false for a row from any class other
    /// than the currently selected one. That includes rows whose class differs only in its MC_class
    /// value.
    /// </summary>
    private bool IsCurrentModelClass12(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// Reads Site.CurrentLeg afresh on each call, as the other leg predicates do. A null current
    /// leg makes this throw rather than match nothing.
    /// </summary>
    private bool IsFromCurrentLeg4(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentMovementClass12(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsFromCurrentLeg5(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentModelClass13(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass13(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass14(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass14(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass15(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass15(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass16(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass16(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentModelClass17(Model_movement_class m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass17(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsFromCurrentLeg6(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    /// <summary>
    /// Names its parameter m rather than i, but the test is the same MC_class equality against
    /// Site.CurrentMC as in the other movement-class predicates.
    /// </summary>
    private bool IsCurrentMovementClass18(Movement_vehicle_od_mc m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsFromCurrentLeg7(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentMovementClass19(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass20(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass21(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass22(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass23(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// Another copy of the origin test. Rows whose Origin matches the current leg's orientation
    /// pass, and all others fail.
    /// </summary>
    private bool IsFromCurrentLeg8(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    /// <summary>
    /// Like the other movement-class predicate that names its parameter m, this performs the same
    /// MC_class comparison as its neighbours.
    /// </summary>
    private bool IsCurrentMovementClass24(Movement_vehicle_od_mc m)
    {
        return m.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsFromCurrentLeg9(Movement_vehicle_od i)
    {
        return i.Origin == Site.CurrentLeg.Orientation;
    }

    private bool IsCurrentMovementClass25(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    private bool IsCurrentMovementClass26(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }

    /// <summary>
    /// The last movement-class predicate matches the others. It keeps a row only while its MC_class
    /// equals the one of the class currently selected on the site.
    /// </summary>
    private bool IsCurrentMovementClass27(Movement_vehicle_od_mc i)
    {
        return i.MC_class == Site.CurrentMC.MC_class;
    }
}
