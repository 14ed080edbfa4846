using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;


namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// CopyVehicleMovementDataCalibrationTabDialog is used to show the CopyVehicleMovementDataCalibrationTabDialog Form and the user interacts with it.
	/// </summary>
	public partial class CopyVehicleMovementDataCalibrationTabDialog : BaseImportSiteDataDialog
	{
		public CopyVehicleMovementDataCalibrationTabDialog()
		{
			InitializeComponent();
		}

		protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.SourceProjectPropertyChanged(e);

			if (SourceProject is null) return;
			// Preselects the first site of a newly loaded project. A null project leaves the
			// current selection as it was.
			comboboxSites.SelectedIndex = 0;
		}

		/// <summary>
		/// Overwrites calibration values on this dialog's Site in place. Only entries present in
		/// both sites are touched. Target entries with no match keep their values, and entries
		/// found only in the source are ignored.
		/// </summary>
		private void CopyCalibrationData(Site sourceSite)
		{
			// Loop all existing MOD, OD exist for both?
			foreach (Movement_vehicle_od movOD in Site.SortedExistingMovVehODs)
			{
				// Pairs movements by origin and destination only. If several match, the first in
				// sorted order wins.
				Movement_vehicle_od sourceMovOD = sourceSite.SortedExistingMovVehODs.FirstOrDefault(od => od.Origin == movOD.Origin && od.Destination == movOD.Destination);

				if (sourceMovOD is null) continue;

				foreach (Movement_vehicle_od_mc movODMC in movOD.ExistingMovVehODMCs)
				{
					// Within a paired movement, vehicle classes are matched by MC_class.
					Movement_vehicle_od_mc sourceMovOdmc = sourceMovOD.ExistingMovVehODMCs.FirstOrDefault(odmc => odmc.MC_class == movODMC.MC_class);

					if (sourceMovOdmc is null) continue;

					movODMC.Queue_space = sourceMovOdmc.Queue_space;
					movODMC.Vehicle_length = sourceMovOdmc.Vehicle_length;
					movODMC.Occupancy = sourceMovOdmc.Occupancy;
					movODMC.Has_extra_midblock_delay = sourceMovOdmc.Has_extra_midblock_delay;
					movODMC.Extra_midblock_delay = sourceMovOdmc.Extra_midblock_delay;
					movODMC.Turn_veh_effect_option = sourceMovOdmc.Turn_veh_effect_option;
					movODMC.Turning_veh_factor = sourceMovOdmc.Turning_veh_factor;
					movODMC.Turn_radius = sourceMovOdmc.Turn_radius;
					movODMC.Gap_acceptance_factor = sourceMovOdmc.Gap_acceptance_factor;
					movODMC.Opposing_veh_factor = sourceMovOdmc.Opposing_veh_factor;
					movODMC.Practical_degree_of_saturation_user = sourceMovOdmc.Practical_degree_of_saturation_user;
					// Both the user value and the stored value are copied, so the pair stays
					// consistent.
					movODMC.Practical_degree_of_saturation = sourceMovOdmc.Practical_degree_of_saturation;
				}
			}

		}

		/// <summary>
		/// The commandOk_Executed is used to handling that when the command "Ok" executed.
		/// </summary>
		/// <param name="sender">The UI object that triggers this command.</param>
		/// <param name="e">An ExecutedRoutedEventArgs that contains the event data.</param>
		protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// With no site selected, nothing is copied, but the dialog still closes with a true
			// result.
			if (comboboxSites.SelectedItem is Site sourceSite) CopyCalibrationData(sourceSite);

			dialog.DialogResult = true;
			dialog.Close();
		}
	}
}
