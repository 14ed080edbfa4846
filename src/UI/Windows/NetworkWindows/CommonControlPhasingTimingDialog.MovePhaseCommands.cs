/*
 * Moves the selected controller phases left or right within the dialog's ordered Phases
 * collection. The can-execute handlers disable a move when the selection already touches that end.
 * A move rewrites each phase's Position value. ResetCCGPhasePositions then renumbers the phases 0
 * to n-1, and RefreshCCGPhases re-sorts the collection and restores the list box selection. Each
 * move then marks the dialog edited and tells the selected sequence that its phase names changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.CCG;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
	/// <summary>
	/// Interaction logic for CommonControlPhasingTimingDialog.xaml
	/// </summary>
	public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
	{
		/// <summary>
		/// Enabled only while the highest selected Position is below the last index; with 4 phases,
		/// a selection that includes Position 3 disables it.
		/// </summary>
		private void MovePhaseRightCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (listbox_Phases.SelectedItems.Count > 0)
			{
				// cannot move phases at the right end of the sequence  
				e.CanExecute = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Max(p => p.Position)
							   < Phases.Count - 1;
			}
			else
			{
				e.CanExecute = false;
			}

		}


		private void MovePhaseLeftExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			if (SelectedPhase == null)
			{
				return;
			}

			// Example: with positions 2 and 3 selected, the phase at 1 moves to 3 and the phases
			// at 2 and 3 shift to 1 and 2, so the selected block moves left by one.
			var minPosition = listbox_Phases.SelectedItems
				.Cast<SingleControllerPhase>()
				.Min(p => p.Position);
			var maxPosition = listbox_Phases.SelectedItems
				.Cast<SingleControllerPhase>()
				.Max(p => p.Position);
			// The phase just before the lowest selected position is the one moved to the highest
			// selected position.
			var ccgPhase = Phases.FirstOrDefault(p => p.Position == minPosition - 1);

			MoveCCGPhaseTo(ccgPhase, maxPosition);
			DialogEdited = true;
			listbox_Sequence.Items.Refresh();
			// Overrides RefreshCCGPhases, which set SelectedPhase to the first selected item, so
			// that it points at the last one instead.
			SelectedPhase = (SingleControllerPhase)listbox_Phases.SelectedItems[listbox_Phases.SelectedItems.Count - 1];
		}


		private void MovePhaseLeftCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (listbox_Phases.SelectedItems.Count > 0)
			{
				// cannot move the current phase before the beginning of the sequence
				e.CanExecute = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Min(p => p.Position) > 0;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		/// <summary>
		/// Swaps Position with the neighbour in collection order. If the phase is not found or has
		/// no neighbour, no swap happens, but the phases are still renumbered and refreshed.
		/// </summary>
		private void MoveCCGPhase(SingleControllerPhase ccgPhase, bool toNext)
		{
			int index = Phases.IndexOf(ccgPhase);
			if (index >= 0)
			{
				int i = toNext ? index + 1 : index - 1;
				if (i >= 0 && i < Phases.Count)
				{
					int oldPosition = Phases[i].Position;
					Phases[i].Position = ccgPhase.Position;
					ccgPhase.Position = oldPosition;
				}
			}

			ResetCCGPhasePositions();

			RefreshCCGPhases();
			DialogEdited = true;
			SelectedSequence.NotifyPhaseNamesStringChanged();
		}


		private void MoveCCGPhaseTo(SingleControllerPhase ccgPhase, int newPosition)
		{
			var oldPosition = ccgPhase.Position;

			// A negative Position sorts first, so renumbering alone makes this phase Position 0.
			if (oldPosition < 0)
			{
				ResetCCGPhasePositions();

				RefreshCCGPhases();
				DialogEdited = true;
				SelectedSequence.NotifyPhaseNamesStringChanged();

				return;
			}

			// Example: moving a phase from 3 to 1 shifts the phases at 1 and 2 to 2 and 3, which
			// frees Position 1.
			if (oldPosition > newPosition)
			{ // move phases backward
				Phases.Reverse().Where(p => p.Position >= newPosition && p.Position < oldPosition)
								.ToList()
								.ForEach(o => o.Position += 1);
			}
			else if (oldPosition < newPosition)
			{ // move phases forward 
				Phases.Where(p => p.Position <= newPosition && p.Position > oldPosition)
					.ToList()
					.ForEach(o => o.Position -= 1);
			}

			ccgPhase.Position = newPosition;

			ResetCCGPhasePositions();
			RefreshCCGPhases();
			DialogEdited = true;
			SelectedSequence.NotifyPhaseNamesStringChanged();
		}

		public void ResetCCGPhasePositions()
		{
			// OrderBy is stable, so phases with equal Position keep their collection order.
			var cs = Phases.OrderBy(p => p.Position).ToList();

			var i = 0;

			foreach (var p in cs)
			{
				p.Position = i++;
			}
		}

		public void RefreshCCGPhases()
		{

			List<SingleControllerPhase> SelectedPhases;

			SelectedPhases = new List<SingleControllerPhase>();

			// The selection is copied here because Clear below drops the items from the list box
			// selection; they are re-added afterwards.
			foreach (var ccgPhase in listbox_Phases.SelectedItems)
			{
				SelectedPhases.Add((SingleControllerPhase)ccgPhase);
			}

			SelectedPhase = listbox_Phases.SelectedItems.Count > 0 ? listbox_Phases.SelectedItems[0] as SingleControllerPhase : null;

			var cs = Phases.OrderBy(s => s.Position).ToList();
			// Clears and re-adds the items so that the same bound collection is reordered in
			// place.
			Phases.Clear();
			cs.ForEach(s => Phases.Add(s));

			if (CollectionViewSource.GetDefaultView(Phases) is ListCollectionView phasesView)
			{
				foreach (var ccgPhase in SelectedPhases)
				{
					listbox_Phases.SelectedItems.Add(ccgPhase);
				}
			}

			ccgphaseSequenceSlidePanel.Refresh();
		}
	}
}
