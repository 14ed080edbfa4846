/*
 * A modal dialog where the user picks two legs of a network and one movement class, and the chosen
 * values are kept in dependency properties the caller can read afterwards. Assigning Network fills
 * the movement class combo box from that network and tells the layout control to select its
 * default leg. The two legs come from the layout control. On OK, the result is accepted only when
 * the chosen class appears among the included movement classes of both legs' sites. Cancel closes
 * the dialog without setting DialogResult.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkConnectionSelector.xaml
    /// </summary>
    public partial class NetworkConnectionSelector : GeneralPurposeModelDialog
    {
        /// <summary>
        /// The change callback sends every assignment of Network to OnNetworkChanged on the dialog
        /// instance, so the combo box is rebuilt each time.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(NetworkConnectionSelector), new PropertyMetadata((s, e) => { ((NetworkConnectionSelector)s).OnNetworkChanged(e); }));
        public static DependencyProperty Leg1Property = DependencyProperty.Register("Leg1", typeof(NetworkLeg), typeof(NetworkConnectionSelector));
        public static DependencyProperty Leg2Property = DependencyProperty.Register("Leg2", typeof(NetworkLeg), typeof(NetworkConnectionSelector));
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(NetworkConnectionSelector), new UIPropertyMetadata(0));
        public static DependencyProperty DisplayOptionProperty = DependencyProperty.Register("DisplayOption", typeof(int), typeof(NetworkConnectionSelector), new UIPropertyMetadata(0));

        public NetworkConnectionSelector()
        {
            InitializeComponent();
        }

        public Network Network
        {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }

        /// <summary>
        /// The combo box is always cleared, so setting Network to null leaves it empty with nothing
        /// selected. The default-leg flag on the layout is set in both cases.
        /// </summary>
        void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
        {

            // add MC values to combo box
            cbNetworkMovementClasses.Items.Clear();
            if (Network != null)
            {
                foreach (int mc in Network.IncludedMCClassesWithAllMC)
                    cbNetworkMovementClasses.Items.Add(new Tuple<int, string>(mc, (string)Application.Current.TryFindResource("mc_name_" + mc)));
                // Selects the first entry so a class is already chosen when OK is pressed.
                cbNetworkMovementClasses.SelectedIndex = 0;
            }

            layout.bSelectDefaultLeg = true;

        }

        public NetworkLeg Leg1
        {
            get { return (NetworkLeg)GetValue(Leg1Property); }
            set { SetValue(Leg1Property, value); }
        }

        public NetworkLeg Leg2
        {
            get { return (NetworkLeg)GetValue(Leg2Property); }
            set { SetValue(Leg2Property, value); }
        }

        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        public int DisplayOption
        {
            get { return (int)GetValue(DisplayOptionProperty); }
            set { SetValue(DisplayOptionProperty, value); }
        }

        /// <summary>
        /// OK does nothing, and shows no message, until the layout reports a selected leg for both
        /// sides.
        /// </summary>
        void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (layout.SelectedLeg1 != null && layout.SelectedLeg2 != null)
            {
                Leg1 = layout.SelectedLeg1;
                Leg2 = layout.SelectedLeg2;
                // SelectedValue is cast to int, so the combo box must report the integer class
                // number as its value.
                MCClass = (int)cbNetworkMovementClasses.SelectedValue;
                // Leg1, Leg2 and MCClass are already assigned at this point, so they keep these
                // values even when this check fails and the dialog stays open.
                if (Leg1.NetworkSite.Site.IncludedMovementClassesWithAllMC.Any(mc => mc.MC_class == MCClass) && 
                    Leg2.NetworkSite.Site.IncludedMovementClassesWithAllMC.Any(mc => mc.MC_class == MCClass))
                {
                    DialogResult = true;
                    Close();
                }
                else
                {
                    showErrorMessage((string)TryFindResource("msgboxtextUnusedMCError"));
                }
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the warning with a caption taken from the "msgboxtextInputErrorCaption" resource.
        /// </summary>
        void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextInputErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Pairs a selected leg with a leg connected to it, both held as dependency properties so
        /// they can be bound.
        /// </summary>
        internal class NetworkConnectionListItem : DependencyObject
        {
            public static DependencyProperty SelectedLegProperty = DependencyProperty.Register("SelectedLeg", typeof(NetworkLeg), typeof(NetworkConnectionListItem));
            public static DependencyProperty ConnectedLegProperty = DependencyProperty.Register("ConnectedLeg", typeof(NetworkLeg), typeof(NetworkConnectionListItem));

            public NetworkConnectionListItem(NetworkLeg selectedLeg, NetworkLeg connectedLeg)
            {
                SelectedLeg = selectedLeg;
                ConnectedLeg = connectedLeg;
            }

            public NetworkLeg SelectedLeg
            {
                get { return (NetworkLeg)GetValue(SelectedLegProperty); }
                set { SetValue(SelectedLegProperty, value); }
            }

            public NetworkLeg ConnectedLeg
            {
                get { return (NetworkLeg)GetValue(ConnectedLegProperty); }
                set { SetValue(ConnectedLegProperty, value); }
            }
        }
    }
}
