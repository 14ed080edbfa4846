/*
 * A modal dialog for choosing two network legs and a movement class for a lane change. Assigning
 * Network fills the movement-class combo box from that network's included classes and preselects
 * the first one. OK takes both legs from the layout control and the class from the combo box, and
 * stores them in Leg1, Leg2 and MCClass. It then checks that both legs' sites include that class
 * before setting DialogResult to true. Callers read those three properties after the dialog
 * returns true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkConnectionSelectorForLaneChanges
    {
        #region Class definition for NetworkConnectionListItem

        /// <summary>
        /// Pairs a selected leg with a connected leg as dependency properties, so that bindings can
        /// show both legs of one connection.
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
                get
                {
                    return (NetworkLeg)GetValue(SelectedLegProperty);
                }

                set
                {
                    SetValue(SelectedLegProperty, value);
                }
            }

            public NetworkLeg ConnectedLeg
            {
                get
                {
                    return (NetworkLeg)GetValue(ConnectedLegProperty);
                }

                set
                {
                    SetValue(ConnectedLegProperty, value);
                }
            }
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Only Network has a change callback; rebuilding the combo box happens here, not in the
        /// window's constructor.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(NetworkConnectionSelectorForLaneChanges), new PropertyMetadata((s, e) => ((NetworkConnectionSelectorForLaneChanges)s).OnNetworkChanged(e)));

        public static DependencyProperty Leg1Property = DependencyProperty.Register("Leg1", typeof(NetworkLeg), typeof(NetworkConnectionSelectorForLaneChanges));

        public static DependencyProperty Leg2Property = DependencyProperty.Register("Leg2", typeof(NetworkLeg), typeof(NetworkConnectionSelectorForLaneChanges));

        /// <summary>
        /// With no metadata, MCClass defaults to 0 until OK assigns it.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(NetworkConnectionSelectorForLaneChanges));

        #endregion

        #region Constructor

        public NetworkConnectionSelectorForLaneChanges()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public Network Network
        {
            get
            {
                return (Network)GetValue(NetworkProperty);
            }

            set
            {
                SetValue(NetworkProperty, value);
            }
        }

        private void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing first means a new or null network never leaves entries from the previous
            // one.
            cbNetworkMovementClasses.Items.Clear();
            if (Network != null)
            {
                // Each entry pairs the class number with a display name from application resources
                // looked up as "mc_name_" plus the number, so class 3 looks up "mc_name_3"; a
                // missing resource gives a null name.
                foreach (var mc_class in Network.IncludedMCClassesWithAllMC)
                    cbNetworkMovementClasses.Items.Add(new System.Collections.Generic.KeyValuePair<int, string>(mc_class, (string)Application.Current.TryFindResource("mc_name_" + mc_class)));

                // Preselects the first class so OK has a value to read without the user touching
                // the combo box.
                cbNetworkMovementClasses.SelectedIndex = 0;
            }
        }

        public NetworkLeg Leg1
        {
            get
            {
                return (NetworkLeg)GetValue(Leg1Property);
            }

            set
            {
                SetValue(Leg1Property, value);
            }
        }

        public NetworkLeg Leg2
        {
            get
            {
                return (NetworkLeg)GetValue(Leg2Property);
            }

            set
            {
                SetValue(Leg2Property, value);
            }
        }

        public int MCClass
        {
            get
            {
                return (int)GetValue(MCClassProperty);
            }

            set
            {
                SetValue(MCClassProperty, value);
            }
        }

	#endregion

	#region Event handlers

	private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
			// A missing leg just returns: the dialog stays open and no property changes.
			if (layout.SelectedLeg1 == null)
				return;
			if (layout.SelectedLeg2 == null)
				return;
			// The values are stored before validation, so after a rejected OK they hold the
			// rejected choice; only a true DialogResult marks them as accepted.
			Leg1 = layout.SelectedLeg1;
			Leg2 = layout.SelectedLeg2;
			MCClass = (int)cbNetworkMovementClasses.SelectedValue;

			// The class must appear at both legs' sites: if class 3 is included at Leg1's site but
			// not at Leg2's, the error is shown and the dialog stays open.
			if (!Leg1.NetworkSite.Site.IncludedMovementClassesWithAllMC.Any(mc => mc.MC_class == MCClass)
				|| !Leg2.NetworkSite.Site.IncludedMovementClassesWithAllMC.Any(mc => mc.MC_class == MCClass))
			{
				showErrorMessage((string)TryFindResource("msgboxtextUnusedMCError"));
				return;
			}

			DialogResult = true;
			Close();
		}

		private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// DialogResult is left unset, so a caller using ShowDialog gets false.
			Close();
		}

		#endregion

		#region Private methods

		private void showErrorMessage(string msg)
		{
			// The caption comes from resources; if it is missing, the cast gives null.
			MessageBox.Show(msg, TryFindResource("msgboxtextInputErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}

		#endregion
	}
}
