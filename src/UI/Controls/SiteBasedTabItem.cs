/*
 * Shows a tab whose header depends on the Site it holds. Assigning Site fires the change callback,
 * which rebuilds the header through UpdateHeader. Dispose clears Site after base disposal. The
 * site-type header text is looked up from resources keyed by the numeric site type. For signalised
 * sites, that text is wrapped with a signal-control description.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public class SiteBasedTabItem : TabItemBase
    {
        #region Dependency properties

        /// <summary>
        /// The callback casts the sender back to this type, so every Site assignment reaches
        /// SitePropertyChanged, including assigning null.
        /// </summary>
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register(nameof(Site), typeof(Site), typeof(SiteBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((SiteBasedTabItem)s).SitePropertyChanged(e)));
        public Site Site { get { return (Site)GetValue(SiteProperty); } set { SetValue(SiteProperty, value); } }

        #endregion

        #region TabItemBase implementation

        public override void Dispose()
        {
            base.Dispose();
            // Setting null fires the change callback, but UpdateHeader skips null, so the existing
            // header stays.
            Site = null;
        }

        #endregion

        #region Header Management

        protected virtual string getHeaderSiteTypeStr()
        {
            if (Site == null)
                return string.Empty;

            // A missing resource makes the as-cast yield null rather than throwing.
            string siteTypeStr = TryFindResource("enumIntersectionType_" + ((int)Site.Sitetype).ToString()) as string;
            if (!Site.IsSignals)
                return siteTypeStr;

            // The control text is chosen as follows. Actuated gives control type 1. Otherwise, US
            // units give pretimed and other units give fixed time. Each gets " Coordinated" or "
            // Isolated" from IsEffectiveCoordinated.
            return string.Format(TryFindResource("reportHeaderInputSignalisedSite") as string,
                siteTypeStr,
                (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated
                    ? (Site.IsEffectiveCoordinated
                        ? TryFindResource("enumTextSignalControlType_1")?.ToString() + " Coordinated"
                        : TryFindResource("enumTextSignalControlType_1")?.ToString() + " Isolated")
                    : Site.Units == (int)enumUnits.US
                        ? (Site.IsEffectiveCoordinated
                            ? TryFindResource("reportHeaderSignalControlPretimed")?.ToString() + " Coordinated"
                            : TryFindResource("reportHeaderSignalControlPretimed")?.ToString() + " Isolated")
                        : (Site.IsEffectiveCoordinated
                            ? TryFindResource("reportHeaderSignalControlFixedTime")?.ToString() + " Coordinated"
                            : TryFindResource("reportHeaderSignalControlFixedTime")?.ToString() + " Isolated")));
        }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args) => UpdateHeader();

        internal override void UpdateHeader()
        {
            if (Site != null)
            {
                // McName is looked up in application-wide resources, not from this element's
                // resource chain.
                Header = new TabHeaderViewModel { ShortTabName = TabName, FullTabName = FullTabName, Icon = GetIcon(this), McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string, DataItem1 = Site, DataItem2 = null };
            }
        }

        #endregion
    }
}
