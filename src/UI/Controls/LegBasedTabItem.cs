/*
 * Shows a tab whose header is built from a Leg. Each change of the Leg property runs the change
 * callback, which calls UpdateHeader. getHeaderSiteTypeStr builds a site-type label from resources
 * and adds signal-control text when the site is signalised. Dispose clears the leg after base
 * disposal.
 */
using AlroVex.SI.Data;
using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    public class LegBasedTabItem : TabItemBase
    {
        /// <summary>
        /// The callback also fires when Leg is set to null, but UpdateHeader then returns early and
        /// the old header stays.
        /// </summary>
        public static readonly DependencyProperty LegProperty = DependencyProperty.Register(nameof(Leg), typeof(Leg), typeof(LegBasedTabItem),
                new UIPropertyMetadata(null, (s, e) => ((LegBasedTabItem)s).LegPropertyChanged(e)));

        public Leg Leg
        {
            get => (Leg)GetValue(LegProperty);
            set => SetValue(LegProperty, value);
        }

        public override void Dispose()
        {
            base.Dispose();
            Leg = null;
        }

        protected virtual string getHeaderSiteTypeStr()
        {
            string retVal;

            if (Leg is null)
            {
                return string.Empty;
            }

            // The resource key uses the site type's integer value; a missing or non-string
            // resource gives null here.
            retVal = TryFindResource($"enumIntersectionType_{(int)Leg.Site.Sitetype}") as string;

            if (Leg.Site.IsSignals is false)
            {
                return retVal;
            }

            // Signalised site
            string strHeader = TryFindResource("reportHeaderInputSignalisedSite") as string;
            string strSiteType = retVal;
            // Site-specified phases use that method's own text; otherwise Units equal to 1 selects
            // the pretimed text and any other value selects fixed time.
            object objSignalControl = Leg.Site.Signal_analysis_method == AlroVex.SI.Resources.enumSISignalAnalysisMethods.SiteSpecifiedPhases
                            ? TryFindResource($"enumTextSignalControlType_{(int)AlroVex.SI.Resources.enumSISignalAnalysisMethods.SiteSpecifiedPhases}")
                            : (Leg.Site.Units == 1
                                ? TryFindResource("reportHeaderSignalControlPretimed")
                                : TryFindResource("reportHeaderSignalControlFixedTime"));
            string strSignalControl = objSignalControl as string;

            // The header resource is a format string taking the site type as {0} and the signal
            // control as {1}.
            return string.Format(strHeader, strSiteType, strSignalControl);
        }

        protected virtual void LegPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
        }

        internal override void UpdateHeader()
        {
            if (Leg is null)
            {
                return;
            }

            // A new view model is built on each call; McName is looked up in application-wide
            // resources, not this element's.
            Header = new Classes.TabHeaderViewModel
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = Leg.Site,
                DataItem2 = null,
            };
        }
    }
}
