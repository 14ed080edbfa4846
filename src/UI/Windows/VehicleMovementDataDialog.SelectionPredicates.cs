/*
 * Selection tests for the vehicle movement dialog, each comparing one item with the leg or
 * movement class currently selected on the site. Origin–destination records are matched on their
 * origin against the current leg's orientation. Per-class records and model movement classes are
 * both matched on their class against the current class. None of these tests stores anything: each
 * call reads Site.CurrentLeg or Site.CurrentMC again. A test used after the selection changes
 * therefore follows the new leg or class.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VehicleMovementDataDialog.xaml
    /// </summary>
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
    {
        #region Selection predicates
        /// <summary>
        /// True when the record's Origin equals the current leg's Orientation. Site.CurrentLeg is
        /// read at the call, not when the test is created. A null Site.CurrentLeg or a null record
        /// throws NullReferenceException.
        /// </summary>
        private bool IsFromCurrentLeg(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        /// <summary>
        /// Compares the record's MC_class with the class of Site.CurrentMC at call time. If both
        /// hold the same class value, the result is true. A null Site.CurrentMC or a null record
        /// throws.
        /// </summary>
        private bool IsOfCurrentClass(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        /// <summary>
        /// Applies the same class key to model movement class entries. For the same current class,
        /// an entry and a per-class record carrying that class value both pass.
        /// </summary>
        private bool IsCurrentMovementClass(AlroVex.SI.Resources.Model_movement_class mc)
        {
            return mc.MC_class == Site.CurrentMC.MC_class;
        }

        /// <summary>
        /// Performs exactly the same origin comparison as IsFromCurrentLeg, so changing one test's
        /// rule does not change this one.
        /// </summary>
        private bool IsFromCurrentLeg2(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        /// <summary>
        /// Returns the same result as IsCurrentMovementClass for every entry.
        /// </summary>
        private bool IsCurrentMovementClass2(AlroVex.SI.Resources.Model_movement_class mc)
        {
            return mc.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass2(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsCurrentMovementClass3(AlroVex.SI.Resources.Model_movement_class mc)
        {
            return mc.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsCurrentMovementClass4(AlroVex.SI.Resources.Model_movement_class mc)
        {
            return mc.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass3(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass4(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass5(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass6(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        /// <summary>
        /// Repeats the origin-against-current-leg comparison, evaluated against whichever leg is
        /// current when it runs.
        /// </summary>
        private bool IsFromCurrentLeg3(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        private bool IsOfCurrentClass7(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsFromCurrentLeg4(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        private bool IsOfCurrentClass8(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass9(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass10(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass11(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass12(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        /// <summary>
        /// The same origin test, with the same null behaviour on Site.CurrentLeg.
        /// </summary>
        private bool IsFromCurrentLeg5(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        private bool IsOfCurrentClass13(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsFromCurrentLeg6(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        private bool IsOfCurrentClass14(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass15(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass16(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass17(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsOfCurrentClass18(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        /// <summary>
        /// Matches a model movement class on its MC_class, just as the other IsCurrentMovementClass
        /// tests do.
        /// </summary>
        private bool IsCurrentMovementClass5(AlroVex.SI.Resources.Model_movement_class m)
        {
            return m.MC_class == Site.CurrentMC.MC_class;
        }

        private bool IsFromCurrentLeg7(AlroVex.SI.Data.Movement_vehicle_od i)
        {
            return i.Origin == Site.CurrentLeg.Orientation;
        }

        /// <summary>
        /// The per-class test again, reading Site.CurrentMC at the moment of the call.
        /// </summary>
        private bool IsOfCurrentClass19(AlroVex.SI.Data.Movement_vehicle_od_mc i)
        {
            return i.MC_class == Site.CurrentMC.MC_class;
        }

        #endregion
    }
}
