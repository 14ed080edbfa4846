/*
 * Adds an approach lane to the right of the lane selected in the geometry dialog's lane list,
 * through a routed command's can-execute and executed handlers. The can-execute handler reads the
 * selected item's leg and enables the command only when its approach lane count is between 1 and
 * 19. The executed handler either clones a lane or adds a fresh one. Its choice depends on whether
 * the current leg item holds an approach lane, an exit lane or an island, and on the site type. It
 * then marks the dialog edited, raises an update for the leg's items, records the new item under
 * the leg's orientation and selects it.
 */
using AlroVex.GUIResources;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for GeometryDialog.xaml.
	/// </summary>
	public partial class GeometryDialog : MasterSiteBasedDialog
	{
		#region Command handlers
		private void AddApproachLaneToRightCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Starting at int.MaxValue means that with no selected item or no leg the range check
			// fails, so the command is disabled.
			int numApproachLanes = int.MaxValue;

			var selecteditem = selectorLane?.SelectedItem as Leg_item;
			if (selecteditem != null)
			{
				if (selecteditem.Leg != null)
				{
					numApproachLanes = selecteditem.Leg.NumApproachLanes;
				}
			}
			// For example, a leg with 19 approach lanes leaves the command enabled, while 0 or 20
			// disables it.
			e.CanExecute = (numApproachLanes > 0 && numApproachLanes < 20);
		}

		private void AddApproachLaneToRightCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null)
			{
				return;
			}

			if (selectorLane == null)
			{
				return;
			}

			var currentlegitem = Site.CurrentLeg.CurrentLegItem; // this is the selected leg_item in the lanes list.
			var currentleg = Site.CurrentLeg;
			Leg_item _addedItem = null;

			if (currentlegitem.ApproachLane != null)
			{
				_addedItem = currentleg.InsertCloneLane(currentlegitem.ApproachLane, currentlegitem.Position + 1);
			}
			else
			{
				Lane templatelane = null;
				var intersectiontype = Site.Sitetype;
				// For these four site types the new lane is cloned from an edge approach lane: the
				// last sorted lane when driving on the left, otherwise the first.
				bool clonesedgelane = intersectiontype == enumSIIntersectionTypes.DoubleTrumpet
					|| intersectiontype == enumSIIntersectionTypes.Diamond
					|| intersectiontype == enumSIIntersectionTypes.SingleRoadUTurnTrumpet
					|| intersectiontype == enumSIIntersectionTypes.LittersTrumpet;

				if (clonesedgelane)
				{
					if (Site.Driveonleft)
					{
						templatelane = currentleg.SortedApproachLanes.Last();
					}
					else
					{
						templatelane = currentleg.SortedApproachLanes.First();
					}
				}

				if (currentlegitem.ExitLane != null)
				{
					if (clonesedgelane)
					{
						_addedItem = currentleg.InsertCloneLane(templatelane, templatelane.Leg_item.Position + 1);
					}
					else
					{
						_addedItem = currentleg.AddApproachLane(currentlegitem.Position + 1);
					}
				}
				else if (currentlegitem.Island != null)
				{
					// The island's neighbours are found by position, one below and one above it,
					// and either may be null at the ends of the leg.
					var previtem = currentleg.Leg_items.FirstOrDefault(item => item.Position == currentlegitem.Position - 1);
					var nextitem = currentleg.Leg_items.FirstOrDefault(item => item.Position == currentlegitem.Position + 1);

					if (nextitem != null)
					{
						if (nextitem.ApproachLane != null)
						{
							_addedItem = currentleg.InsertCloneLane(nextitem.ApproachLane, currentlegitem.Position + 1);
						}
						else if (clonesedgelane)
						{
							_addedItem = currentleg.InsertCloneLane(templatelane, templatelane.Leg_item.Position + 1);
						}
						else if (previtem != null && previtem.ApproachLane != null)
						{
							_addedItem = currentleg.InsertCloneLane(previtem.ApproachLane, currentlegitem.Position + 1);
						}
						else
						{
							_addedItem = currentleg.AddApproachLane(currentlegitem.Position + 1);
						}
					}
					else if (previtem != null && previtem.ApproachLane != null)
					{
						_addedItem = currentleg.InsertCloneLane(previtem.ApproachLane, currentlegitem.Position + 1);
					}
					else if (clonesedgelane)
					{
						_addedItem = currentleg.InsertCloneLane(templatelane, templatelane.Leg_item.Position + 1);
					}
					else
					{
						// With no next item and no approach lane before the island, the last
						// sorted approach lane is cloned.
						_addedItem = currentleg.InsertCloneLane(currentleg.SortedApproachLanes.Last(), currentlegitem.Position + 1);
					}
				}
			}

			DialogEdited = true;
			DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

			// _addedItem stays null when the current item has no approach lane, exit lane or
			// island, and then nothing is recorded or selected.
			if (_addedItem != null)
			{
				_addedItemLists[currentleg.Orientation].Add(_addedItem);
				selectorLane.SelectedIndex = _addedItem.Position;
			}
		}
		#endregion
	}
}
