/*
 * Presents a group of per-site Sequence objects as one editable sequence. Each setter writes the
 * same value into every Sequence in SiteSequences and then raises PropertyChanged. Each getter
 * reads the first sequence and throws ArgumentException if any other sequence holds a different
 * value, so the group stays consistent. ApplyToAllCCGSequencesCurrentCCG uses reflection to copy
 * one property from this instance to every SingleControllerSequence in Owner.Sequences. Clone asks
 * the first sequence's NetworkCCG to copy the group at this Position and wraps the result around
 * the same Owner.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using System.Diagnostics;
using System.Reflection;
using System;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Very similar to a Sequence. However, the settings are linked across the 
    /// compiled SingleControllerScenarios.
    /// </summary>
    [DebuggerDisplay("{" + nameof(Name) + "}")]
    public class SingleControllerSequence : INotifyPropertyChanged
    {
        ////////////////////////////////////////////////////////////////////////
        //
        // CONSTRUCTOR
        //
        ////////////////////////////////////////////////////////////////////////

        public SingleControllerSequence(CommonControlPhasingTimingDialog owner, string name, IDictionary<Site, Sequence> siteSequences)
        {
            // Name is assigned while SiteSequences is still null, so the setter's null check skips
            // the loop and only raises PropertyChanged. The sequences keep their existing names,
            // and the name argument does not reach them.
            Name = name;
            // The dictionary is stored as given. Setters later change the Sequence objects it
            // holds, so anyone else holding those objects sees the changes.
            SiteSequences = siteSequences;
            // Owner is needed only by ApplyToAllCCGSequencesCurrentCCG and Clone. A null owner
            // only fails when one of those runs.
            Owner = owner;
        }

        ////////////////////////////////////////////////////////////////////////
        //
        // PROPERTIES
        //
        ////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// The [Common Control Phasing/Timing] dialog.
        /// </summary>
        public CommonControlPhasingTimingDialog Owner { get; private set; }

        /// <summary>
        /// Gets a copy of what are now considered equivalent sites, all the 'principal sites' and one scenario copy.
        /// </summary>
        public IDictionary<Site, Sequence> SiteSequences { get; private set; }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        /// <remarks>
        /// Because Sequences in Single Controller Network task need to be
        /// kept in sync, each time the name of one Sequence is changed, 
        /// all sequences in the group are also updated.
        ///
        /// Survey-only allows different sequence names, something that has
        /// been rendered impossible by the grouping here.
        /// </remarks>
        public string Name
        {
            // First() throws InvalidOperationException on an empty dictionary and
            // ArgumentNullException when SiteSequences is null, so reading Name needs at least one
            // site. Position is the only property here that guards the empty case.
            get
            {
                // Confirm that sequences in the SiteSequences property have the same Name. 

                var templateSequence = SiteSequences.First().Value;

                // The template is whichever entry the dictionary enumerates first. Comparing it
                // with itself always passes. With names "A", "A", "B", All finds "B", returns
                // false, and the getter throws instead of returning "A".
                if (SiteSequences.All(s => s.Value.Name == templateSequence.Name) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Name");

                // The name is returned only after every sequence has been checked, so a returned
                // name is shared by the whole group.
                return templateSequence.Name;
            }
            set
            {
                // Over-long names are cut to their first 100 characters: a 120-character name
                // keeps characters 0 to 99. A null name is not truncated and is written to every
                // sequence as null.
                if (value != null && value.Length > 100)
                    value = value.Substring(0, 100);

                // The null check lets the constructor assign Name before SiteSequences is set. An
                // empty dictionary simply writes to no sequences.
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Name = value;

                // The event is raised even when the new value equals the old one, and also when no
                // sequence was updated.
                SendPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Only this getter returns a default for an empty group. Setters of every property here
        /// are unaffected by an empty group, because their loops just run zero times.
        /// </summary>
        public int Position
        {
            get
            {
                // An empty group reports Position 0 instead of throwing. A null SiteSequences
                // still throws here, because Any() does not accept null.
                if (!SiteSequences.Any())
                    return 0;

                // Confirm that sequences in the SiteSequences property have the same Position. 

                var templateSequence = SiteSequences.First().Value;

                // Positions 2, 2, 2 return 2, while 2, 3 throws, so a reordering that moves only
                // some sequences becomes visible as an exception on the next read.
                if (SiteSequences.All(s => s.Value.Position == templateSequence.Position) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Position");

                return templateSequence.Position;
            }
            set
            {
                // The same Position is written to every sequence. Reads stay consistent as long as
                // the position is changed only through this setter.
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Position = value;

                // Listeners are told after all sequences are updated, so a handler that reads
                // Position back sees a consistent group and does not throw.
                SendPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Same check-on-read, write-to-all rule as Name, with no empty-group guard: an empty
        /// dictionary makes First() throw.
        /// </summary>
        public bool Is_selected
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                // With two sequences where one is selected and the other not, the getter throws
                // instead of reporting either state.
                if (SiteSequences.All(s => s.Value.Is_selected == templateSequence.Is_selected) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Is_selected");

                return templateSequence.Is_selected;
            }
            set
            {
                // Selecting through this setter selects every site's copy at once. Changing one
                // Sequence directly leaves the group inconsistent until the value is set here
                // again.
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Is_selected = value;

                SendPropertyChanged("Is_selected");
            }
        }

        /// <summary>
        /// Kept separate from Is_selected; the two flags are stored, checked and notified
        /// independently.
        /// </summary>
        public bool Is_selected_for_editing
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Is_selected_for_editing == templateSequence.Is_selected_for_editing) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Is_selected_for_editing");

                return templateSequence.Is_selected_for_editing;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Is_selected_for_editing = value;

                SendPropertyChanged("Is_selected_for_editing");
            }
        }

        /// <summary>
        /// An int option copied unchanged to every sequence. No range check is done here, so any
        /// int is accepted and stored.
        /// </summary>
        public int Cycle_time_option
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Cycle_time_option == templateSequence.Cycle_time_option) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Cycle_time_option");

                return templateSequence.Cycle_time_option;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Cycle_time_option = value;

                SendPropertyChanged("Cycle_time_option");
            }
        }

        /// <summary>
        /// The boolean user flag and the Practical_min_cycle_time value below are separate
        /// properties. Setting one does not set or notify the other.
        /// </summary>
        public bool Practical_min_cycle_time_user
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Practical_min_cycle_time_user == templateSequence.Practical_min_cycle_time_user) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Practical_min_cycle_time_user");

                return templateSequence.Practical_min_cycle_time_user;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Practical_min_cycle_time_user = value;

                SendPropertyChanged("Practical_min_cycle_time_user");
            }
        }

        public float Practical_min_cycle_time
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                // Floats are compared with exact equality, so values that differ only in the last
                // bit make the getter throw. A NaN stored in every sequence also fails the check,
                // because NaN never equals itself.
                if (SiteSequences.All(s => s.Value.Practical_min_cycle_time == templateSequence.Practical_min_cycle_time) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Practical_min_cycle_time");

                return templateSequence.Practical_min_cycle_time;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Practical_min_cycle_time = value;

                SendPropertyChanged("Practical_min_cycle_time");
            }
        }

        /// <summary>
        /// Same pattern: the float is written unchanged to each sequence, and the read compares the
        /// values exactly.
        /// </summary>
        public float Practical_max_cycle_time
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Practical_max_cycle_time == templateSequence.Practical_max_cycle_time) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Practical_max_cycle_time");

                return templateSequence.Practical_max_cycle_time;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Practical_max_cycle_time = value;

                SendPropertyChanged("Practical_max_cycle_time");
            }
        }

        /// <summary>
        /// The applied flag and the Practical_cycle_rounding value are kept and checked as two
        /// independent properties.
        /// </summary>
        public bool Practical_cycle_rounding_applied
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Practical_cycle_rounding_applied == templateSequence.Practical_cycle_rounding_applied) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Practical_cycle_rounding_applied");

                return templateSequence.Practical_cycle_rounding_applied;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Practical_cycle_rounding_applied = value;

                SendPropertyChanged("Practical_cycle_rounding_applied");
            }
        }

        /// <summary>
        /// Stored as an int and written to each sequence without validation.
        /// </summary>
        public int Practical_cycle_rounding
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Practical_cycle_rounding == templateSequence.Practical_cycle_rounding) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Practical_cycle_rounding");

                return templateSequence.Practical_cycle_rounding;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Practical_cycle_rounding = value;

                SendPropertyChanged("Practical_cycle_rounding");
            }
        }

        /// <summary>
        /// An int option, synchronised across sites like the others; its allowed values are not
        /// checked here.
        /// </summary>
        public int Lane_blockage_effect_option
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Lane_blockage_effect_option == templateSequence.Lane_blockage_effect_option) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Lane_blockage_effect_option");

                return templateSequence.Lane_blockage_effect_option;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Lane_blockage_effect_option = value;

                SendPropertyChanged("Lane_blockage_effect_option");
            }
        }

        /// <summary>
        /// This boolean is independent of the Optimum_cycle_time_lower value, and each raises its
        /// own notification.
        /// </summary>
        public bool Optimum_cycle_time_lower_user
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_cycle_time_lower_user == templateSequence.Optimum_cycle_time_lower_user) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_cycle_time_lower_user");

                return templateSequence.Optimum_cycle_time_lower_user;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_cycle_time_lower_user = value;

                SendPropertyChanged("Optimum_cycle_time_lower_user");
            }
        }

        /// <summary>
        /// Lower, upper and increment are set separately. Nothing here keeps lower at or below
        /// upper or the increment positive.
        /// </summary>
        public int Optimum_cycle_time_lower
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_cycle_time_lower == templateSequence.Optimum_cycle_time_lower) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_cycle_time_lower");

                return templateSequence.Optimum_cycle_time_lower;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_cycle_time_lower = value;

                SendPropertyChanged("Optimum_cycle_time_lower");
            }
        }

        /// <summary>
        /// Each read checks this property alone. A mismatch in lower or increment is reported only
        /// when that property is read.
        /// </summary>
        public int Optimum_cycle_time_upper
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_cycle_time_upper == templateSequence.Optimum_cycle_time_upper) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_cycle_time_upper");

                return templateSequence.Optimum_cycle_time_upper;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_cycle_time_upper = value;

                SendPropertyChanged("Optimum_cycle_time_upper");
            }
        }

        /// <summary>
        /// Written unchanged to every site's sequence, for example 5 becomes 5 in each.
        /// </summary>
        public int Optimum_cycle_time_increment
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_cycle_time_increment == templateSequence.Optimum_cycle_time_increment) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_cycle_time_increment");

                return templateSequence.Optimum_cycle_time_increment;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_cycle_time_increment = value;

                SendPropertyChanged("Optimum_cycle_time_increment");
            }
        }

        /// <summary>
        /// Lower, upper and increment for the max-green percentage follow the same
        /// separate-property rule as the cycle-time range, with no cross-checks.
        /// </summary>
        public int Optimum_max_green_percent_lower
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_max_green_percent_lower == templateSequence.Optimum_max_green_percent_lower) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_max_green_percent_lower");

                return templateSequence.Optimum_max_green_percent_lower;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_max_green_percent_lower = value;

                SendPropertyChanged("Optimum_max_green_percent_lower");
            }
        }

        public int Optimum_max_green_percent_upper
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_max_green_percent_upper == templateSequence.Optimum_max_green_percent_upper) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_max_green_percent_upper");

                return templateSequence.Optimum_max_green_percent_upper;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_max_green_percent_upper = value;

                SendPropertyChanged("Optimum_max_green_percent_upper");
            }
        }

        /// <summary>
        /// Like the other ints, any value including zero or a negative one is copied to all
        /// sequences.
        /// </summary>
        public int Optimum_max_green_percent_increment
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Optimum_max_green_percent_increment == templateSequence.Optimum_max_green_percent_increment) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Optimum_max_green_percent_increment");

                return templateSequence.Optimum_max_green_percent_increment;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Optimum_max_green_percent_increment = value;

                SendPropertyChanged("Optimum_max_green_percent_increment");
            }
        }

        /// <summary>
        /// Float value, so the exact-equality check on read applies here too.
        /// </summary>
        public float Usergiven_cycle_time
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Usergiven_cycle_time == templateSequence.Usergiven_cycle_time) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Usergiven_cycle_time");

                return templateSequence.Usergiven_cycle_time;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Usergiven_cycle_time = value;

                SendPropertyChanged("Usergiven_cycle_time");
            }
        }

        /// <summary>
        /// The major-movement and minor-movement values are separate properties and may differ from
        /// each other; only each one's copies across sites must match.
        /// </summary>
        public float Eff_det_zone_len_major_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Eff_det_zone_len_major_mov == templateSequence.Eff_det_zone_len_major_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Eff_det_zone_len_major_mov");

                return templateSequence.Eff_det_zone_len_major_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Eff_det_zone_len_major_mov = value;

                SendPropertyChanged("Eff_det_zone_len_major_mov");
            }
        }

        public float Eff_det_zone_len_minor_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Eff_det_zone_len_minor_mov == templateSequence.Eff_det_zone_len_minor_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Eff_det_zone_len_minor_mov");

                return templateSequence.Eff_det_zone_len_minor_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Eff_det_zone_len_minor_mov = value;

                SendPropertyChanged("Eff_det_zone_len_minor_mov");
            }
        }

        /// <summary>
        /// Synchronised across sites, like the detection-zone lengths above; the major and minor
        /// values are set independently.
        /// </summary>
        public float Actuated_max_green_major_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Actuated_max_green_major_mov == templateSequence.Actuated_max_green_major_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Actuated_max_green_major_mov");

                return templateSequence.Actuated_max_green_major_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Actuated_max_green_major_mov = value;

                SendPropertyChanged("Actuated_max_green_major_mov");
            }
        }

        public float Actuated_max_green_minor_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Actuated_max_green_minor_mov == templateSequence.Actuated_max_green_minor_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Actuated_max_green_minor_mov");

                return templateSequence.Actuated_max_green_minor_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Actuated_max_green_minor_mov = value;

                SendPropertyChanged("Actuated_max_green_minor_mov");
            }
        }

        /// <summary>
        /// Float compared exactly on read; a value set through this setter is the same float in
        /// every sequence and passes.
        /// </summary>
        public float Actuated_gap_major_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Actuated_gap_major_mov == templateSequence.Actuated_gap_major_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Actuated_gap_major_mov");

                return templateSequence.Actuated_gap_major_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Actuated_gap_major_mov = value;

                SendPropertyChanged("Actuated_gap_major_mov");
            }
        }

        public float Actuated_gap_minor_mov
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Actuated_gap_minor_mov == templateSequence.Actuated_gap_minor_mov) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Actuated_gap_minor_mov");

                return templateSequence.Actuated_gap_minor_mov;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Actuated_gap_minor_mov = value;

                SendPropertyChanged("Actuated_gap_minor_mov");
            }
        }

        /// <summary>
        /// Last of the synchronised settings: an int option written to every sequence and checked
        /// on each read.
        /// </summary>
        public int Green_split_priority_option
        {
            get
            {
                var templateSequence = SiteSequences.First().Value;

                if (SiteSequences.All(s => s.Value.Green_split_priority_option == templateSequence.Green_split_priority_option) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent Green_split_priority_option");

                return templateSequence.Green_split_priority_option;
            }
            set
            {
                if (SiteSequences != null)
                    foreach (var s in SiteSequences.Values)
                        s.Green_split_priority_option = value;

                SendPropertyChanged("Green_split_priority_option");
            }
        }

        /// <summary>
        /// Update all the SingleControllerSequences in <see cref="Owner"/>'s
        /// Sequences collection setting their property with 
        /// the name <paramref name="property"/>'s value to the value
        /// of this SingleControllerSequence's own <paramref name="property"/>.
        /// </summary>
        public void ApplyToAllCCGSequencesCurrentCCG(string property)
        {
            // GetProperty finds public instance properties by exact, case-sensitive name. An
            // unknown name returns null, and the next line then throws NullReferenceException.
            var pi = typeof(SingleControllerSequence).GetProperty(property);

            // The value is read once through this instance's getter, so an inconsistent group
            // throws here before any other sequence is changed.
            var val = pi.GetValue(this);

            // Each SetValue goes through the target's public setter, so every target writes into
            // its own site sequences and raises its own PropertyChanged. A property without a
            // setter, such as PhaseNamesString, makes SetValue throw ArgumentException. Name
            // values are also truncated to 100 characters again on each target.
            foreach (var sequence in Owner.Sequences)
                pi.SetValue(sequence, val);
        }

        /// <summary>
        /// Gets the PhaseNamesString property, as used to provide a printable
        /// representation of the intergreens.
        /// </summary>
        public string PhaseNamesString
        {
            // Read-only: the string comes from the Sequence objects, so it changes only when those
            // change. Listeners learn of a change only through NotifyPhaseNamesStringChanged.
            get
            {
                var templateSequence = SiteSequences.First().Value;

                // The strings are compared as values, so two sequences with equal text but
                // separate string objects pass the check.
                if (SiteSequences.All(s => s.Value.PhaseNamesString == templateSequence.PhaseNamesString) == false)
                    throw new ArgumentException("SingleControllerSequence sequences have inconsistent PhaseNamesString");

                return templateSequence.PhaseNamesString;
            }
        }

        /// <summary>
        /// Some actions in Q+ are considered to change the PhaseNamesString.
        /// This method, triggers the requisite notifications so that user
        /// interfaces, for example, may show updated values.
        /// </summary>
        public void NotifyPhaseNamesStringChanged()
        {
            // Only raises the event. A bound listener then calls the getter again, which re-checks
            // that every site agrees.
            SendPropertyChanged(nameof(PhaseNamesString));
        }

        ////////////////////////////////////////////////////////////////////////
        //
        // OTHER
        // 
        ////////////////////////////////////////////////////////////////////////

        #region Property notification members

        private void SendPropertyChanged(string propertyName)
        {
            // The event is raised only when there are subscribers. The property name passed in
            // must match a property exactly, or listeners that refresh by name will not update.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raised synchronously on the caller's thread by each setter and by
        /// NotifyPhaseNamesStringChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Property notification members

        public SingleControllerSequence Clone(int namingSuffixOption = 1,
                                              int newItemPlacementOption = 0)
        {
            // The first site's NetworkCCG copies the sequence at this group's Position. Reading
            // Position checks that all sites share it and throws if they do not. The two option
            // arguments are passed through unchanged, with defaults 1 and 0.
            var siteSequencesEquivalent = SiteSequences.First().Value.NetworkCCG.CloneSequence(Position, namingSuffixOption, newItemPlacementOption);

            // The clone gets the same Owner and the name already held by the copied sequences.
            // Because the constructor's name does not reach the sequences, passing that name keeps
            // the wrapper and its sequences in step. An empty returned dictionary makes First()
            // throw.
            return new SingleControllerSequence(Owner, siteSequencesEquivalent.First().Value.Name, siteSequencesEquivalent);
        }
    }
}
