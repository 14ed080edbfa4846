/*
 * Shows practical spare capacity on the simple site display. Movements show their value with one
 * decimal and the no-colour brush, while every in-route approach link reads "N/A". Popups and
 * button icons are on; highlights and pedestrian movements are off.
 */
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
	internal class SiteSimpleDisplayPracticalSpareCap : SiteSimpleDisplay
	{
		public SiteSimpleDisplayPracticalSpareCap()
		{
		}

		/// <summary>
		/// Ignores legOutput entirely, so links show "N/A" even when there is no leg output; links
		/// outside the route keep their text.
		/// </summary>
		protected override void SetApproachControlText(SI.Data.Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
		{
			if (approachLinkControl.NotInRoute)
				return;
			else
				approachLinkControl.Text = "N/A";
		}

		public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
		{
			AddMCTextBlock(0, doc);
		}

		public override bool PopupsEnabled() => true;

		public override bool HighlightsEnabled() => false;

		/// <summary>
		/// One decimal, so 12.345 shows as 12.3.
		/// </summary>
		public override string GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput)
		{
			return movementOutput.Practical_spare_capacity.ToString("0.0");
		}

		public override string GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return movementODMCOutput.Practical_spare_capacity.ToString("0.0");
		}

		public override Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput) => movementOutput.NoColorCode;

		public override Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.NoColorCode;

		public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitlePracticalSpareCap");

		public override bool UseButtonIcons => true;

		public override bool ShowPedMovements
		{
			get
			{
				return false;
			}
		}
	}
}
