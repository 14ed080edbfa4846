using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Mapping;

namespace AlroVex.SI.UI.Controls
{
    public class BaseNetworkSiteOutputFlowDocument : BaseNetworkFlowDocument
    {
        // SiteOutput
        public static DependencyProperty SiteOutputProperty = DependencyProperty.Register("SiteOutput", typeof(Outputset), typeof(BaseNetworkSiteOutputFlowDocument), new PropertyMetadata((s, e) =>
        {
            ((BaseNetworkSiteOutputFlowDocument)s).SiteOutputPropertyChanged(e);
        }));
        public Outputset SiteOutput
        {
            // This is set only from inside the class, whenever the site or scheme changes. Each
            // new value rebuilds the document.
            get { return (Outputset)GetValue(SiteOutputProperty); }
            private set { SetValue(SiteOutputProperty, value); }
        }

        // NetworkSite
        public static DependencyProperty NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(BaseNetworkSiteOutputFlowDocument), new PropertyMetadata((s, e) =>
        {
            ((BaseNetworkSiteOutputFlowDocument)s).NetworkSitePropertyChanged(e);
        }));
        public NetworkSite NetworkSite
        {
            get { return (NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }

        // SiteOutputOption
        public static readonly DependencyProperty SiteOutputOptionProperty = DependencyProperty.Register("SiteOutputOption", typeof(enumSISiteOutputOptions), typeof(BaseNetworkSiteOutputFlowDocument), new PropertyMetadata(enumSISiteOutputOptions.Network, (s, e) =>
        {
            ((BaseNetworkSiteOutputFlowDocument)s).SiteOutputOptionPropertyChanged(e);
        }));
        /// <summary>
        /// Defaults to Network. Any other option uses the route colour and title style below.
        /// </summary>
        public enumSISiteOutputOptions SiteOutputOption
        {
            get { return (enumSISiteOutputOptions)GetValue(SiteOutputOptionProperty); }
            set { SetValue(SiteOutputOptionProperty, value); }
        }
        protected virtual void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// There are two sources for the output. With no scheme, the document follows the site's
        /// own outputset and listens for its changes. With a scheme, it reads the output from the
        /// scheme and does not subscribe to the site.
        /// </summary>
        protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // If the network site has been replaced or removed
            if (args.OldValue != null)
                // Event handlers
                ((NetworkSite)args.OldValue).OutputsetChanged -= NetworkSiteOutputsetChanged;

            // If the network site has been removed
            if (NetworkSite == null)
            {
                // Resets the output properties
                AssignScheme = null;
                // When the site is removed, the scheme is cleared too. That runs the scheme change
                // handler, which resets Network and SiteOutput as well.
                Network = null;
                SiteOutput = null;
                return;
            }

            // Network model
            Network = NetworkSite.Network;

            // The user has requested the output without using an AssignScheme?
            SiteOutput = AssignScheme == null ? NetworkSite.SiteOutputset : AssignScheme.GetNetworkSiteOutputset(NetworkSite);

            // Using an AssignScheme?
            if (AssignScheme != null)
                return;

            // Event handlers
            NetworkSite.OutputsetChanged += NetworkSiteOutputsetChanged;
        }

        private void NetworkSiteOutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Outputset events may arrive on another thread. Invoke moves the update onto the
                // UI thread, and the catch stops a dispatcher failure, such as during shutdown,
                // from reaching the raiser.
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    // The user has requested the output without using an AssignScheme?
                    if (AssignScheme == null)
                    {
                        // Update the output
                        if (NetworkSite != null)
                            SiteOutput = NetworkSite.SiteOutputset;
                    }
                });
            }
            catch { }
        }

        private void SiteOutputPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Setting SiteOutput rebuilds the document content on the UI thread. Clearing it
                // to null leaves the current content as it is.
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    // Creates the document
                    if (SiteOutput != null)
                        CreateDocumentContent();
                });
            }
            catch { }
        }


        /// <summary>
        /// The old scheme is unhooked first, so that a replaced scheme can no longer push its
        /// output into this document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Call the base class
            base.AssignSchemePropertyChanged(args);

            // If the previous AssignScheme is replaced or removed
            if (args.OldValue != null)
                // Event handler
                (args.OldValue as AssignScheme).OutputAssignSchemeChanged -= AssignSchemeOutputChanged;

            // Not using an AssignScheme?
            if (AssignScheme == null)
            {
                // Back to the site's own output, if a site is still set
                if (NetworkSite != null)
                {
                    Network = NetworkSite.Network;
                    SiteOutput = NetworkSite.SiteOutputset;
                    NetworkSite.OutputsetChanged -= NetworkSiteOutputsetChanged;
                    NetworkSite.OutputsetChanged += NetworkSiteOutputsetChanged;
                    return;
                }

                // Resets the output properties
                Network = null;
                SiteOutput = null;
                return;
            }

            // Get the output
            SiteOutput = AssignScheme.GetNetworkSiteOutputset(NetworkSite);

            // Event handlers
            AssignScheme.OutputAssignSchemeChanged += AssignSchemeOutputChanged;
            // With a scheme in use the output comes only from the scheme, so the site's own
            // outputset events must no longer refresh this document. This only applies when a
            // NetworkSite is set.
            if (NetworkSite != null)
                NetworkSite.OutputsetChanged -= NetworkSiteOutputsetChanged;
        }

        /// <summary>
        /// The output is fetched again from the scheme for the current site, because the scheme's
        /// change event does not say which site changed.
        /// </summary>
        protected virtual void AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    // Using an AssignScheme?
                    if (AssignScheme != null)
                        // Get the output
                        SiteOutput = AssignScheme.GetNetworkSiteOutputset(NetworkSite);
                });
            }
            catch { }
        }

        // Dispose
        public override void Dispose()
        {
            // Event handlers. The site is cleared first, so clearing the scheme in the base
            // class does not go back to the site's own output and rebuild the document.
            NetworkSite = null;

            // Base class
            base.Dispose();
        }

        // Create document content
        protected override void CreateDocumentContent()
        {
            // Descendants will implement this
        }

        // Get cycle time option string
        protected virtual string getCycleTimeOptionStr()
        {
            // Gets properties of interest
            Site Site = NetworkSite.Site;  // Site
            NetworkCCG NetworkCCG = NetworkSite.NetworkCCG;  // Site-CCG mapping
            Outputset Outputset = SiteOutput; // Output within the site
            // This is read before the null checks, so Network must already be set by the time the
            // method runs.
            NetworkOutput NetworkOutput = Network.NetworkOutput;  // Output network-wide

            // Build a cycle time option string
            string cycleTimeOptionStr = string.Empty;

            // Nothing to report without a site or its output
            if (Site == null)
                return cycleTimeOptionStr;
            if (Outputset == null)
                return cycleTimeOptionStr;

            // Minimum cycle time flag set
            if (Outputset.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                // A set minimum cycle time flag overrides everything else, so this returns before
                // the CCG check and before the coordination options are looked at.
                cycleTimeOptionStr = string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr"), (string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime"));
                return cycleTimeOptionStr;
            }

            // Site belongs to a CCG
            if (NetworkCCG != null)
                return cycleTimeOptionStr;

            Output_sequence OutputSequence = Outputset.CurrentOutputSequence;

            // The site runs at its own cycle time
            if (NetworkSite.CoordinatedOption == 2)
            {
                int cycleTimeOption = OutputSequence.Cycle_time_option;
                // The label is built from the numeric option, so option 3 looks up the resource
                // ending in "_3". When no resource exists, the conditional access gives null and
                // the text is just "Site ".
                string siteCycleTimeOptionStr = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption.ToString())?.ToString();

                switch (cycleTimeOption)
                {
                    // Options 0, 2 and 3 only name the option. Options 1 and 4 also name the
                    // optimisation objective, taken from the site's performance measure. Any other
                    // value leaves the string empty.
                    case 0:
                    case 2:
                    case 3:
                        cycleTimeOptionStr = string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr"), siteCycleTimeOptionStr);
                        break;

                    case 1:
                    case 4:
                        cycleTimeOptionStr = string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr"), siteCycleTimeOptionStr,
                            TryFindResource($"reportOptimumCycleTimeObjective_{Site.ModelSetting.Performance_measure}"));
                        break;
                }

                // Maximum green settings
                if (cycleTimeOption == 4)
                    cycleTimeOptionStr += $"{System.Environment.NewLine}{string.Format((string)TryFindResource("reportHeaderOutputOptMaxGreenSettings"), OutputSequence.Max_green_percent.ToString("F1"))}";

                return cycleTimeOptionStr;
            }

            // The site runs at the network cycle time
            if (NetworkSite.CoordinatedOption != (int)enumSignalCoordination.MSignal)
                return cycleTimeOptionStr;

            // Depends on the network cycle time option
            switch (NetworkOutput.Cycle_time_option)
            {
                case 0:
                    cycleTimeOptionStr = string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr"), (string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg"));
                    break;

                case 1:
                    cycleTimeOptionStr = String.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr"), TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                        TryFindResource($"reportOptimumCycleTimeObjective_{Network.Performance_measure}"));
                    break;

                // This case has to stay above the plain case 2, because switch cases are tested in
                // order and the plain case 2 would otherwise also catch a sequence whose option is
                // 3.
                case 2 when OutputSequence.Cycle_time_option == 3:
                    cycleTimeOptionStr = 
                        string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr"), (string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases"));
                    break;

                case 2:
                    cycleTimeOptionStr = 
                        string.Format((string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr"), (string)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser"));
                    break;
            }

            // Return the resource string
            return cycleTimeOptionStr;
        }

        /// <summary>
        /// A Network report uses the network brush and every other option uses the route brush. If
        /// the resource is missing or is not a Brush, the result is null.
        /// </summary>
        protected System.Windows.Media.Brush GetSiteOutputOptionBrush() => (SiteOutputOption == enumSISiteOutputOptions.Network) ? 
            TryFindResource("reportBrushSI5MainColorNetwork") as System.Windows.Media.Brush : TryFindResource("reportBrushSIMainColorRoute") as System.Windows.Media.Brush;

        /// <summary>
        /// If the style resource is missing, the result is null.
        /// </summary>
        protected System.Windows.Style GetSiteOutputOptionParaStyle() => (SiteOutputOption == enumSISiteOutputOptions.Network) ? 
            TryFindResource("outputReportStyleParagraphTitleNetwork") as System.Windows.Style : TryFindResource("outputReportStyleParagraphTitleRoute") as System.Windows.Style;
    }
}
