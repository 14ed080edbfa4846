/*
 * Validates the settings on the Options and CCG tabs of a phasing and timing dialog and keeps
 * track of CCG ID edits. Each validator stops at the first problem it finds, shows a warning box
 * with text from resources, and returns false. The CCG validator also assigns a reference phase to
 * any sequence that has none. The focus handlers record the selected CCG and its ID when editing
 * starts, so a duplicate ID entered later can be put back.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for CommonControlPhasingTimingDialog.xaml
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : UI.Controls.MasterNetworkBasedDialog
    {
        /// <summary>
        /// Checks each selected sequence for a lower bound that is not below its upper bound,
        /// picking which pair to check from Cycle_time_option. Options 0 and 1 are checked only
        /// when the matching user flag is set, option 4 is always checked, and other values pass.
        /// For example, a practical minimum of 90 with a maximum of 60 gives the "greater" message,
        /// and 60 with 60 gives the "equal" message.
        /// </summary>
        private bool ValidateOptionsTab()
        {
            foreach (var currentSeq in Sequences.Where(s => s.Is_selected))
            {
                // OPTIMISATION OPTIONS TAB

                if (currentSeq.Cycle_time_option == 0 && currentSeq.Practical_min_cycle_time_user)
                {
                    if (currentSeq.Practical_min_cycle_time > currentSeq.Practical_max_cycle_time)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string));
                        return false;
                    }

                    if (currentSeq.Practical_min_cycle_time == currentSeq.Practical_max_cycle_time)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleEqualMaximum") as string));
                        return false;
                    }
                }

                if (currentSeq.Cycle_time_option == 1 && currentSeq.Optimum_cycle_time_lower_user)
                {
                    if (currentSeq.Optimum_cycle_time_lower > currentSeq.Optimum_cycle_time_upper)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string));
                        return false;
                    }

                    if (currentSeq.Optimum_cycle_time_lower == currentSeq.Optimum_cycle_time_upper)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleEqualMaximum") as string));
                        return false;
                    }
                }

                if (currentSeq.Cycle_time_option == 4)
                {
                    if (currentSeq.Optimum_max_green_percent_lower > currentSeq.Optimum_max_green_percent_upper)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string));
                        return false;
                    }

                    if (currentSeq.Optimum_max_green_percent_lower == currentSeq.Optimum_max_green_percent_upper)
                    {
                        showErrorMessage((TryFindResource("dialogtextMinimumCycleEqualMaximum") as string));
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ValidateCCGTab()
        {
            // CCG TAB
            string msg = null;

            foreach (var seq in Sequences)
            {
                // The first site sequence stands for the whole group in both checks below.
                Sequence sequence = seq.SiteSequences.Values.First();

                if (msg == null)
                {
                    // Fails when every phase has a user-set frequency other than 100. A sequence
                    // with no phases also makes All true, so it fails here too.
                    var all = sequence.SortedPhases.All(p =>
                    {
                        return (p.Phase_frequency_user && (p.Phase_frequency != 100));
                    });

                    if (all)
                    {
                        msg += "At least one phase in Sequence " + sequence.Name + " must have Phase frequency = Program or 100% specified.";
                        showErrorMessage(msg);
                        return false;
                    }
                }
            }

            foreach (var seq in Sequences)
            {
                Sequence sequence = seq.SiteSequences.Values.First();

                // When there is no reference phase, the first sorted phase that is not variable is
                // used, or else the first sorted phase. SortedPhases.First throws if the sequence
                // has no phases.
                if (!sequence.Phases.Any(p => p.IsReferencePhase))
                {
                    Phase referencePhase = sequence.SortedPhases.FirstOrDefault(p => !p.Is_variable);

                    if (referencePhase == null)
                    {
                        referencePhase = sequence.SortedPhases.First();
                    }

                    var position = referencePhase.Position;

                    // The phase is matched by position, so every site sequence gets the same
                    // reference. First throws if a site sequence has no phase at that position.
                    foreach (var siteSequence in seq.SiteSequences.Values)
                    {
                        siteSequence.Phases.First(p => p.Position == position).IsReferencePhase = true;
                    }
                }
            }

            // This check runs after the reference phases are assigned, so those assignments stay
            // even when it returns false.
            if (!Sequences.Any(s => s.Is_selected))
            {
                showErrorMessage(string.Format((System.Windows.Application.Current.TryFindResource("dialogtextPhasingTiming_WarningMessageNoSequenceSelected") as string)));
                return false;
            }

            return true;
        }

        /// <param name="msg"></param>
        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, (TryFindResource("msgboxtextCCGErrorCaption") as string), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <param name="propertyName"></param>
        private void SendPropertyChanged(String propertyName)
        {
            // Raises the event only when a handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void gridCCG_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the CCG and its current ID when its row gets focus. CCGID_LostFocus uses
            // these values to restore the ID after a duplicate is found.
            if (_isOKtoRUN)
            {
                listbox_CCG.SelectedItem = (sender as Grid).DataContext;
                _previousCCG = listbox_CCG.SelectedItem as NetworkCCG;
                _previousCCGID = _previousCCG.NetworkCCGID;
            }
        }

        private void nwCCGComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CCGID_LostFocus(object sender, RoutedEventArgs e)
        {
            // Compares each CCG with every other one, so n CCGs need about n² comparisons. Only
            // the first duplicate found is reported.
            foreach (NetworkCCG ccg in Network.SortedNetworkCCGs)
            {
                if (Network.SortedNetworkCCGs.Any(c => c != ccg && c.NetworkCCGID.Equals(ccg.NetworkCCGID)))
                {
                    showErrorMessage(string.Format(TryFindResource("dialogtextNetworkTiming_CCGID_Message") as string, ccg.NetworkCCGID));

                    if (_previousCCG != null && !_previousCCG.NetworkCCGID.Equals(""))
                    {
                        // Puts back the ID recorded on focus and selects that CCG again. This step
                        // is skipped when no CCG was recorded or its ID is empty.
                        Network.SortedNetworkCCGs.Where(c => c == _previousCCG).FirstOrDefault().NetworkCCGID = _previousCCGID;
                        listbox_CCG.SelectedItem = _previousCCG;
                    }

                    _isOKtoRUN = false;
                    break;
                }
            }

            // The flag is true when the handler returns, so focus tracking in gridCCG_GotFocus
            // starts again.
            _isOKtoRUN = true;
        }
    }
}
