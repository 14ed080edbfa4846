/*
 * A dialog that builds a list of movement class options from whichever of its Networks, Routes or
 * Sites properties is set, and keeps a select-all checkbox in step with them. Setting one of those
 * properties runs its change callback, which gathers the class numbers, removes duplicates, sorts
 * them and replaces MovementClassSource with fresh unchecked options, so the property set last
 * decides the list. The checkbox handlers read MovementClassSource and expect it to have been
 * built first. OK sets DialogResult to true before closing, while Cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    ///     Interaction logic for MovementClassOptionsDialog.xaml
    /// </summary>
    public partial class MovementClassOptionsDialog : GeneralPurposeModelDialog
    {
        private string groupboxName;

        public MovementClassOptionsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GroupboxName raises no change notification, so it is set before InitializeComponent; a
        /// name of "North" gives "North Movement Class Options".
        /// </summary>
        public MovementClassOptionsDialog(string name)
        {
            GroupboxName = name + " Movement Class Options";

            InitializeComponent();
        }

        public string GroupboxName
        {
            get { return groupboxName; }
            set { groupboxName = value; }
        }

        public IEnumerable<Network> Networks
        {
            get { return (IEnumerable<Network>) GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        /// <summary>
        /// A null or empty collection returns early and leaves the existing option list as it is.
        /// For example, networks with classes {3, 1} and {1, 2} produce options 1, 2, 3.
        /// </summary>
        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Networks == null)
            {
                return;
            }

            if (!Networks.Any())
            {
                return;
            }

            CreateSourceFromList(Networks
                .SelectMany(n => n.IncludedMCClassesWithAllMC)
                .Distinct()
                .OrderBy(i => i));
        }

        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>) GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Routes == null)
            {
                return;
            }

            if (!Routes.Any())
            {
                return;
            }

            CreateSourceFromList(Routes
                .SelectMany(r => r.IncludedMCClassesWithAllMC)
                .Distinct()
                .OrderBy(i => i));
        }

        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>) GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Sites == null)
            {
                return;
            }

            if (!Sites.Any())
            {
                return;
            }

            // Sites hold movement class objects rather than numbers, so each one is projected to
            // its MC_class before the duplicates are removed.
            CreateSourceFromList(Sites
                .SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class))
                .Distinct()
                .OrderBy(i => i));
        }

        /// <summary>
        /// The callback in the metadata sends each change of Networks to NetworksPropertyChanged on
        /// the instance that changed; Routes and Sites are wired the same way.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty =
            DependencyProperty.Register("Networks",
                typeof(IEnumerable<Network>),
                typeof(MovementClassOptionsDialog),
                new UIPropertyMetadata(null,
                    (s, e) => ((MovementClassOptionsDialog) s).NetworksPropertyChanged(e)));

        public static readonly DependencyProperty RoutesProperty =
            DependencyProperty.Register("Routes",
                typeof(IEnumerable<Route>),
                typeof(MovementClassOptionsDialog),
                new UIPropertyMetadata(null,
                    (s, e) => ((MovementClassOptionsDialog) s).RoutesPropertyChanged(e)));

        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register("Sites",
                typeof(IEnumerable<Site>),
                typeof(MovementClassOptionsDialog),
                new UIPropertyMetadata(null,
                    (s, e) => ((MovementClassOptionsDialog) s).SitesPropertyChanged(e)));

        /// <summary>
        /// The whole collection is replaced rather than added to, so options from an earlier
        /// property are dropped. Each option starts with Generate false, so nothing is selected at
        /// first.
        /// </summary>
        private void CreateSourceFromList(IEnumerable<int> list)
        {
            var source = new ObservableCollection<MCOption>();

            foreach (int i in list)
            {
                var temp = new MCOption(i, false);
                source.Add(temp);
            }

            MovementClassSource = source;
        }

        public ObservableCollection<MCOption> MovementClassSource
        {
            get { return (ObservableCollection<MCOption>) GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        /// <summary>
        /// There is no metadata, so the value is null until one of the three collection callbacks
        /// runs.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource",
                typeof(ObservableCollection<MCOption>),
                typeof(MovementClassOptionsDialog),
                null);

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;

            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This maps the options to the checkbox's three states: all selected gives checked with
        /// "Deselect", none selected gives unchecked with "Select", and a mix gives the
        /// indeterminate null state.
        /// </summary>
        private void RefreshMCSelection()
        {
            if (MovementClassSource.All(o => o.Generate))
            {
                checkboxSelectAllMCOptions.IsChecked = true;
                checkboxSelectAllMCOptions.Content = "Deselect";
            }
            else if (MovementClassSource.All(o => !o.Generate))
            {
                checkboxSelectAllMCOptions.IsChecked = false;
                checkboxSelectAllMCOptions.Content = "Select";
            }
            else
            {
                checkboxSelectAllMCOptions.IsChecked = null;
                checkboxSelectAllMCOptions.Content = "Select";
            }
        }

        /// <summary>
        /// By the time this runs, the click has already toggled IsChecked. A partial selection is
        /// forced to checked, so the click then selects all. For example, with 2 of 5 selected, all
        /// 5 become Generate true and the refresh shows "Deselect".
        /// </summary>
        private void checkboxSelectAllMCOptions_Click(object sender, RoutedEventArgs e)
        {
            int selected = MovementClassSource.Count(o => o.Generate);

            if (selected > 0 && selected < MovementClassSource.Count())
            {
                checkboxSelectAllMCOptions.IsChecked = true;
            }

            if (checkboxSelectAllMCOptions.IsChecked == true)
            {
                foreach (MCOption option in MovementClassSource)
                {
                    option.Generate = true;
                }
            }
            else
            {
                foreach (MCOption option in MovementClassSource)
                {
                    option.Generate = false;
                }
            }

            // The refresh recomputes the state from the options, which realigns the checkbox label
            // after the bulk change.
            RefreshMCSelection();
        }

        /// <summary>
        /// Each individual option click may move the selection between all, none and mixed, so the
        /// select-all box is recomputed.
        /// </summary>
        private void MCCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMCSelection();
        }
    }
}
