using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls 
{
    public class BaseAssignVolumeStoreFlowDocument : BaseFlowDocument, IDisposable
    {
        public BaseAssignVolumeStoreFlowDocument()
        {
            // An infinite column width keeps the report to one column spanning the page.
            ColumnWidth = double.PositiveInfinity;
        }

        /// <summary>
        /// Defaults to null. Every change, including the reset in Dispose, goes to the virtual
        /// handler so derived reports can react.
        /// </summary>
        public static readonly DependencyProperty AssignVolumeBinProperty = DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(BaseAssignVolumeStoreFlowDocument), new UIPropertyMetadata(null, (s, e) => ((BaseAssignVolumeStoreFlowDocument)s).AssignVolumeBinPropertyChanged(e)));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AssignVolumeBin AssignVolumeBin
        {
            get
            {
                return (AssignVolumeBin)GetValue(AssignVolumeBinProperty);
            }
            set
            {
                SetValue(AssignVolumeBinProperty, value);
            }
        }

        /// <summary>
        /// Called with a null new value when the document is disposed, so overrides must accept
        /// null.
        /// </summary>
        protected virtual void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        public virtual void Dispose()
        {
            // Clearing the bin fires the change handler, so derived reports can release what they
            // built from it.
            AssignVolumeBin = null;
        }

        protected override bool IsEnabledCore
        {
            get
            {
                // The document itself never reports a disabled state.
                return true;
            }
        }

        /// <summary>
        /// Shows a <see cref="TableRow"/> in a <see cref="TableRowGroup"/> only for trial licences. The trial state is read from the <see cref="LicenseManagerSingleton"/> retrieved from <see cref="LicenseManagerSingleton.Instance"/>. For a trial licence the row is inserted at the top if it's not already on the list; otherwise it is removed.
        /// </summary>
        /// <param name="row">The <see cref="TableRow"/> to be propertly filtered out.</param>
        /// <param name="rowgroup">The <see cref="TableRowGroup"/> in which <paramref name="row"/> belongs.</param>
        protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null || rowgroup == null)
            {
                return;
            }

            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
            {
                // The Contains check keeps repeated calls from inserting the row twice. The Remove
                // in the other branch does nothing when the row is absent.
                if (!rowgroup.Rows.Contains(row))
                {
                    rowgroup.Rows.Insert(0, row);
                }
            }
            else
            {
                rowgroup.Rows.Remove(row);
            }
        }


        /// <summary>
        /// Sets a <see cref="TextBlock"/> content based on the licence category obtained from <see cref="LicenseManagerSingleton.Instance"/>.
        /// </summary>
        /// <param name="txtBlockLicense">The <see cref="TextBlock"/> to have the content setted accordingly.</param>
        protected virtual void AddLicenceCategoryTitle(TextBlock txtBlockLicense)
        {
            txtBlockLicense.Inlines.Clear();
            // The style is set before any branch, so it stays applied even when the block ends up
            // collapsed.
            txtBlockLicense.Style = TryFindResource("styleSIReportUnregisteredTrialText") as Style;
            LicenseManagerSingleton licenseManager = LicenseManagerSingleton.Instance;

            // The enum's default value gets the trial text. Only Preview and Beta have their own
            // text, and any other category hides the block.
            if ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == default)
            {
                txtBlockLicense.Visibility = Visibility.Visible;
                txtBlockLicense.Text = TryFindResource("reportUnlicensedTrialVersion") as string;
                return;
            }

            if ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Preview)
            {
                txtBlockLicense.Visibility = Visibility.Visible;
                txtBlockLicense.Text = TryFindResource("reportUnlicensedPreviewVersion") as string;
                return;
            }

            if ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Beta)
            {
                txtBlockLicense.Visibility = Visibility.Visible;
                txtBlockLicense.Text = TryFindResource("reportUnlicensedBetaVersion") as string;
                return;
            }

            txtBlockLicense.Visibility = Visibility.Collapsed;
        }


        public virtual void updateLicenceCategoryTitle()
        {
        }

        /// <returns>A <see cref="string"/> that if not overriden, returns <see cref="String.Empty">an empty string</see>.</returns>
        protected virtual string getHeaderSiteTypeStr()
        {
            return "";
        }

        /// <summary>
        /// Add Site Title and Site Type to the report. To be implemented by the derived class.
        /// </summary>
        /// <param name="paragTitleType">A <see cref="Paragraph"/> for the Site Type.</param>
        protected virtual void AddSiteTitleAndType(Paragraph paragTitleType)
        {
        }

        protected virtual void CreateDocumentContent()
        {
        }

        protected virtual void CreateDocumentContent_Thread()
        {
            // Invoke blocks the caller until the content is built. The document's elements belong
            // to the UI thread, so building them must run on the application dispatcher.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CreateDocumentContent(); }));
        }
    }
}
