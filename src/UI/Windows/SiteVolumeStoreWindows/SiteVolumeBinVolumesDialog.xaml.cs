/*
 * Lets the user edit the volumes of a site volume bin through a copy Site built from the bin's
 * settings, and checks those volumes before the dialog accepts them. UpdateInternalSite copies
 * drive side, units, data method, time settings and hours per year into a new Site and picks the
 * leg matching the bin's current leg by orientation. DoValidateChanges reads the per-movement
 * error codes of that Site and either asks the user to confirm or blocks. F2 and Shift+F2 step
 * through legs and put focus back on the first editable movement cell, and F3 refreshes the slide
 * panel bindings.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
	/// <summary>
	/// Interaction logic for SiteVolumeBinVolumesDialog.xaml
	/// </summary>
	public partial class SiteVolumeBinVolumesDialog : MasterVolumeStoreBasedDialog
	{
		#region Fields

		/// <summary>
		/// Holds the copy Site that the dialog edits; it defaults to null until UpdateInternalSite
		/// assigns it.
		/// </summary>
		public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register
		(
			"SiteInternal",
			typeof(Site),
			typeof(SiteVolumeBinVolumesDialog),
			new UIPropertyMetadata(null)
		);

		public static readonly DependencyProperty IsCurrentMCStandardOrUserProperty = DependencyProperty.Register
		(
			"IsCurrentMCStandardOrUser",
			typeof(bool),
			typeof(SiteVolumeBinVolumesDialog),
			new UIPropertyMetadata(false)
		);

		#endregion Fields

		#region Constructors

		public SiteVolumeBinVolumesDialog() => InitializeComponent();

		#endregion Constructors

		#region Properties

		public Site SiteInternal
		{
			get => (Site)GetValue(SiteInternalProperty);
			private set => SetValue(SiteInternalProperty, value);
		}

		public bool IsCurrentMCStandardOrUser
		{
			get => (bool)GetValue(IsCurrentMCStandardOrUserProperty);
			private set => SetValue(IsCurrentMCStandardOrUserProperty, value);
		}

		#endregion Properties

		#region Methods

		protected override void DialogSourceUpdated(object sender, DataTransferEventArgs e) => base.DialogSourceUpdated(sender, e);

		/// <summary>
		/// Handlers are removed only when the bin is cleared (old value set, new value null);
		/// replacing one bin with another does nothing here.
		/// </summary>
		protected override void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null && args.NewValue == null) RemoveEventHandlers(args.OldValue as SiteVolumeBin, SiteInternal);
		}

		/// <summary>
		/// Returns true to accept the changes. With no non-zero codes it accepts at once. Codes
		/// {1,2} or {1} or {2} show an OK/Cancel warning and accept on OK. Any set containing 3
		/// shows a blocking message. Any other set, such as {4}, shows the unknown message, and
		/// both of these refuse.
		/// </summary>
		protected override bool DoValidateChanges()
		{
			// Check for errors
			var entriesWithWarnings = (from m in SiteInternal.SortedExistingMovVehODs where m.HasMovMC && m.VolumeInputErrorCode != 0 select m.VolumeInputErrorCode).Distinct().ToList();

			if (entriesWithWarnings.Count > 0)
			{
				// The combined 1-and-2 case must be tested before the single-code cases, or it
				// would only get the too-small message.
				if (!entriesWithWarnings.Contains(3) && entriesWithWarnings.Contains(1) && entriesWithWarnings.Contains(2))
					return MessageBox.Show
					(
						TryFindResource("dialogtextSiteVolumeBinWarningVolumeTotalSmallUnequal") as string, string.Format(Application.Current.TryFindResource("dialogtextSiteVolumeBinWarningVolumeHeader") as string, SiteInternal.Name),
						MessageBoxButton.OKCancel, MessageBoxImage.Warning
					) == MessageBoxResult.OK;
				else if (!entriesWithWarnings.Contains(3) && entriesWithWarnings.Contains(1))
					return MessageBox.Show
					(
						TryFindResource("dialogtextSiteVolumeBinWarningVolumeTotalTooSmall") as string, string.Format(Application.Current.TryFindResource("dialogtextSiteVolumeBinWarningVolumeHeader") as string, SiteInternal.Name),
						MessageBoxButton.OKCancel, MessageBoxImage.Warning
					) == MessageBoxResult.OK;
				else if (!entriesWithWarnings.Contains(3) && entriesWithWarnings.Contains(2))
					return MessageBox.Show
					(
						TryFindResource("dialogtextSiteVolumeBinWarningVolumeTotalNotEqual") as string, string.Format(Application.Current.TryFindResource("dialogtextSiteVolumeBinWarningVolumeHeader") as string, SiteInternal.Name),
						MessageBoxButton.OKCancel, MessageBoxImage.Warning
					) == MessageBoxResult.OK;
				else if (entriesWithWarnings.Contains(3))
				{
					// Code 3 wins over any other code, and with only an OK button the user cannot
					// override it.
					_ = MessageBox.Show(TryFindResource("dialogtextSiteVolumeBinWarningVolumeTotalNegative") as string, string.Format(Application.Current.TryFindResource("dialogtextSiteVolumeBinWarningVolumeHeader") as string, SiteInternal.Name), MessageBoxButton.OK, MessageBoxImage.Warning);
					return false;
				}
				else
				{
					_ = MessageBox.Show
					(TryFindResource("dialogtextSiteVolumeBinWarningVolumeTotalUnknown") as string, string.Format(Application.Current.TryFindResource("dialogtextSiteVolumeBinWarningVolumeHeader") as string, SiteInternal.Name), MessageBoxButton.OK, MessageBoxImage.Warning);
					return false;
				}
			}
			return true;
		}

		private void dialog_KeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers are compared exactly, so Ctrl+F2 or Ctrl+Shift+F2 do nothing, while F3
			// responds with any modifiers.
			if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.Shift)
			{
				// Leg changes are refused while any input in the dialog has an error.
				if (HasInputError(this)) return;
				selectorLeg.MoveToPrevious();
				ResetFocusAfterUsingF2();
			}
			else if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.None)
			{
				if (HasInputError(this)) return;
				selectorLeg.MoveToNext();
				ResetFocusAfterUsingF2();
			}
			else if (e.Key == Key.F3)
			{
				volumesSlidePanel.UpdateBindings();
			}
		}

		private void ResetFocusAfterUsingF2()
		{
			// Vehicle-unit entry uses the LV list, and every other method uses the total list.
			var lb = SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.ValuesInVehicleUnits ? listbox_LV : listbox_Total;

			// Focus in the first movement cell, if it exists...
			var firstMov = (object)lb.Items.OfType<Movement_vehicle_od_mc>().FirstOrDefault(od_mc => od_mc.Exists) ?? lb.Items.OfType<Movement_vehicle_od>().FirstOrDefault(od => od.HasMovMC);
			if (firstMov is not null)
			{
				lb.Focus();
				lb.SelectedItem = firstMov;
				// Layout is updated before scrolling and looking up the container, so the row's
				// container exists when ContainerFromItem is called.
				lb.UpdateLayout();
				lb.ScrollIntoView(lb.SelectedItem);
				var lbi = lb.ItemContainerGenerator.ContainerFromItem(lb.SelectedItem);
				// Takes the first enabled numeric box inside the selected row. If there is no
				// container or no such box, no cell gets focus.
				var txtb = lbi?.FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0).FirstOrDefault();
				txtb?.Focus();
				// Focus in the first cell of Volume Factors tab
				listbox_VolumeFactors_PeakFlow.Focus();
				listbox_VolumeFactors_PeakFlow.Items.MoveCurrentToFirst();
			}
		}

		private void UpdateInternalSite()
		{
			// The new Site gets id 0 and the model named by the user's options. CurrentMC is fixed
			// to All, so every movement class is shown.
			var site = new Site(0, SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature), SiteVolumeBin, false)
			{
				Driveonleft = SiteVolumeBin.DriveOnLeft,
				Units = SiteVolumeBin.Units,
				CurrentMC = Movement_class.All, // This is always All for the Site Volume Dialogs
				Volume_data_method = SiteVolumeBin.VolumeDataMethod,
				Unittimeforvolumes = SiteVolumeBin.UnitTimeForVolumes,
				Peakflowperiod = SiteVolumeBin.PeakFlowPeriod,
				ModelSetting = { Hours_per_year = SiteVolumeBin.HoursPerYear }
			};
			// The CurrentLeg of the SiteVolume that is opened belongs to that SiteVolume...
			// Therefore we need to get the matching leg from the new internal site...
			site.CurrentLeg = (SiteVolumeBin?.CurrentLeg is not null) ? site.SortedExistingLegs.FirstOrDefault(leg => leg.Orientation == SiteVolumeBin.CurrentLeg.Orientation) : site.CurrentLeg;
			// Setting the dependency property makes bindings to SiteInternal pick up the new site.
			SiteInternal = site;
		}

		#endregion Methods
	}
}
