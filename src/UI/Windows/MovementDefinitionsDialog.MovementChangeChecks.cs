/*
 * Compares the site's current movement classes, vehicle origin-destination movements and same-leg
 * U-turn flags against snapshot arrays held in fields of this dialog, collecting affected
 * origin-destination pairs in a caller-supplied set. When a movement class changes, its lane
 * movement entries and phase movement flags are cleared. The snapshots must be filled before these
 * checks run; the first two checks report no change when their snapshot is null or empty. The file
 * also handles F2 leg navigation, marks the dialog edited on destination changes, and passes
 * movement-class toggle states to ToggleButtonMC.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MovementDefinitionsDialog.xaml
    /// </summary>
    public partial class MovementDefinitionsDialog : MasterSiteBasedDialog
    {
		private void CheckMovClassIncludedChange(HashSet<EffectedOD> effectedODs, out bool mcAdded, out bool mcRemoved)
		{
			mcAdded = false;
			mcRemoved = false;

			if (_oldMovClassIncludeds == null
				|| _oldMovClassIncludeds.Length == 0)
				return;

			List<AlroVex.SI.Data.Lane_approach_movement_mc> existingMCs = null;
			foreach (var mc in Site.CurrentVersionMovementClasses)
			{
				// Class numbers are 1-based, so class 1 reads snapshot element 0.
				if (_oldMovClassIncludeds[mc.MC_class - 1] == mc.Is_included)
					continue;

				if (mc.Is_included)
					mcAdded = true;
				else
					mcRemoved = true;

				// The lane movement-class list is built once, only after the first changed class
				// is found, and reused for the later classes.
				if (existingMCs == null)
					existingMCs = Site.Legs.SelectMany(l => l.ApproachLanes).SelectMany(al => al.Lane_approaches).SelectMany(appr => appr.Lane_approach_movements).SelectMany(m => m.CurrentVersionLaneApproachMovementMCs).Where(o => o.Exists).ToList();

				var mcs = existingMCs.Where(o => o.Movement_class == mc).ToArray();
				foreach (var m in mcs)
				{
					// Entries are cleared whether the class was added or removed, but only a
					// removal records its origin-destination pair.
					m.Exists = false;

					if (mc.Is_included)
						continue;

					// An exception while reading the leg or destination is swallowed, so that
					// entry records no pair.
					try
					{ 
						effectedODs.Add(new EffectedOD() {  Origin = m.Lane_approach_movement.Lane_approach.Lane.Leg.Orientation, Destination = m.Lane_approach_movement.Destination });
					}
					catch { }
				}

				// Metered roundabouts skip the phase movement reset.
				if (Site.IsRoundaboutMetered)
					continue;

				foreach (var phMv in Site.Sequences.SelectMany(s => s.Phases).SelectMany(p => p.CurrentVersionPhaseMovementVehicles).Where(v => v.Movement_class == mc).ToList())
				{
					phMv.Running = false;
					phMv.Terminates = false;
					phMv.Undetected = false;
					phMv.Is_red_arrow_drop_off_enabled = false;
				}
			}
		}

		private bool CheckMovExistChange(HashSet<EffectedOD> effectedODs)
		{
			bool changed = false;

			if (_oldMovVehODExists == null
				|| _oldMovVehODExists.Length == 0)
				return false;
			foreach (var od in Site.PossibleMovementVehicleODs)
			{
				// The snapshot is indexed by the integer values of the origin and destination.
				if (_oldMovVehODExists[(int)od.Origin, (int)od.Destination] == od.Exists)
					continue;

				changed = true;
				// Only newly existing movements are recorded; a removed movement still makes the
				// method return true.
				if (od.Exists)
					effectedODs.Add(new EffectedOD() {  Origin = od.Origin, Destination = od.Destination });
			}

			return changed;
		}

		private bool CheckUTurnBeforeIntersectionChange()
		{
			foreach (var od in Site.PossibleMovementVehicleODs.Where(m => m.Origin == m.Destination))
			{
				// The first leg whose flag differs from its snapshot ends the search with true.
				if (_oldLegIsUTurnBeforeIntersections[(int)od.Origin] == (od.Exists && od.OriginLeg.Is_uturn_before_intersection))
					continue;

				return true;
			}
			return false;
		}

		private void dialog_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case System.Windows.Input.Key.F2:
					// Leg switching is blocked while the dialog has input errors.
					if (HasInputError(this))
						break;

					if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Shift)
						selectorLeg.MoveToPrevious();
					else
						selectorLeg.MoveToNext();
					ResetFocusAfterUsingF2();

					break;
			}
		}

		private void ResetFocusAfterUsingF2()
		{
			listbox_MovementExists.Focus();

			listbox_MovementExists.Items.MoveCurrentToFirst();
		}

		private void comboboxTurnDestination_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Ignores selections that replace nothing, so a first selection does not mark the
			// dialog edited.
			if (e.RemovedItems.Count <= 0)
				return;

			if (DialogEdited)
				return;

			DialogEdited = true;
		}

		private void togglebuttonMC_Checked(object sender, RoutedEventArgs e)
		{
			var movClass = ((System.Windows.Controls.Primitives.ToggleButton)sender).DataContext as Movement_class;
			ToggleButtonMC(movClass, true);
		}

		private void togglebuttonMC_Unchecked(object sender, RoutedEventArgs e)
		{
			var movClass = ((System.Windows.Controls.Primitives.ToggleButton)sender).DataContext as Movement_class;
			ToggleButtonMC(movClass, false);
		}
	}
}
