using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Base for report documents that compare two sites side by side; subclasses override the
    /// Site and Site2 PropertyChanged hooks and CreateDocumentContent to build their content.
    /// </summary>
    public abstract class BaseSite2FlowDocument : BaseFlowDocument, IDisposable
    {
        #region dependency properties
        public static readonly DependencyProperty SiteProperty =
            DependencyProperty.Register("Site", typeof(Site), typeof(BaseSite2FlowDocument), new UIPropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((BaseSite2FlowDocument)s).SitePropertyChanged(e)));

        public static readonly DependencyProperty Site2Property =
            DependencyProperty.Register("Site2", typeof(Site), typeof(BaseSite2FlowDocument), new UIPropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((BaseSite2FlowDocument)s).Site2PropertyChanged(e)));
        #endregion

        #region properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Site Site2
        {
            get { return (Site)GetValue(Site2Property); }
            set { SetValue(Site2Property, value); }
        }

        protected virtual void Site2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }
        #endregion

        public BaseSite2FlowDocument()
        {
            this.ColumnWidth = double.PositiveInfinity;
        }

        /// <summary>
        /// Clearing both sites raises their change callbacks with a null new value, so subclass
        /// handlers detach from the sites they were following.
        /// </summary>
        public virtual void Dispose()
        {
            this.Site = null;
            this.Site2 = null;
        }

        /// <summary>
        /// Always reports the document as enabled, whatever its parent's enabled state.
        /// </summary>
        protected override bool IsEnabledCore
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shows the licence category notice for trial, preview and beta licences; any other
        /// category hides the block.
        /// </summary>
        protected virtual void AddLicenceCategoryTitle(TextBlock txtBlockLicense)
        {
            txtBlockLicense.Inlines.Clear();
            txtBlockLicense.Style = TryFindResource("styleSIReportUnregisteredTrialText") as Style;
            switch ((AlroVex.Licensing.enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty))
            {
                case AlroVex.Licensing.enumSSLicenseCategory.Trial:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedTrialVersion") as string;
                    break;
                case AlroVex.Licensing.enumSSLicenseCategory.Beta:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedBetaVersion") as string;
                    break;
                case AlroVex.Licensing.enumSSLicenseCategory.Preview:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedPreviewVersion") as string;
                    break;
                default:
                    txtBlockLicense.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public virtual void updateLicenceCategoryTitle()
        {
        }

        /// <summary>
        /// The site type line of the report header; empty when there is no site.
        /// </summary>
        protected virtual string getHeaderSiteTypeStr()
        {
            if (this.Site == null)
            {
                return string.Empty;
            }
            return TryFindResource("enumIntersectionType_" + (int)this.Site.Sitetype) as string;
        }

        protected abstract void CreateDocumentContent();
    }
}
