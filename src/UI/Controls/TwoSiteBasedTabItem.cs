/*
 * A tab item that compares two sites and rebuilds its header whenever either site changes. The
 * header is only built once both Site and Site2 are set. For each site, the tab tracks the project
 * database when it differs from the main window's ProjectContext, and only once when both sites
 * share one. It closes tracked databases when they are replaced and again on Dispose. Closing
 * disposes the database and deletes its temporary file.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using System.Windows;

#pragma warning disable 1591
namespace AlroVex.SI.UI.Controls
{
    public class TwoSiteBasedTabItem : TabItemBase
    {
        /// <summary>
        /// Registered with a null default, and its change callback routes to SitePropertyChanged,
        /// so every assignment to Site rebuilds the header and re-evaluates the tracked databases.
        /// </summary>
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register(nameof(Site), typeof(Site), typeof(TwoSiteBasedTabItem), new UIPropertyMetadata(null, (s, e) => (s as TwoSiteBasedTabItem).SitePropertyChanged(e)));

        /// <summary>
        /// Databases this tab is responsible for closing; each is null when the site has no
        /// project, when its database is the main window's ProjectContext, or, for the second one,
        /// when it is already held in the first.
        /// </summary>
        private SIProjectDB _projectDB1;
        private SIProjectDB _projectDB2;

        public Site Site
        {
            get => (Site)GetValue(SiteProperty);
            set => SetValue(SiteProperty, value);
        }

        public static readonly DependencyProperty Site2Property = DependencyProperty.Register(nameof(Site2), typeof(Site), typeof(TwoSiteBasedTabItem), new UIPropertyMetadata(null, (s, e) => (s as TwoSiteBasedTabItem).Site2PropertyChanged(e)));

        public Site Site2
        {
            get => (Site)GetValue(Site2Property);
            set => SetValue(Site2Property, value);
        }

        /// <summary>
        /// Whether this tab compares these two sites, in this order.
        /// </summary>
        public bool SitesMatch(Site site1, Site site2) => Site == site1 && Site2 == site2;

        /// <summary>
        /// Setting Site and Site2 to null fires the change callbacks, but SetProjectDB returns
        /// early on a null site, so both fields keep their databases and are closed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Site = null;
            Site2 = null;

            if (_projectDB1 != null)
                CloseSIProjectDB(_projectDB1);
            if (_projectDB2 != null)
                CloseSIProjectDB(_projectDB2);
        }

        private void SetProjectDB()
        {
            if (Site is null || Site2 is null) { return; }

            try
            {
                if (Application.Current.MainWindow is MainWindow mainWindow)
                {
                    // The previous values are kept so that a database which is still in use after
                    // reassignment is not closed.
                    SIProjectDB oldDB1 = _projectDB1, oldDB2 = _projectDB2;
                    _projectDB1 = Site.Project != null && Site.Project.SIProjectDB != mainWindow.ProjectContext ? Site.Project.SIProjectDB : null;
                    // Example: if both sites belong to one project whose database is not
                    // ProjectContext, _projectDB1 holds it and _projectDB2 stays null, so it is
                    // closed once.
                    _projectDB2 = Site2.Project != null && Site2.Project.SIProjectDB != _projectDB1 && Site2.Project.SIProjectDB != mainWindow.ProjectContext ? Site2.Project.SIProjectDB : null;
                    // Release previously tracked databases that are no longer used by either site.
                    if (oldDB1 != null && oldDB1 != _projectDB1 && oldDB1 != _projectDB2) CloseSIProjectDB(oldDB1);
                    if (oldDB2 != null && oldDB2 != _projectDB1 && oldDB2 != _projectDB2) CloseSIProjectDB(oldDB2);
                }
            }
            catch { }
        }

        /// <summary>
        /// The file name is read before disposal, and a failed Dispose is swallowed so that
        /// deleting the temporary file is still attempted.
        /// </summary>
        private void CloseSIProjectDB(SIProjectDB projectDB)
        {
            try
            {
                string filename = projectDB.DatabaseFileName;
                try
                {
                    projectDB.Dispose();
                }
                catch { }

                TempFilesManager.DeleteTransitoryTempFile(filename);
            }
            catch { }
        }

        /// <summary>
        /// Returns an empty string without a site; otherwise it returns the site-type resource
        /// text, which signalised sites wrap in a formatted header.
        /// </summary>
        protected virtual string getHeaderSiteTypeStr()
        {
            if (Site is null)
                return string.Empty;

            string resource = TryFindResource("enumIntersectionType_" + (int)Site.Sitetype) as string;

            if (!Site.IsSignals)
                return resource;

            string format = TryFindResource("reportHeaderInputSignalisedSite") as string;

            // Any method other than ControlParameters gives "pretimed" wording for US units and
            // "fixed time" wording for other units; ControlParameters uses the signal-control-type
            // text.
            object signalStateStr = (Site.Signal_analysis_method != enumSISignalAnalysisMethods.ControlParameters) ?
                    (Site.Units == (int)enumUnits.US ? TryFindResource("reportHeaderSignalControlPretimed") : TryFindResource("reportHeaderSignalControlFixedTime")) :
                        TryFindResource("enumTextSignalControlType_1");

            return string.Format(format, resource, signalStateStr as string);
        }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            SetProjectDB();
        }

        protected virtual void Site2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            SetProjectDB();
        }

        internal override void UpdateHeader()
        {
            // Until both sites are set, the previous Header is left unchanged.
            if (Site is null || Site2 is null) { return; }

            Header = new TabHeaderViewModel
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = Site,
                DataItem2 = Site2,
                MultiDataItemTab = MultiDataItemReportType.MultiSite,
            };
        }
    }
}
#pragma warning restore 1591
