/*
 * A WPF flow document base for site reports that keeps the shown site, its network site, the site
 * mode and a report fragment in dependency properties, with change hooks that subclasses override.
 * Setting NetworkSite sets SiteMode to 2 and then copies the network site's Site into Site, so
 * both hooks run in that order. The helpers fill a title paragraph from the site's title, category
 * and a type header built from resource strings. They also show or hide licence notices based on
 * the shared license manager. Content building is marshalled to the application's dispatcher
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class BaseSiteFlowDocument : BaseFlowDocument,IDisposable
    {
        #region dependency properties
        /// <summary>
        /// The change callback routes every new Site value to the virtual SitePropertyChanged, so
        /// subclasses rebuild content by overriding that hook.
        /// </summary>
        public static readonly DependencyProperty SiteProperty =
            DependencyProperty.Register("Site", typeof(Site), typeof(BaseSiteFlowDocument), new UIPropertyMetadata((System.Windows.DependencyObject s, DependencyPropertyChangedEventArgs e) => ((BaseSiteFlowDocument)s).SitePropertyChanged(e)));

         /// <summary>
         /// Registered with no metadata, so the default is null and no change callback runs when
         /// the bin is replaced.
         /// </summary>
         public static readonly DependencyProperty SiteVolumeBinProperty =
            DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(BaseSiteFlowDocument), null);

        // NetworkSite
        public static DependencyProperty NetworkSiteProperty =
            DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(BaseSiteFlowDocument), new UIPropertyMetadata(null, (System.Windows.DependencyObject s, DependencyPropertyChangedEventArgs e) => ((BaseSiteFlowDocument)s).NetworkSitePropertyChanged(e)));

        /// <summary>
        /// The default mode is 0; NetworkSitePropertyChanged sets it to 2 whenever a non-null
        /// network site arrives.
        /// </summary>
        public static DependencyProperty SiteModeProperty = DependencyProperty.Register("SiteMode", typeof(int), typeof(BaseSiteFlowDocument), 
            new UIPropertyMetadata(0, 
                (System.Windows.DependencyObject s, DependencyPropertyChangedEventArgs e) => ((BaseSiteFlowDocument)s).SiteModePropertyChanged(e)));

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
        public SiteVolumeBin SiteVolumeBin
        {
            get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { SetValue(SiteVolumeBinProperty, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetworkSite NetworkSite
        {
            get { return (NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }

        protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (NetworkSite != null)
            {
                // SiteMode is set before Site, so overrides of SitePropertyChanged already see the
                // new mode. A null NetworkSite clears Site but leaves SiteMode unchanged.
                this.SiteMode = 2;
                this.Site = this.NetworkSite.Site;
            }
            else
            {
                this.Site = null;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SiteMode
        {
            get { return (int)GetValue(SiteModeProperty); }
            set { SetValue(SiteModeProperty, value); }
        }

        protected virtual void SiteModePropertyChanged
            (DependencyPropertyChangedEventArgs args)
        {
        }

        #endregion
        public BaseSiteFlowDocument()
        {
            // An infinite column width makes the flow document lay out as a single column across
            // the page.
            this.ColumnWidth = double.PositiveInfinity;
        }

        #region UserReportTemplateReportFragment
        public static readonly System.Windows.DependencyProperty UserRepTemplateReportFragmentProperty =
            System.Windows.DependencyProperty.Register("UserRepTemplateReportFragment", typeof(UserReportTemplateReportFragment), typeof(BaseSiteFlowDocument), new System.Windows.UIPropertyMetadata(null, (s, e) => ((BaseSiteFlowDocument)s).UserReportTemplateReportFragmentPropertyChanged(e)));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserReportTemplateReportFragment UserRepTemplateReportFragment
        {
            get { return (UserReportTemplateReportFragment)GetValue(UserRepTemplateReportFragmentProperty); }
            set { SetValue(UserRepTemplateReportFragmentProperty, value); }
        }
        protected virtual void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }
        #endregion

        public virtual void Dispose()
        {
            // NetworkSite is cleared first because its callback also nulls Site. Site is then
            // cleared explicitly, because no callback fires when NetworkSite was already null and
            // Site was set directly.
            this.NetworkSite = null;
            this.Site = null;
            this.UserRepTemplateReportFragment = null;
        }

        protected override bool IsEnabledCore
        {
            get
            {
                // The document itself always reports as enabled, replacing whatever rule the base
                // class applies.
                return true;
            }
        }

        protected virtual void CheckUnlicensedTextVisibility( TableRow row,TableRowGroup rowgroup)
        {
            // Either argument may be null. In that case nothing is changed.
            if(row == null || rowgroup == null)
            {
                return;
            }
            if((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
            {
                // In trial mode the notice row is put at the top of the group only if it is
                // absent, so repeated calls never add it twice.
                if(!rowgroup.Rows.Contains(row)) rowgroup.Rows.Insert(0, row);             
                return;
            }
            // Outside trial mode the notice row is taken out of the group.
            rowgroup.Rows.Remove(row);
        }

        protected virtual void AddLicenceCategoryTitle(TextBlock txtBlockLicense)
        {
            txtBlockLicense.Inlines.Clear();
            txtBlockLicense.Style = TryFindResource("styleSIReportUnregisteredTrialText") as Style;
            var licmager = LicenseManagerSingleton.Instance;
            var category = (AlroVex.Licensing.enumSSLicenseCategory)licmager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty);
            // The enum's default value is handled before the switch and shows the trial text. The
            // switch therefore only sees other categories. Preview and Beta get their own notice,
            // and the rest collapse the text block.
            if(category == default(AlroVex.Licensing.enumSSLicenseCategory))
            {
                txtBlockLicense.Visibility = Visibility.Visible;
                txtBlockLicense.Text = TryFindResource("reportUnlicensedTrialVersion") as string;
                return;
            }
            switch(category)
            {
                case AlroVex.Licensing.enumSSLicenseCategory.Preview:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedPreviewVersion") as string;
                    break;
                case AlroVex.Licensing.enumSSLicenseCategory.Beta:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedBetaVersion") as string;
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
        /// Builds the type line from localized resources. For a Sitetype of 3 the key is
        /// "enumIntersectionType_3". Signalised sites wrap that in a format string with a
        /// control-type label, and an empty string is returned when there is no site.
        /// </summary>
        protected virtual string getHeaderSiteTypeStr()
        {
            if (this.Site == null)
            {
                return string.Empty;
            }
            string siteType = TryFindResource("enumIntersectionType_" + (int)this.Site.Sitetype) as string;
            // The label comes from enumTextSignalControlType_1 for the RBT analysis method, from
            // the pretimed text for metric units, and from the fixed-time text otherwise.
            // "Coordinated" or "Isolated" is appended according to IsEffectiveCoordinated.
            if(this.Site.IsSignals)
            {
                return string.Format(TryFindResource("reportHeaderInputSignalisedSite") as string, 
                    siteType, 
                    this.Site.Signal_analysis_method == SI.Resources.enumSISignalAnalysisMethods.RBT? 
                        this.Site.IsEffectiveCoordinated?TryFindResource("enumTextSignalControlType_1")?.ToString()+" Coordinated": 
                        (TryFindResource("enumTextSignalControlType_1")?.ToString()+" Isolated"):
                        this.Site.Units==(int)SI.Resources.enumSIUnits.Metric?
                            this.Site.IsEffectiveCoordinated?TryFindResource("reportHeaderSignalControlPretimed")?.ToString()+ " Coordinated":TryFindResource("reportHeaderSignalControlPretimed")?.ToString()+ " Isolated":
                            this.Site.IsEffectiveCoordinated?TryFindResource("reportHeaderSignalControlFixedTime" )?.ToString()+ " Coordinated": TryFindResource("reportHeaderSignalControlFixedTime")?.ToString()+ " Isolated"
                );
            } else
            {
                return siteType;
            }
        }
        protected virtual void AddSiteTitleAndType(Paragraph paragTitleType)
        {
            paragTitleType.Inlines.Clear();
            if(this.Site!=null)
            {
                // Both CRLF and LF breaks split the title.
                var titleparts = this.Site.Title.Split(new string[] { "\r\n", "\n"}, StringSplitOptions.None );
                // An empty title yields one empty part, and "NA" is shown for it.
                if(titleparts.Length==1 && titleparts[0]=="")
                {
                    paragTitleType.Inlines.Add(new Run("NA"));
                }
                if(titleparts.Length>=1)
                {
                    paragTitleType.Inlines.Add(new Run(titleparts[0]));                
                }

                // At most three title lines are kept. For example, "A\nB\nC\nD" renders as A, B
                // and C on separate lines, and D is dropped.
                for (int titlepartindex = 1; titlepartindex < titleparts.Length && titlepartindex < 3; titlepartindex++)
                {
                    paragTitleType.Inlines.Add(new LineBreak());
                    paragTitleType.Inlines.Add(new Run(titleparts[titlepartindex]));
                }

                // The category line is added only when the display category is not the literal
                // "NA".
                if(Site.Category_ForDisplay != "NA") 
                {

                    paragTitleType.Inlines.Add(new LineBreak());
                    paragTitleType.Inlines.Add(string.Format(TryFindResource("reporttextCategoryColon") as string,Site.Category_ForDisplay));
                }
            }
            // Header building can throw, for example when string.Format gets a null format because
            // a resource is missing. Any exception is swallowed, so the title still renders
            // without the type line.
            try
            {
                string header = this.getHeaderSiteTypeStr();
                if (!string.IsNullOrEmpty(header))
                {
                    paragTitleType.Inlines.Add(new LineBreak());
                    paragTitleType.Inlines.Add(new Run(header));
                }
            }
            catch { }
        }
        protected virtual void CreateDocumentContent()
        {
        }

        protected virtual void CreateDocumentContent_Thread()
        {
            // Dispatcher.Invoke runs CreateDocumentContent synchronously on the application's UI
            // thread and blocks the caller until it finishes. This keeps the flow elements it
            // creates on the thread that owns the document.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,

                            new Action(() =>
                            {
                                CreateDocumentContent();

                            }
                            ));


        }


    }
}
