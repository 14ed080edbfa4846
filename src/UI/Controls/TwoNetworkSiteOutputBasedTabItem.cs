/*
 * Provides a WPF tab that compares two network sites, held in two NetworkSite dependency
 * properties. Setting either site runs its change callback, which clears or copies that site's
 * Network into the Network or Network2 property of the base tab. The header is rebuilt only once
 * both sites are set, and it carries both as the data items of a multi-site report. Subclasses can
 * call the row helper to keep a trial notice at the top of a FlowDocument row group, and the LOS
 * helper to turn a level number into a resource string.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    // The base class for tabs used for showing reports on multiple sites
    // This class provides the instance-level state to show multiple DataItems on tabs
    public class TwoNetworkSiteOutputBasedTabItem: TwoNetworkOutputBasedTabItem
    {
        /// <summary>
        /// Registered with a null default; the callback casts the sender back to this class and
        /// hands the change args to the virtual handler, so subclasses override the handler rather
        /// than register the property again.
        /// </summary>
        public static readonly DependencyProperty NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(TwoNetworkSiteOutputBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((TwoNetworkSiteOutputBasedTabItem)s).NetworkSitePropertyChanged(e)));
        public static readonly DependencyProperty NetworkSite2Property = DependencyProperty.Register("NetworkSite2", typeof(NetworkSite), typeof(TwoNetworkSiteOutputBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((TwoNetworkSiteOutputBasedTabItem)s).NetworkSite2PropertyChanged(e)));

        public NetworkSite NetworkSite
        {
            get => (NetworkSite)GetValue(NetworkSiteProperty);
            set => SetValue(NetworkSiteProperty, value);
        }

        public NetworkSite NetworkSite2
        {
            get => (NetworkSite)GetValue(NetworkSite2Property);
            set => SetValue(NetworkSite2Property, value);
        }

        /// <summary>
        /// Whether this tab compares these two network sites, in this order.
        /// </summary>
        public bool NetworkSitesMatch(NetworkSite networkSite1, NetworkSite networkSite2) => NetworkSite == networkSite1 && NetworkSite2 == networkSite2;

        #region Overridden property-changed files

        protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A cleared site also clears Network, while a site whose Network is null leaves the
            // previous Network value in place.
            if (NetworkSite == null)
            {
                Network = null;
                return;
            }

            TabItemBase.GetIcon(this);
            if (NetworkSite.Network != null)
            {
                Network = NetworkSite.Network;
            }
        }

        protected virtual void NetworkSite2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (NetworkSite2 == null)
            {
                Network2 = null;
                return;
            }

            TabItemBase.GetIcon(this);
            if (NetworkSite2.Network != null)
            {
                Network2 = NetworkSite2.Network;
            }
        }

        #endregion

        // Updates the header of the tab item
        // Header contains TabName (a string) and Icon (a bitmap)
        internal override void UpdateHeader()
        {
            // When either site is missing, the existing Header is left unchanged.
            if (NetworkSite == null) return;
            if (NetworkSite2 == null) return;

            Header = new TabHeaderViewModel
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = TabItemBase.GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = NetworkSite,
                DataItem2 = NetworkSite2,
                MultiDataItemTab = MultiDataItemReportType.MultiSite
            };
        }

        // Shows row if app is running trial version, hides row otherwise
        protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null) return;
            if (rowgroup == null) return;

            // When IsTrial is false the row is removed; when it is true the row is inserted at
            // index 0 unless already present, so repeated calls never add it twice.
            switch (LicenseManagerSingleton.Instance.IsTrial)
            {
                case false:
                    {
                        rowgroup.Rows.Remove(row);
                        break;
                    }
                default:
                    {
                        if (rowgroup.Rows.Contains(row)) break;

                        rowgroup.Rows.Insert(0, row);
                        break;
                    }
            }
        }

        /// <summary>
        /// For los 3 the looked-up key is "enumLOS_3"; a missing resource or a non-string value
        /// yields null.
        /// </summary>
        protected string LOStoStr_Site(int los) => TryFindResource($"enumLOS_{los}") as string;
    }
}
