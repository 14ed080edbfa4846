/*
 * Shows total NOx on the simple site display. Approach links get the converted NOx total formatted
 * to three decimals, and movements show their Nox_total the same way with the no-colour brush.
 * Popups are always on, highlights and pedestrian movements always off, and the MC text block is
 * always added.
 */
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
	internal class SiteSimpleDisplayNOxTotal : SiteSimpleDisplay
	{
		public SiteSimpleDisplayNOxTotal()
		{
		}

		/// <summary>
		/// Skips links outside the route and missing leg output. Class 0 asks the converter for
		/// "Nox_total" on the first leg MC record; other classes pass the matching MC record, or
		/// null if none matches, with the property name "NoxTotal". The converted float is
		/// formatted with F3, so 1.23456 shows as 1.235.
		/// </summary>
		protected override void SetApproachControlText(SI.Data.Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
		{
			var propConverter = new MovementDisplayMCPropertyValueConverter();

			if (approachLinkControl.NotInRoute || legOutput == null)
				return;
			else
			{
				if (MCClass == 0)
					approachLinkControl.Text = string.Format("{0:F3}", (float)propConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
				else
					approachLinkControl.Text = string.Format("{0:F3}", (float)propConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "NoxTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
			}
		}

		public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
		{
			AddMCTextBlock(0, doc);
		}

		public override bool PopupsEnabled() => true;

		public override bool HighlightsEnabled() => false;

		/// <summary>
		/// Format "0.000" gives the same three decimals as the approach links.
		/// </summary>
		public override string GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput)
		{
			return movementOutput.Nox_total.ToString("0.000");
		}

		public override string GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return movementODMCOutput.Nox_total.ToString("0.000");
		}

		public override Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput) => movementOutput.NoColorCode;

		public override Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.NoColorCode;

		public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitleNOxTotal");

		public override bool ShowPedMovements
		{
			get
			{
				return false;
			}
		}
	}
}
