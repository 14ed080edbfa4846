/*
 * Specialises the simple site display to show level of service. Approach links get a LOS string
 * from the MC property converter, or the enumLOS_Site_0 resource when the LOS is 0. Movements show
 * the final element of their LOS value, coloured with its LOS brush. One constructor flag picks
 * the mode: as a movement display it turns popups on, adds the MC text block and shows pedestrian
 * movements for signalised sites; otherwise it turns highlights on and popups off.
 */
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
	public class SiteSimpleDisplayLOS : SiteSimpleDisplay
	{
		/// <summary>
		/// Set once in the constructor; decides popups versus highlights, whether DisplayMC writes
		/// anything, and whether pedestrian movements show.
		/// </summary>
		private bool isMovementDisplay;

		public SiteSimpleDisplayLOS(bool isMovementDisplay)
		{
			this.isMovementDisplay = isMovementDisplay;
		}

		/// <summary>
		/// Leaves the text unchanged when the link is not in the route or there is no leg output.
		/// For MCClass 0 it uses the first leg MC record; for other classes it looks up the record
		/// whose MC_class matches, and leaves the text unchanged if none exists.
		/// </summary>
		protected override void SetApproachControlText(SI.Data.Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
		{
			var propConverter = new MovementDisplayMCPropertyValueConverter();

			if (approachLinkControl.NotInRoute || legOutput == null)
				return;
			else
			{
				if (MCClass == 0)
				{
					// Class 0 checks the leg's own Level_of_service rather than the MC record's
					// before asking the converter.
					if (legOutput.Level_of_service != 0)
						approachLinkControl.Text = (string)propConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "LOS" }, typeof(string), null, CultureInfo.CurrentCulture);
					else
						approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
				}
				else if (legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass) == null)
					return;
				else if (legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass).Level_of_service == 0)
					approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
				else
					approachLinkControl.Text = (string)propConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "LOS" }, typeof(string), null, CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Only movement mode adds the MC text block, passing 0; otherwise the document is left as
		/// it is.
		/// </summary>
		public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
		{
			if (isMovementDisplay)
			{
				AddMCTextBlock(0, doc);
			}
		}

		public override bool PopupsEnabled() => isMovementDisplay;

		public override bool HighlightsEnabled() => !isMovementDisplay;

		/// <summary>
		/// Shows only the final element of LOS, converted to text.
		/// </summary>
		public override string GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput) =>
			movementOutput.LOS[movementOutput.LOS.Length - 1].ToString();

		public override string GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) =>
			movementODMCOutput.LOS[movementODMCOutput.LOS.Length - 1].ToString();

		public override Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput) => movementOutput.LOSColorCode;

		public override Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.LOSColorCode;

		public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitleLOS");

		public override string GetPedMovementTextValue(SI.Data.Output_movement_ped pedMovementOutput) =>
			pedMovementOutput.LOS[pedMovementOutput.LOS.Length - 1].ToString();

		public override Brush GetPedMovementArrowColour(SI.Data.Output_movement_ped pedMovementOutput) =>
			pedMovementOutput.LOSColorCode;

		/// <summary>
		/// Pedestrian movements appear only in movement mode, and then only when the site is
		/// signalised.
		/// </summary>
		public override bool ShowPedMovements
		{
			get
			{
				if (isMovementDisplay)
				{
					return Site.IsSignals;
				}
				else
					return false;
			}
		}
	}
}
