/*
 * Builds the read-only summary text of a network's timing specification in a partial class of the
 * network timing dialog. It counts the network's sites and CCGs, derives a shared suffix and
 * descriptor from those counts, and then fills four text blocks in turn: configuration, cycle
 * time, phase time and offsets. Each block is filled from the network's option values, either with
 * fixed wording or with a resource string whose key is built from the option number. When there is
 * no network, the text blocks are emptied instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkTimingDialog
    { 
        /// <summary>
        /// Content is added with Inlines.Add, so each run is placed after any content already in a
        /// text block; the Text = "" branches replace a block's content with an empty string.
        /// </summary>
        private void RefreshNetworkTimingSpecificationSummary()
        {
            string _description_user, _description_unconnected, _txtInc_sitesCCGs;
            int _nnws_notInCCGs, _nccgs, _nnws_notConnected, _nnws_connected;

            if (Network != null)
            {
                _description_user = "";
                _description_unconnected = "";

                // Counts drive every section below: sites outside CCGs, CCGs, and all sites split
                // by whether they have a network leg connection, so connected plus not-connected
                // equals the total site count.
                _nnws_notInCCGs = Network.SortedSignalNetworkSites_NotInCCG.Count();
                _nccgs = Network.SortedNetworkCCGs.Count();
                
                _nnws_notConnected = Network.SortedNetworkSites.Count(nws => nws.HasNwLegConnection == false);
                _nnws_connected = Network.SortedNetworkSites.Count(nws => nws.HasNwLegConnection == true);

                // Picks the noun suffix used in later sentences; for example 2 CCGs and 3 free
                // sites give " Sites and CCGs", while 0 CCGs and 3 free sites give " Sites".
                if (_nccgs > 0 && _nnws_notInCCGs > 0)
                {
                    _txtInc_sitesCCGs = " Sites and CCGs";
                }
                else if (_nnws_notInCCGs > 0)
                {
                    _txtInc_sitesCCGs = " Sites";
                }
                else if (_nccgs > 0)
                {
                    _txtInc_sitesCCGs = " CCGs";
                    // Only this branch sets _description_user, so the "as well." and "For ..."
                    // sentences below carry " CCGs only" solely when there are CCGs and no free
                    // sites.
                    _description_user = " CCGs only";
                }
                else
                { 
                    _txtInc_sitesCCGs = " CCGs";
                    _description_unconnected = " CCGs only";
                }

                #region Network configuration summary
                // Any effectively coordinated free site lacking a leg connection takes precedence
                // and blanks the configuration line, whatever the connection counts are.
                if (Network.SortedSignalNetworkSites_NotInCCG.Any(nws => nws.IsEffectiveCoordinated && !nws.HasNwLegConnection))
                {
                    textNwConfig.Text = "";
                }
                else if (_nnws_notConnected > 0 && _nnws_connected > 0)
                {
                    textNwConfig.Inlines.Add(new Run("Mixture of "));
                    textNwConfig.Inlines.Add(new Run(UI.Properties.Resources.dialogTextNetworkConnectedStatus_2) { FontWeight = FontWeights.Bold });
                    textNwConfig.Inlines.Add(new Run(" and "));
                    textNwConfig.Inlines.Add(new Run(UI.Properties.Resources.dialogTextNetworkConnectedStatus_1) { FontWeight = FontWeights.Bold });
                    textNwConfig.Inlines.Add(new Run(_txtInc_sitesCCGs));
                }
                else if (_nnws_notConnected > 0)
                {
                    textNwConfig.Inlines.Add(new Run(string.Concat(UI.Properties.Resources.dialogTextNetworkConnectedStatus_1, _txtInc_sitesCCGs)) { FontWeight = FontWeights.Bold });
                }
                else
                {
                    textNwConfig.Inlines.Add(new Run(string.Concat(UI.Properties.Resources.dialogTextNetworkConnectedStatus_2, _txtInc_sitesCCGs)) { FontWeight = FontWeights.Bold });
                }

                #endregion Network configuration summary

                #region Cycle Time summary
                // Option 2 or a network with nothing coordinated both produce the "All ... are
                // uncoordinated" sentence, for example "All Sites are " followed by the bold
                // resource text.
                if (Network.Cycle_time_option == 2 || Network.HasNoCoordinatedSiteorCCG)
                {
                    textNwCycleTime.Inlines.Add(new Run(string.Concat("All", _txtInc_sitesCCGs, " are ")));
                    textNwCycleTime.Inlines.Add(new Run(UI.Properties.Resources.textNetworkUncoordinated) { FontWeight = FontWeights.Bold });
                }
                else if (Network.Cycle_time_option == 25)
                {
                    // Option 25 leaves the cycle-time line empty, though the advice below may
                    // still be appended after it.
                    textNwCycleTime.Text = "";
                }
                else
                {
                    // The resource key is the prefix plus the option number, so option 3 looks up
                    // "dialogtextSequenceDataCycleTimeOption_3"; TryFindResource searches the
                    // dialog's resource scope and returns null when the key is absent.
                    string _str1 = "dialogtextSequenceDataCycleTimeOption_" + Network.Cycle_time_option;
                    _str1 = (string)TryFindResource(_str1);

                    Run _str1R = new Run(_str1) { FontWeight = FontWeights.Bold };

                    textNwCycleTime.Inlines.Add(_str1R);
                }

                #region Advice for incomplete information
                // The advice sentences are added after whichever cycle-time branch ran, separated
                // by a blank line from two LineBreaks.
                if (_nnws_notConnected > 0 && _nnws_connected > 0)
                {                    
                    textNwCycleTime.Inlines.Add(new LineBreak());
                    textNwCycleTime.Inlines.Add(new LineBreak());

                    Run _run1 =  new Run("This applies to ");
                    Run _run2 = new Run(UI.Properties.Resources.dialogTextNetworkConnectedStatus_0) { FontWeight = FontWeights.Bold };
                    Run _run3 = new Run(_description_user + " as well.");

                    textNwCycleTime.Inlines.Add(_run1);
                    textNwCycleTime.Inlines.Add(_run2);
                    textNwCycleTime.Inlines.Add(_run3);
                }
                else if (_nccgs > 0 && _nnws_notInCCGs > 0)
                {
                    textNwCycleTime.Inlines.Add(new LineBreak());
                    textNwCycleTime.Inlines.Add(new LineBreak());

                    Run _nINfo1 = new Run("For ");
                    Run _nINfo2 = new Run(UI.Properties.Resources.prmCoordinationType_2) { FontWeight = FontWeights.Bold };
                    Run _nINfo3 = new Run(_description_user + ", ");
                    Run _nINfo4 = new Run(UI.Properties.Resources.networkTextPhaseTime) { FontWeight = FontWeights.Bold };
                    Run _nINfo5 = new Run(" specifications given in the ");
                    Run _nINfo6 = new Run(UI.Properties.Resources.dialogTitleSpecifyNetworkCycleTime2) { FontWeight = FontWeights.Bold };
                    Run _nINfo7 = new Run(" dialogs apply.");

                    textNwCycleTime.Inlines.Add(_nINfo1);
                    textNwCycleTime.Inlines.Add(_nINfo2);
                    textNwCycleTime.Inlines.Add(_nINfo3);
                    textNwCycleTime.Inlines.Add(_nINfo4);
                    textNwCycleTime.Inlines.Add(_nINfo5);
                    textNwCycleTime.Inlines.Add(_nINfo6);
                    textNwCycleTime.Inlines.Add(_nINfo7);
                }
                #endregion Advice for incomplete information

                #endregion Cycle Time summary

                #region Phase Time summary
                // Mirrors the cycle-time section using SitePhaseTimeOption, with the same special
                // values 2 and 25.
                if (Network.SitePhaseTimeOption == 2 || Network.HasNoCoordinatedSiteorCCG)
                {
                    textPhaseTimes.Inlines.Add(new Run(string.Concat("All", _txtInc_sitesCCGs, " are ")));
                    textPhaseTimes.Inlines.Add(new Run(UI.Properties.Resources.textNetworkUncoordinated) { FontWeight = FontWeights.Bold });
                }
                else if (Network.SitePhaseTimeOption == 25)
                {
                    textPhaseTimes.Text = "";
                }
                else
                {
                    // For example SitePhaseTimeOption 4 looks up
                    // "dialogTextNetworkInputPhaseTime_4".
                    string _str2 = "dialogTextNetworkInputPhaseTime_" + Network.SitePhaseTimeOption;
                    _str2 = (string)TryFindResource(_str2);

                    Run _str2R = new Run(_str2) { FontWeight = FontWeights.Bold };

                    textPhaseTimes.Inlines.Add(_str2R);
                }

                #region Advice for incomplete information
                // Same mixed-connection advice as the cycle-time section, repeated for the
                // phase-time block.
                if (_nnws_notConnected > 0 && _nnws_connected > 0)
                {
                    textPhaseTimes.Inlines.Add(new LineBreak());
                    textPhaseTimes.Inlines.Add(new LineBreak());

                    Run _run1 = new Run("This applies to ");
                    Run _run2 = new Run(UI.Properties.Resources.dialogTextNetworkConnectedStatus_0) { FontWeight = FontWeights.Bold };
                    Run _run3 = new Run(_description_user + " as well.");

                    textPhaseTimes.Inlines.Add(_run1);
                    textPhaseTimes.Inlines.Add(_run2);
                    textPhaseTimes.Inlines.Add(_run3);
                }
                else if (_nccgs > 0 && _nnws_notInCCGs > 0)
                {
                    textPhaseTimes.Inlines.Add(new LineBreak());
                    textPhaseTimes.Inlines.Add(new LineBreak());

                    Run _nINfo1 = new Run("For ");
                    Run _nINfo2 = new Run(UI.Properties.Resources.prmCoordinationType_1) { FontWeight = FontWeights.Bold };
                    Run _nINfo3 = new Run(_description_user + ", ");
                    Run _nINfo4 = new Run(UI.Properties.Resources.prmCycleTimeType_0) { FontWeight = FontWeights.Bold };
                    Run _nINfo5 = new Run(" specifications given in the ");
                    Run _nINfo6 = new Run(UI.Properties.Resources.networkMenuPhaseTiming) { FontWeight = FontWeights.Bold };
                    Run _nINfo7 = new Run(" dialogs apply.");

                    textPhaseTimes.Inlines.Add(_nINfo1);
                    textPhaseTimes.Inlines.Add(_nINfo2);
                    textPhaseTimes.Inlines.Add(_nINfo3);
                    textPhaseTimes.Inlines.Add(_nINfo4);
                    textPhaseTimes.Inlines.Add(_nINfo5);
                    textPhaseTimes.Inlines.Add(_nINfo6);
                    textPhaseTimes.Inlines.Add(_nINfo7);
                }
                #endregion Advice for incomplete information

                #endregion Phase Time summary

                #region Offsets summary
                // Offsets are summarised only when the network has signal offset routes.
                if (!Network.HasSignalOffsetRoutes)
                {
                    textOffsets.Text = "";
                }
                else if (_nccgs + _nnws_notConnected == 0 || _nccgs + _nnws_connected == 0)
                {
                    textOffsets.Text = "";
                }
                else if (Network.SignalOffsetOption != 0)
                {
                    string _str3 = "dialogTextNetworkInputSignalOffset_" + Network.SignalOffsetOption;
                    _str3 = (string)TryFindResource(_str3);

                    Run _str3R = new Run(_str3) { FontWeight = FontWeights.Bold };

                    textOffsets.Inlines.Add(_str3R);
                }
                #endregion Offsets summary

            }
            else
            {
                // Without a network all five summary text blocks are emptied, including textCoord,
                // which the network branch does not touch.
                textOffsets.Text = "";
                textCoord.Text = "";
                textNwConfig.Text = "";
                textNwCycleTime.Text = "";
                textPhaseTimes.Text = "";
            }
        }
    }
}
