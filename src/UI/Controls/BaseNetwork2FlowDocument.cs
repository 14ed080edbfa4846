/*
 * Abstract flow-document base for reports built from two Network values. Each value is held in a
 * WPF dependency property whose change callback passes the change to an empty virtual hook, so
 * subclasses react by overriding the hook. Dispose clears both properties, which runs those hooks
 * with null new values. Two licence helpers read the licence manager singleton: one shows or hides
 * a notice row, and the other sets a text block's wording and visibility.
 */
namespace AlroVex.SI.UI.Controls
{
    using AlroVex.SI;
    using AlroVex.SI.Data;
    using AlroVex.SI.Licensing;
    using System;
    using System.Windows;
    using System.Windows.Documents;

    public abstract class BaseNetwork2FlowDocument : BaseFlowDocument, IDisposable
    {
        /// <summary>
        /// The callback casts the sender to this class, so both properties can only be used on
        /// instances of it or its subclasses.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(BaseNetwork2FlowDocument), new PropertyMetadata((s, e) => ((BaseNetwork2FlowDocument)s).NetworkPropertyChanged(e)));
        public static DependencyProperty Network2Property = DependencyProperty.Register("Network2", typeof(Network), typeof(BaseNetwork2FlowDocument), new PropertyMetadata((s, e) => ((BaseNetwork2FlowDocument)s).Network2PropertyChanged(e)));

        protected abstract void CreateDocumentContent();

        public BaseNetwork2FlowDocument()
        {
            // An infinite column width keeps the content in a single column instead of letting it
            // split into columns across the page.
            this.ColumnWidth = Double.PositiveInfinity;
        }

        public SI.Data.Network Network
        {
            get { return (SI.Data.Network)this.GetValue(NetworkProperty); }
            set { this.SetValue(NetworkProperty, value); }
        }

        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        { }
            
        public SI.Data.Network Network2
        {
            get { return (SI.Data.Network)this.GetValue(Network2Property); }
            set { this.SetValue(Network2Property, value); }
        }

        protected virtual void Network2PropertyChanged(DependencyPropertyChangedEventArgs e)
        { }

        protected override bool IsEnabledCore => true;

        public virtual void Dispose()
        {
            // Setting each property to null raises its change callback, so subclass hooks receive
            // a null NewValue and can release the old network.
            this.Network = null;
            this.Network2 = null;
        }

        protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
        {
            // If either argument is null, nothing changes.
            if (row != null && rowgroup != null)
            {
                if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
                {
                    // Trial licence: make sure the notice row is shown
                    if (!rowgroup.Rows.Contains(row))
                    {
                        rowgroup.Rows.Insert(0, row);
                    }
                }
                else
                {
                    // This also runs when the row is already absent; in that case Remove only
                    // returns false.
                    rowgroup.Rows.Remove(row);
                }
            }
        }

        protected virtual void AddLicenceCategoryTitle(System.Windows.Controls.TextBlock txtBlockLicense)
        {
            LicenseManagerSingleton licences = LicenseManagerSingleton.Instance;

            // Reset any formatting
            txtBlockLicense.Inlines.Clear();
            // If the resource is missing, the as cast yields null, so the style is cleared.
            txtBlockLicense.Style = this.TryFindResource("styleSIReportUnregisteredTrialText") as Style;

            switch (((AlroVex.Licensing.enumSSLicenseCategory)licences.GetValue(LicenseManagerSingleton.LicenseCategoryProperty)))
            {
                case AlroVex.Licensing.enumSSLicenseCategory.Trial:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = this.TryFindResource("reportUnlicensedTrialVersion") as string;
                    break;
                case AlroVex.Licensing.enumSSLicenseCategory.Beta:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = this.TryFindResource("reportUnlicensedBetaVersion") as string;
                    break;
                case AlroVex.Licensing.enumSSLicenseCategory.Preview:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = this.TryFindResource("reportUnlicensedPreviewVersion") as string;
                    break;
                // Any category other than Trial, Beta or Preview hides the text block, and its
                // existing text is left as it was.
                default:
                    txtBlockLicense.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public virtual void updateLicenceCategoryTitle()
        { }
    }
}
