/*
 * Builds the base for a WPF flow document report about the connection between two network legs,
 * held in the Leg1 and Leg2 dependency properties. When either leg is set and no network is
 * assigned yet, the document takes the network from that leg's site. When both legs are cleared,
 * the network is cleared. Leg changes and the network's layout and output events all go through
 * RefreshReport, which rebuilds content on the dispatcher only while both legs are set. The
 * protected helpers fill title paragraphs with bound site names and orientation text, and build a
 * header string that describes a site's type and signal control.
 */
using AlroVex.SI.Data;
using System.Linq;
using AlroVex.SI.UI;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using System;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Base class for leg connection reports.
    /// </summary>
    public class BaseNetworkLegConnectionFlowDocument : BaseNetworkFlowDocument
    {
        #region DependencyProperties

        /// <summary>
        /// The change callback casts the sender to this class and forwards the event, so each
        /// instance reacts through OnLeg1Changed. In the title helpers Leg1 is the "to"/approach
        /// side.
        /// </summary>
        public static DependencyProperty Leg1Property = DependencyProperty.Register(
            "Leg1", typeof(NetworkLeg), typeof(BaseNetworkLegConnectionFlowDocument),
            new PropertyMetadata(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((BaseNetworkLegConnectionFlowDocument)s).OnLeg1Changed(e);
                }));

        /// <summary>
        /// Mirrors Leg1Property. In the title helpers Leg2 is the "from"/exit side.
        /// </summary>
        public static DependencyProperty Leg2Property = DependencyProperty.Register(
            "Leg2", typeof(NetworkLeg), typeof(BaseNetworkLegConnectionFlowDocument),
            new PropertyMetadata(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((BaseNetworkLegConnectionFlowDocument)s).OnLeg2Changed(e);
                }));

        /// <summary>
        /// Has no change callback, so setting MCClass alone does not refresh the report. The
        /// default is 0, and the value selects the title resource, e.g. 3 gives key "mc_name_3".
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register(
            "MCClass", typeof(int), typeof(BaseNetworkLegConnectionFlowDocument), null);

        #endregion

        #region overide NetworkPropertyChanged
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.NetworkPropertyChanged(e);

            // Remove handlers from old network (only if it is not null)
            if (e.OldValue != null)
            {
                // Detaching from the old network stops it from triggering refreshes of a report
                // that no longer shows it.
                Network old = (Network)e.OldValue;
                old.NetworkLayoutChanged -= Network_NetworkLayoutChanged;
                old.NetworkOutputChanged -= NetworkOutputChanged;
            }

            // Add handlers from new network (only if new is not null)
            if (Network != null)
            {
                // Both events end in RefreshReport, so layout or output changes rebuild the report
                // when both legs are set.
                Network.NetworkLayoutChanged += Network_NetworkLayoutChanged;
                Network.NetworkOutputChanged += NetworkOutputChanged;
            }
        }

        /// <summary>
        /// If the network changes we need to update
        /// </summary>
        private void Network_NetworkLayoutChanged(object sender, EventArgs e) { RefreshReport(); }

        /// <summary>
        /// Re-sync for outputs
        /// </summary>
        private void NetworkOutputChanged(object sender, EventArgs e) { RefreshReport(); }

        #endregion

        #region Leg1 DP

        public NetworkLeg Leg1
        {
            get { return (NetworkLeg)this.GetValue(Leg1Property); }
            set { this.SetValue(Leg1Property, value); }
        }

        #endregion

        #region Leg2 DP

        public NetworkLeg Leg2
        {
            get { return (NetworkLeg)this.GetValue(Leg2Property); }
            set { this.SetValue(Leg2Property, value); }
        }

        #endregion

        #region OnLeg1Changed
        /// <summary>
        /// If no network is assigned yet, the network is taken from the new leg's site; an already
        /// assigned network is kept even if the leg's site points elsewhere. The network is cleared
        /// only when Leg1 is cleared while Leg2 is also null. A refresh is requested in every case,
        /// but it builds content only when both legs are present.
        /// </summary>
        private void OnLeg1Changed(DependencyPropertyChangedEventArgs e)
        {
            if (Leg1 != null)
            {
                if (Network == null && Leg1.NetworkSite != null)
                {
                    Network = Leg1.NetworkSite.Network;
                }
            }
            else if (Leg2 == null)
            {
                Network = null;
            }

            RefreshReport();
        }
        #endregion

        #region OnLeg2Changed
        /// <summary>
        /// Mirror of OnLeg1Changed with the roles of Leg1 and Leg2 swapped.
        /// </summary>
        private void OnLeg2Changed(DependencyPropertyChangedEventArgs e)
        {
            if (Leg2 != null)
            {
                if (Network == null && Leg2.NetworkSite != null)
                {
                    Network = Leg2.NetworkSite.Network;
                }
            }
            else if (Leg1 == null)
            {
                Network = null;
            }

            RefreshReport();
        }
        #endregion

        #region MCClass

        public int MCClass
        {
            get { return (int)this.GetValue(MCClassProperty); }
            set { this.SetValue(MCClassProperty, value); }
        }
        #endregion

        #region Dispose
        public override void Dispose()
        {
            base.Dispose();

            // Order matters: clearing Leg1 first leaves Leg2 set, so the network is kept. Clearing
            // Leg2 then finds Leg1 null and sets Network to null. Both refreshes build nothing
            // because a leg is missing.
            Leg1 = null;
            Leg2 = null;
        }
        #endregion

        #region RefreshReport
        private void RefreshReport()
        {
            try
            {
                // Invoke runs synchronously on the document's dispatcher thread, so callers from
                // other threads wait until the rebuild finishes.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Both legs are required because the content describes the pair.
                    if (Leg1 != null && Leg2 != null)
                    {
                        CreateDocumentContent();
                    }
                }));
            }
            catch {/* avoid any error on startup etc */ }
        }
        #endregion

        #region AddSiteTitlesAndTypes
        /// <summary>
        /// base class for 2WS and 2WR: shows site titles only, no types
        /// </summary>
        /// <param name="paragTitleType"></param>
        protected virtual void AddSiteTitlesAndTypes(Paragraph paragTitleType)
        {
            // Clearing first lets repeated calls replace the paragraph instead of appending to it.
            paragTitleType.Inlines.Clear();

            BindableRun runFromSiteName = new BindableRun();
            // The "From" name is bound to Leg2 and the "To" name to Leg1 with this document as
            // source. The names therefore follow later leg changes, while the orientation text
            // below is fixed when the method runs.
            runFromSiteName.SetBinding(BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Leg2.Leg.Site.Name") { Source = this });
            BindableRun runToSiteName = new BindableRun();
            runToSiteName.SetBinding(BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Leg1.Leg.Site.Name") { Source = this });

            // The title text comes from the resource keyed by MCClass; the font size comes from a
            // resource as well.
            Run runTitle = new Run((string)TryFindResource("mc_name_" + MCClass)) { FontWeight = FontWeights.Bold, FontSize = (double)TryFindResource("outputReportFontSizeTableContent") };

            paragTitleType.Inlines.Add(runTitle);
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new Run("From Site: "));
            paragTitleType.Inlines.Add(runFromSiteName);
            paragTitleType.Inlines.Add(new LineBreak());
            // Orientation is read directly from both legs, so Leg1 and Leg2 must be non-null when
            // this runs.
            paragTitleType.Inlines.Add(new Run("Exit: " + Leg2.Orientation));
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new Run("To Site: "));
            paragTitleType.Inlines.Add(runToSiteName);
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new Run("Approach: " + Leg1.Orientation));
        }
        #endregion

        #region ShowInternalApproachInfo
        /// <summary>
        /// Writes the title, then direction lines chosen by the legs' one-way/two-way flags; if
        /// neither case below matches, only the title and two breaks remain.
        /// </summary>
        protected virtual void ShowInternalApproachInfo(Paragraph paragTitleType)
        {
            paragTitleType.Inlines.Clear();

            BindableRun runLeg1SiteName = new BindableRun();
            runLeg1SiteName.SetBinding(BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Leg1.Leg.Site.Name") { Source = this });

            BindableRun runLeg2SiteName = new BindableRun();
            runLeg2SiteName.SetBinding(BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Leg2.Leg.Site.Name") { Source = this });

            paragTitleType.Inlines.Add(new Run((string)TryFindResource("mc_name_" + MCClass)));
            paragTitleType.Inlines.Add(new LineBreak());
            paragTitleType.Inlines.Add(new LineBreak());

            // When both legs are two-way, both directions are listed: Leg2 exit to Leg1 approach,
            // then Leg1 exit to Leg2 approach. The second pair uses plain Runs holding the site
            // names as they are now.
            if (Leg1.Leg.IsTwoWay && Leg2.Leg.IsTwoWay)
            {
                paragTitleType.Inlines.Add(new Run("From Site: ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg2SiteName);
                paragTitleType.Inlines.Add(new Run(" (Exit: " + Leg2.Orientation + ")   "));
                paragTitleType.Inlines.Add(new LineBreak());

                paragTitleType.Inlines.Add(new Run("To Site:      ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg1SiteName);
                paragTitleType.Inlines.Add(new Run(" (Approach: " + Leg1.Orientation + ")"));
                paragTitleType.Inlines.Add(new LineBreak());
                paragTitleType.Inlines.Add(new LineBreak());

                paragTitleType.Inlines.Add(new Run("From Site: ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(new Run(Leg1.Leg.Site.Name));
                paragTitleType.Inlines.Add(new Run(" (Exit: " + Leg1.Orientation + ")   "));
                paragTitleType.Inlines.Add(new LineBreak());

                paragTitleType.Inlines.Add(new Run("To Site:      ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(new Run(Leg2.Leg.Site.Name));
                paragTitleType.Inlines.Add(new Run(" (Approach: " + Leg2.Orientation + ")"));
                paragTitleType.Inlines.Add(new LineBreak());
                paragTitleType.Inlines.Add(new LineBreak());
            }
            else if (Leg1.Leg.IsOneWayApproach)
            {
                paragTitleType.Inlines.Add(new Run("From Site: ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg2SiteName);
                paragTitleType.Inlines.Add(new Run(" (Exit: " + Leg2.Orientation + ")   "));
                paragTitleType.Inlines.Add(new LineBreak());

                paragTitleType.Inlines.Add(new Run("To Site:      ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg1SiteName);
                paragTitleType.Inlines.Add(new Run(" (Approach: " + Leg1.Orientation + ")"));
                paragTitleType.Inlines.Add(new LineBreak());
                paragTitleType.Inlines.Add(new LineBreak());
            }
            else if (Leg2.Leg.IsOneWayApproach)
            {
                paragTitleType.Inlines.Add(new Run("From Site: ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg1SiteName);
                paragTitleType.Inlines.Add(new Run(" (Exit: " + Leg1.Orientation + ")   "));
                paragTitleType.Inlines.Add(new LineBreak());

                paragTitleType.Inlines.Add(new Run("To Site:      ") { FontWeight = FontWeights.Bold });
                paragTitleType.Inlines.Add(runLeg2SiteName);
                paragTitleType.Inlines.Add(new Run(" (Approach: " + Leg2.Orientation + ")"));
                paragTitleType.Inlines.Add(new LineBreak());
                paragTitleType.Inlines.Add(new LineBreak());
            }
        }
        #endregion

        #region getHeaderSiteTypeStr

        /// <summary>
        /// Header text describing the site type
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        protected string getHeaderSiteTypeStr(Site site)
        {
            // A missing site or a site with no recent output set gives an empty header instead of
            // failing on the cycle-time lookup.
            if (site == null || site.Outputset_Mostrecent == null)
            {
                return string.Empty;
            }

            string _ret = string.Empty;
            // The resource key is built from the numeric site type, e.g. type 2 gives
            // "enumIntersectionType_2". The "as string" yields null when the resource is missing.
            string siteTypeStr = TryFindResource("enumIntersectionType_" + (int)site.Sitetype) as string;

            if (site.IsSignals)
            {
                // The format arguments are type text, control text and cycle time. Control text is
                // the Pedal_Cycles resource for that analysis method. Otherwise it is "pretimed"
                // for US units and "fixed time" for other units.
                _ret = string.Format(TryFindResource("reportHeaderOutputSignalisedSite") as string,
                        siteTypeStr,
                        (site.Signal_analysis_method == enumSISignalAnalysisMethods.Pedal_Cycles
                            ? TryFindResource("enumTextSignalControlType_1")
                            : (site.Units == (int)enumUnits.US ? TryFindResource("reportHeaderSignalControlPretimed") : TryFindResource("reportHeaderSignalControlFixedTime"))) as string,
                        site.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time);

                // When any phase of the current sequence is variable, a second line is appended
                // noting variable sequence analysis.
                if (site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.Any(p => p.Is_variable))
                {
                    _ret = _ret + Environment.NewLine + TryFindResource("reportHeaderOutputVariableSequenceAnalysis")?.ToString();
                }
            }
            else
            {
                // Unsignalised sites show only the type text.
                _ret = siteTypeStr;
            }

            return _ret;
        }

        #endregion

        #region CreateDocumentContent
        /// <summary>
        /// Produces no content at this level, so a refresh builds nothing unless a subclass
        /// overrides this.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            return;
        }
        #endregion
    }
}
