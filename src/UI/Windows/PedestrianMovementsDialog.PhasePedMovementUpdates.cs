/*
 * Handles the pedestrian movements dialog's F2 leg navigation, its error and warning message
 * boxes, and how changes to its data mark the dialog as edited. When a leg's main crossing type
 * switches between FULL and SPARE, it rewrites the pedestrian movement flags in every phase of
 * every site sequence. RefreshOldValues must run before UpdatePhasePedMovs, because the update
 * reads each leg's earlier crossing type from the dictionary that the refresh builds, keyed by
 * orientation.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PedestrianMovementsDialog.xaml
    /// </summary>
    public partial class PedestrianMovementsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Shift+F2 steps to the previous leg and F2 with any other modifiers, Ctrl+Shift included,
        /// steps to the next. Neither moves while the dialog reports an input error.
        /// </summary>
        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Shift
                && e.Key == Key.F2)
            {
                if (!HasInputError(this))
                {
                    selectorLeg.MoveToPrevious();
                }
            }
            else if (e.Key == Key.F2)
            {
                if (!HasInputError(this))
                {
                    selectorLeg.MoveToNext();
                }
            }
        }

        private void RefreshOldValues()
        {
            // Replaces the snapshot instead of merging into it. Two legs with the same orientation
            // would make Add throw.
            _oldPedMainCrsTypes = new Dictionary<int, enumSIPedMovMainCrossingTypes>();
            foreach (Leg leg in Site.Legs)
            {
                _oldPedMainCrsTypes.Add((int)leg.Orientation, (enumSIPedMovMainCrossingTypes)leg.PedMainCrossingType);                
            }
        }

        private void showErrorMessage(string msg)
        {
            // TryFindResource returns null when the key is missing, which leaves the caption
            // empty. The three helpers below differ only in their caption key.
            MessageBox.Show(msg, TryFindResource("msgboxtextPedMovErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void showErrorMessageMovData(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextPedMovDataErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void showErrorMessageMovTiming(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextPedMovTimingErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void showWarningMessageMovTiming(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextPedMovTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        // full-stage pedestrian data sharing
        private void UpdatePhasePedMovs()
        {
            // Deferred LINQ, so it is enumerated again for each leg whose type changed.
            var phases = (Site.SiteSequences.SelectMany(s => s.Phases));
            foreach (Leg leg in Site.Legs)
            {
                // Throws if a leg's orientation was not in the snapshot, for example a leg added
                // after the last RefreshOldValues.
                enumSIPedMovMainCrossingTypes old = _oldPedMainCrsTypes[(int)leg.Orientation];
                // Only FULL to SPARE and SPARE to FULL are handled. Any other change, or no
                // change, leaves the phase data alone.
                if (old==enumSIPedMovMainCrossingTypes.FULL
                    && leg.PedMainCrossingType==(int)enumSIPedMovMainCrossingTypes.SPARE)
                {
                    // transforming from SHORT + SPARE to STAGE stage pedestrian movement type
                    UpdatePhasePedMovs_FullToStage(leg.Orientation, phases);
                }
                else if (old==enumSIPedMovMainCrossingTypes.SPARE
                    && leg.PedMainCrossingType==(int)enumSIPedMovMainCrossingTypes.FULL)
                {
                    // transforming from STAGE to SHORT + SPARE stage pedestrian movement type
                    UpdatePhasePedMovs_StageToFull(leg.Orientation, phases);
                }
            }
        }

        private void UpdatePhasePedMovs_FullToStage(enumSILegOrientations origin, IEnumerable<Phase> phases)
        {
            foreach (Phase ph in phases)
            {
                // The Straight record is the source of the flags. A phase without one is skipped
                // entirely.
                Phasemovement_ped data2 = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Straight);
                if (data2 is null)
                {
                    continue;
                }
                // The Left record with stage number 0 receives a copy of the Straight flags.
                Phasemovement_ped dataSpare = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Left && p.Movement_ped_stage_no == 0);
                if (dataSpare is not null)
                {
                    dataSpare.Running = data2.Running;
                    dataSpare.Terminates = data2.Terminates;
                    dataSpare.Undetected = data2.Undetected;
                }
                // The Left record with stage 1 also gets a copy. This happens even if the stage 0
                // record is missing.
                Phasemovement_ped data1 = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Left && p.Movement_ped_stage_no == 1);
                if (data1 is null)
                {
                    continue;
                }
                data1.Running = data2.Running;
                data1.Terminates = data2.Terminates;
                data1.Undetected = data2.Undetected;
            }
        }

        private void UpdatePhasePedMovs_StageToFull(enumSILegOrientations origin, IEnumerable<Phase> phases)
        {
            foreach (Phase ph in phases)
            {
                Phasemovement_ped data1 = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Straight);
                Phasemovement_ped dataSpare = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Left && p.Movement_ped_stage_no == 0);
                Phasemovement_ped data2 = ph.CurrentVersionPhaseMovementPeds.FirstOrDefault(p => p.Movement_ped_origin == origin && p.Movement_ped_type == (int)enumSIMovementType.Left && p.Movement_ped_stage_no == 1);
                // All three records must exist. A phase missing any of them keeps its Straight
                // flags as they were.
                if (data1 is null)
                {
                    continue;
                }
                if (dataSpare is null)
                {
                    continue;
                }
                if (data2 is null)
                {
                    continue;
                }
                // Each flag is kept only when stage 0 and stage 1 agree, which works as a logical
                // AND. For example, true and false give false, and true and true give true.
                if (dataSpare.Running!=data2.Running)
                {
                    data1.Running = false;
                }
                else
                {
                    data1.Running = dataSpare.Running;
                }
                if (dataSpare.Terminates != data2.Terminates)
                {
                    data1.Terminates = false;
                }
                else
                {
                    data1.Terminates = dataSpare.Terminates;
                }
                if (dataSpare.Undetected != data2.Undetected)
                {
                    data1.Undetected = false;
                }
                else
                {
                    data1.Undetected = dataSpare.Undetected;
                }
            }
        }

        private void ImportPedDataButton_Click(object sender, RoutedEventArgs e)
        {
            CopyVolumeDataDialog cvdd = new()
            {
                Owner = this,
                Site = Site,
            };
            // The vehicle volume option starts unchecked before the dialog opens.
            cvdd.checkBoxVehVolume.IsChecked = false;
            cvdd.ShowDialog();
            // DialogResult is nullable, so only an explicit true counts as an import and marks the
            // dialog edited.
            if (cvdd.DialogResult != true)
            {
                return;
            }
            DialogEdited = true;
        }

        // combobox is edited when the selection is DIFFERENT from the previous one
        private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a combo box gets its first selection. Because of that,
            // loading the data does not flag the dialog as edited.
            if (e.RemovedItems.Count > 0)
            {
                DialogEdited = true;
            }            
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                {
                    DialogEdited = true;
                }
            }
            // Focus only moves on when the change came through this combo box while it held
            // keyboard focus. Changes made from code stop here.
            if (!(sender as ComboBox).IsKeyboardFocusWithin)   // not correct input from keyboard
            {
                return;
            }
            // Choosing index 1 moves focus to the next control. Other choices leave focus in
            // place.
            if ((sender as ComboBox).SelectedIndex!=1)
            {
                return;
            }
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

    }
}
