/*
 * Shows the current AssignScheme's volume sets in a list box with a check box per item and keeps
 * SelectedVolumeSets in step with what is checked. Assigning SelectedSchemeVolumeSets calls
 * LoadVolumeSets, which sorts the scheme's sets into SortedVolumeSets and then, once the list has
 * been laid out, has UpdateCheckBoxes select the items whose set appears in
 * SelectedSchemeVolumeSets. User clicks reach IncludeXbox_Checked, which adds or removes the
 * item's set. A shared flag makes that handler ignore events raised while UpdateCheckBoxes is
 * running. On load the window loses its minimize button and SelectedVolumeSets starts empty.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for AddODVolumesDialog.xaml
    /// </summary>
    public partial class AddODVolumesDialog : MasterAssignBasedDialog
    {
        #region Constructor

        public AddODVolumesDialog()
        {
            // The base dialog's apply and process buttons are switched off here, before
            // InitializeComponent builds the XAML.
            ShowApplyButton = false;
            ShowProcessButton = false;
            InitializeComponent();

        }
        #endregion

        /// <summary>
        /// Remove minimize button from dialog title bar
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);
        private void dialog_Loaded(object sender,
                                  RoutedEventArgs e)
        {
            // A WPF window has no native handle until it has been shown, so this runs in Loaded
            // rather than in the constructor.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Index -16 is the Win32 GWL_STYLE slot and 0x00020000 is WS_MINIMIZEBOX, so clearing
            // that one bit removes the minimize button and leaves every other style bit as it was.
            long Flags = GetWindowLong(hwnd, -16);
            SetWindowLong(hwnd, -16, (int)(Flags & (~0x00020000L)));

            // Each load starts with an empty selection, which UpdateCheckBoxes and
            // IncludeXbox_Checked then fill.
            SelectedVolumeSets = new ObservableCollection<AssignVolumeSet>();
        }

        #region Properties

        /// <summary>
        /// Holds the scheme's volume sets in display order; only LoadVolumeSets assigns it, and it
        /// is left unchanged when the scheme has no sets.
        /// </summary>
        internal ObservableCollection<AssignVolumeSet> SortedVolumeSets
        {
            get { return (ObservableCollection<AssignVolumeSet>)GetValue(SortedVolumeSetsProperty); }
            set { SetValue(SortedVolumeSetsProperty, value); }
        }
        public static DependencyProperty SortedVolumeSetsProperty =
            DependencyProperty.Register("SortedVolumeSets",
                typeof(ObservableCollection<AssignVolumeSet>),
                typeof(AddODVolumesDialog), new PropertyMetadata());

        public ObservableCollection<AssignVolumeSet> SelectedVolumeSets
        {
            get { return (ObservableCollection<AssignVolumeSet>)GetValue(SelectedVolumeSetsProperty); }
            set { SetValue(SelectedVolumeSetsProperty, value); }
        }
        public static DependencyProperty SelectedVolumeSetsProperty =
            DependencyProperty.Register("SelectedVolumeSets",
                typeof(ObservableCollection<AssignVolumeSet>),
                typeof(AddODVolumesDialog), new PropertyMetadata());

        public List<AssignSchemeVolumeSet> SelectedSchemeVolumeSets
        {
            get { return (List<AssignSchemeVolumeSet>)GetValue(SelectedSchemeVolumeSetsProperty); }
            set { SetValue(SelectedSchemeVolumeSetsProperty, value); }
        }

        /// <summary>
        /// The callback fires only when a new list is assigned, so changing the contents of the
        /// existing list does not reload or re-mark the items.
        /// </summary>
        public static DependencyProperty SelectedSchemeVolumeSetsProperty =
            DependencyProperty.Register("SelectedSchemeVolumeSets",
                                        typeof(List<AssignSchemeVolumeSet>),
                                        typeof(AddODVolumesDialog),
                                        new PropertyMetadata((s, e) => ((AddODVolumesDialog)s).SelectedAssignSchemeVolumeSetsChanged(e)));
        #endregion
        #region Methods
        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();
        }
        private void SelectedAssignSchemeVolumeSetsChanged(DependencyPropertyChangedEventArgs e)
        {
            LoadVolumeSets();
        }
        private void LoadVolumeSets()
        {
            if (AssignScheme != null && AssignScheme.VolumeBin.VolumeSets != null && AssignScheme.VolumeBin.VolumeSets.Count() > 0)
            {
                // LINQ OrderBy is a stable sort and each call re-sorts the whole sequence, so the
                // last key (HoursPerYear) is primary and the earlier keys break ties in reverse
                // order. For example, two sets with equal HoursPerYear and PeakFlowPeriod end up
                // ordered by PeakFlowFactor, and ID decides only when every other key is equal.
                SortedVolumeSets = new ObservableCollection<AssignVolumeSet>((AssignScheme.VolumeBin.VolumeSets
                                                                                .OrderBy(o => o.ID)
                                                                                .OrderBy(o => o.UnitTimeForVolumes)
                                                                                .OrderBy(o => o.PeakFlowFactor)
                                                                                .OrderBy(o => o.PeakFlowPeriod)
                                                                                .OrderBy(o => o.HoursPerYear)).ToList());
            }

            // Deferring to Loaded priority gives the list box time to generate item containers for
            // the new SortedVolumeSets. Before that, ContainerFromItem returns null. This call
            // runs even when no sets were loaded.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateCheckBoxes();
            }), System.Windows.Threading.DispatcherPriority.Loaded, null);
        }

        //Property that stops the checkbox checked event from being thrown when it is not handled by the user
        private bool _isCheckboxProgramaticallyChecked = false;

        private void UpdateCheckBoxes()
        {
            if (SelectedSchemeVolumeSets != null && SelectedSchemeVolumeSets.Count() > 0)
            {
                var checkBoxes = new List<CheckBox>();
                foreach (var item in listBoxODVolumes.Items)
                {
                    // Each visible item is expected to be a ListBoxItem whose template holds the
                    // check box.
                    var currentItem = (ListBoxItem)listBoxODVolumes.ItemContainerGenerator.ContainerFromItem(item);
                    var childCheckBoxes = currentItem.FindChildren<CheckBox>(20,0).ToList();
                    if (childCheckBoxes != null)
                        checkBoxes.AddRange(childCheckBoxes);
                }
                //Disable checkbox event being thrown when it is handled by the code
                _isCheckboxProgramaticallyChecked = true;
                // A box matches when its DataContext equals, by default equality, the VolumeSet of
                // some entry in SelectedSchemeVolumeSets. A matching box's item is selected and
                // its set is added, and every other item is deselected. The casts assume the check
                // box's direct parent is the ListBoxItem.
                foreach (var checkbox in checkBoxes)
                {
                    //Check if the value from the checkbox is found in the collection passed in
                    if (SelectedSchemeVolumeSets.Select(m => m.VolumeSet).Contains(checkbox.DataContext))
                    {
                        //Make the entry in the list box item as selected
                        ((ListBoxItem)checkbox.Parent).IsSelected = true;
                        //Set the checbox value to checked
                        SelectedVolumeSets.Add((AssignVolumeSet)checkbox.DataContext);
                    }
                    else
                    {
                        ((ListBoxItem)checkbox.Parent).IsSelected = false;
                    }
                }
            }
            //Enable checkbox event being thrown when it is handled by the user
            _isCheckboxProgramaticallyChecked = false;
        }
        #endregion
        /// <summary>
        /// One handler serves both checking and unchecking: the IsChecked value decides whether the
        /// item's set is added or removed.
        /// </summary>
        private void IncludeXbox_Checked(object sender,
                                    RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // This return is how programmatic changes made during UpdateCheckBoxes are kept out of
            // the user's selection.
            if (checkbox == null || _isCheckboxProgramaticallyChecked)
                return;

            var selectedAssignSchemeVolumeSet = checkbox.DataContext as AssignVolumeSet;
            if (selectedAssignSchemeVolumeSet == null)
                return;

            if (checkbox.IsChecked.Value)
            {
                // The Contains test keeps a set from being added twice when a box is checked
                // again.
                if (SelectedVolumeSets != null && !SelectedVolumeSets.Contains(selectedAssignSchemeVolumeSet) && !_isCheckboxProgramaticallyChecked)
                {
                    SelectedVolumeSets.Add((AssignVolumeSet)checkbox.DataContext);
                }
            }
            else
            {
                if (SelectedVolumeSets != null && SelectedVolumeSets.Contains(selectedAssignSchemeVolumeSet))
                {
                    SelectedVolumeSets.Remove(selectedAssignSchemeVolumeSet);
                }
            }
        }

    }
}
