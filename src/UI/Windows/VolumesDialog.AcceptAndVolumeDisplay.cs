/*
 * Handles accepting, site changes, loading and the selection events of the volumes dialog.
 * Assigning a site resets the diagonal crossing list, starts the class filter at All and records
 * the scenario selected then in _initialScenario; accepting changes later moves that baseline
 * forward. Several handlers set DialogEdited, some directly and some through DialogEditedProperty,
 * and keyboard-focus checks keep selection changes made in code from counting as edits.
 * RefreshVolFactorTableDataSource chooses which vehicle OD collection the factors table binds to,
 * reading Site or SiteInternal according to IsShowLocalVolumes.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Run = System.Windows.Documents.Run;

namespace AlroVex.SI.UI.Windows
{
    public partial class VolumesDialog
    {
        #region Methods

        /// <summary>
        /// Once the base accept has run, the scenario selected at that moment becomes the new
        /// baseline; with no Site the earlier baseline is kept.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();
            if (Site!=null)
            {
                _initialScenario = Site.SelectedSiteScenario;
            }
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // The old list is emptied before a new one replaces it, so anything still holding the
            // old instance sees it empty; with no new Site it stays cleared and is not replaced.
            if (DiagonalCrossingList != null)
                DiagonalCrossingList.Clear();

            if (Site != null)
            {
                _initialScenario = Site.SelectedSiteScenario;
                DiagonalCrossingList = new List<Movement_ped>();
                // The new list holds at most one entry, the site's diagonal crossing when it
                // exists, and that crossing also becomes the site's current pedestrian leg.
                if (Site.MovementPedDiagonalCrossing != null && Site.MovementPedDiagonalCrossing.Exists)
                {
                    DiagonalCrossingList.Add(Site.MovementPedDiagonalCrossing);
                    Site.CurrentLegForPed = Site.MovementPedDiagonalCrossing;
                }
                // Starting at Movement_class.All makes the factors table show every existing OD
                // movement of the leg rather than one class's subset.
                Site.CurrentMC = Movement_class.All;
                SelectedSiteScenario = Site.SelectedSiteScenario;
            }
        }

        /// <summary>
        /// Handler for the copy volumedata vehicle button.
        /// Opens a dialog for the user to select source/dest/I/S for
        /// volume data to be copied.
        /// </summary>
        /// <param name="sender"> Object calling the copy vol data function. </param>
        private void buttonCopyVolumeData_Click(object? sender, RoutedEventArgs e)
        {
            // The copy dialog is modal and gets this dialog's Site instance, so it works on the
            // same site object.
            CopyVolumeDataDialog dialog = new CopyVolumeDataDialog
            {
                Owner = this,
                Site = Site
            };
            dialog.ShowDialog();
            // DialogResult is a nullable bool, so only an explicit true counts; cancelling or
            // closing leaves the movements and the edited flag untouched.
            if (dialog.DialogResult==true)
            {
                // Each existing vehicle OD movement on every leg is notified, so anything showing
                // its volumes can pick up the copied data.
                foreach (Leg leg in Site.SortedLegs)
                    foreach (Movement_vehicle_od o in leg.SortedExistingMovVehODs)
                        o.NotifyVolumeDialogDataChanged();

                this.SetValue(DialogEditedProperty, true);
            }
        }

        /// <summary>
        /// Initiazlizes any variables that need be instead of within the xml
        /// </summary>
        private void dialog_Loaded(object? sender, RoutedEventArgs e)
        {
            foreach (Leg leg in Site.SortedLegs)
            {
                // The message is set once for each leg with an existing movement that has no
                // movement class, always to the same resource text; nothing here clears it when no
                // leg matches.
                if (leg.SortedExistingMovVehODs.Any(o => !o.HasMovMC))
                {
                    (FindName("runNoMovMessage") as Run).Text = TryFindResource(string.Format("dialogtextInputVolErrorNoMovs"))
                        as string;
                }
            }

            // Both logical focus in the volume table's focus scope and keyboard focus are cleared,
            // so no element in the table holds focus when the dialog opens.
            ResetFocusAfterUsingF2();
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(VolumeInputDataTable), null);
            Keyboard.ClearFocus();

            IsQuickInputEnabled = false;
            // Clearing the existing list instead of replacing it keeps the same instance for
            // anything already holding it, and a new list is created only when there is none.
            if (ValidatedIDBox.SiteScenarioIDsCollection!= null) 
                ValidatedIDBox.SiteScenarioIDsCollection.Clear();
            else 
                ValidatedIDBox.SiteScenarioIDsCollection = new List<string>();

            ValidatedIDBox.ClearPreviousText();

            isProgrmaticallySet = true;
            isProgrmaticallySet = false;
            // Keyboard focus goes to the vehicle volumes tab only after all focus has been cleared
            // above.
            this.tabitemVehicleVolumes.Focus();
        }

        /// <summary>
        /// Only flags the dialog as edited; no total is recalculated here.
        /// </summary>
        private void UpdateVolumeDisplayTotal()
        {
            DialogEdited = true;
        }

        /// <summary>
        /// Marks the dialog as edited after input has changed using the dropdown.
        /// </summary>
        /// <param name="sender"> The control that called for the change. </param>
        /// <param name="e"> Any changes made. </param>
        private void volumeDisplayMC1_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // A selection change while the combo box lacks keyboard focus, such as one made by
            // binding or code, is ignored. Once DialogEdited is true the handler returns early,
            // and it never sets the flag back to false.
            if (Site == null || !(sender as ComboBox).IsKeyboardFocusWithin)
                return;
            if (DialogEdited)
                return;
            DialogEdited = true;
        }

        private void volumeDisplayMC2_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {

            // Unlike the first class dropdown, this handler does not check for a null Site.
            if (!(sender as ComboBox).IsKeyboardFocusWithin)
                return;
            if (DialogEdited)
                return;
            DialogEdited = true;


        }

        private void CboBox_VolDataMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Site == null)
                return;

            // RemovedItems is empty on the first selection, when nothing was selected before, so
            // the initial value does not mark the dialog edited; switching, for example, from one
            // method to Units removes one item and does.
            if (e.RemovedItems.Count > 0 && !DialogEdited)
                this.SetValue(DialogEditedProperty, true);

            // Each list box regenerates its items, and the slide panel refreshes, so their
            // contents are rebuilt under the newly chosen data method.
            listbox_HV.Items.Refresh();
            listbox_LV.Items.Refresh();
            listbox_B.Items.Refresh();
            listbox_C.Items.Refresh();
            listbox_TR.Items.Refresh();
            listbox_T.Items.Refresh();
            listbox_U1.Items.Refresh();
            listbox_U2.Items.Refresh();
            listbox_U3.Items.Refresh();
            listbox_U4.Items.Refresh();
            listbox_U5.Items.Refresh();
            listbox_U6.Items.Refresh();
            listbox_Total.Items.Refresh();
            listbox_MC.Items.Refresh();
            listbox_VolInputCheck.Items.Refresh();
            volumesSlidePanel.Refresh();

            // With the Units method the Total header gets the starred text and the
            // calculated-value brush; any other method gets the plain text in black.
            if (Site.Volume_data_method == enumSIVolumeDataMethods.Units)
            {
                // Show the Total column if using "Units",to make it obvious if Total not matching unit volumes
                RowHeader_Total.Text = TryFindResource("dialogtextVolumesTotalVolumeWithStar")
                    as string;
                RowHeader_Total.Foreground = TryFindResource("CalculatedTextBlockColorBrush") 
                    as Brush;
            }
            else
            {
                RowHeader_Total.Text = TryFindResource("dialogtextVolumesTotalVolume")
                            as string;
                RowHeader_Total.Foreground = Brushes.Black;
            }

            // The routed command is executed with the application's main window as its target, so
            // the main window is told about the change of volume data method.
            MainWindow.VolumeDisplayMethodUpdateCommand.Execute(null, 
                System.Windows.Application.Current.MainWindow);
        }

        private void ApplyToButton_Click(object? sender, RoutedEventArgs e)
        {
            // This handler only colours the previously focused control red when there is one; it
            // changes no data and does not mark the dialog edited.
            if (PreviousFocusedControl != null)
                PreviousFocusedControl.Foreground = Brushes.Red;
        }


        /// <summary>
        /// Determines which observationList is attached to the listClass controls datasource
        /// </summary>
        private void RefreshVolFactorTableDataSource()
        {
            // IsShowLocalVolumes selects whether Site or SiteInternal is read; both branches apply
            // the same three-way choice to their site's current leg.
            if (IsShowLocalVolumes)
            {
                if (Site != null && Site.CurrentLeg.HasApproachLane)
                {
                    // All binds every existing OD movement and clears IsCurrentMCStandardOrUser; a
                    // class the leg has movements for binds the filtered list and sets it.
                    if (Site.CurrentMC == Movement_class.All)
                    {
                        MessageTxtBlock.Visibility = Visibility.Collapsed;
                        VolFactorsDataTable.Visibility = Visibility.Visible;
                        VolFactorsDataTable.DataContext = Site.CurrentLeg.SortedExistingMovVehODs;
                        IsCurrentMCStandardOrUser = false;
                    }
                    else if (Site.CurrentLeg.HasCurrentMCMov)
                    {
                        MessageTxtBlock.Visibility = Visibility.Collapsed;
                        VolFactorsDataTable.Visibility = Visibility.Visible;
                        VolFactorsDataTable.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;
                        IsCurrentMCStandardOrUser = true;
                    }
                    else
                    {
                        // Hidden keeps the table's layout space, unlike Collapsed, and its
                        // DataContext stays as last set while the message is shown in its place.
                        VolFactorsDataTable.Visibility = Visibility.Hidden;
                        MessageTxtBlock.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With no site or no approach lane on the current leg, both the table and the
                    // message are collapsed.
                    MessageTxtBlock.Visibility = Visibility.Collapsed;
                    VolFactorsDataTable.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (SiteInternal != null && SiteInternal.CurrentLeg.HasApproachLane)
                {
                    if (SiteInternal.CurrentMC == Movement_class.All)
                    {
                        MessageTxtBlock.Visibility = Visibility.Collapsed;
                        VolFactorsDataTable.Visibility = Visibility.Visible;
                        VolFactorsDataTable.DataContext = SiteInternal.CurrentLeg.SortedExistingMovVehODs;
                        IsCurrentMCStandardOrUser = false;
                    }
                    else if (SiteInternal.CurrentLeg.HasCurrentMCMov)
                    {
                        MessageTxtBlock.Visibility = Visibility.Collapsed;
                        VolFactorsDataTable.Visibility = Visibility.Visible;
                        VolFactorsDataTable.DataContext = SiteInternal.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;
                        IsCurrentMCStandardOrUser = true;
                    }
                    else
                    {
                        VolFactorsDataTable.Visibility = Visibility.Hidden;
                        MessageTxtBlock.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    MessageTxtBlock.Visibility = Visibility.Collapsed;
                    VolFactorsDataTable.Visibility = Visibility.Collapsed;
                }
            }

        }


        /// <summary>
        /// Selection changed event handler for the MC list box.
        /// </summary> 
        private void listboxMC_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // The selection arguments are not read; the refresh works from CurrentMC on the site
            // object.
            RefreshVolFactorTableDataSource();
        }
        #endregion

    }
}
