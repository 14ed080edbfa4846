/*
 * Shows output for one network site as a WPF tab item, turning that site's data and analysis
 * output into report header text. Setting the NetworkSite dependency property runs
 * NetworkSitePropertyChanged, which copies the site's network into the inherited Network property
 * or clears it. The string builders read NetworkSite, and some also read Network, so a site must
 * be assigned before any of them run. Each builder takes an optional AssignScheme; when one is
 * given, the outputset or network output comes from the scheme instead of from the site or
 * network. getHeaderSiteTypeStr and getCCGAnalysisStr both end by appending getCycleTimeOptionStr
 * with the same scheme.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
	using Data;
	using Resources;
	using UI.Classes;

	/// <summary>
	/// A tab item with <see cref="NetworkSite"/> output.
	/// </summary>
	public class NetworkSiteOutputBasedTabItem : NetworkOutputBasedTabItem
	{
		/// <summary>
		/// The focused <see cref="SI.Data.NetworkSite"/>.
		/// </summary>
		public NetworkSite NetworkSite
		{
			get
			{
				return (NetworkSite) GetValue(NetworkSiteProperty);
			}
			set
			{
				// SetValue stores the value in the dependency property. WPF calls the registered
				// callback, and so NetworkSitePropertyChanged, only when the effective value
				// actually changes.
				SetValue(NetworkSiteProperty, value);
			}
		}

		// Using a DependencyProperty as the backing store
		public static readonly DependencyProperty NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(NetworkSiteOutputBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((NetworkSiteOutputBasedTabItem) s).NetworkSitePropertyChanged(e)));

		/// <summary>
		/// Called when the <see cref="NetworkSiteProperty"/> property value changes.
		/// </summary>
		/// <param name="args">Data about the property change.</param>
		protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// A cleared site also clears Network and returns before any of the site's members are
			// read.
			if (NetworkSite == null)
			{
				Network = null;
				return;
			}

			TabItemBase.GetIcon(this);

			// When the site has no network, Network keeps whatever value it held before.
			if (NetworkSite.Network != null)
			{
				Network = NetworkSite.Network;
			}
		}


		#region --- Properties -----------------------------------------------------------------------------------------

		/// <summary>
		/// Gets the element for the 'Project File Name'.
		/// </summary>
		public new BindableRun projectFileNameBindableRun
		{
			// Hides the base member of the same name. Each read looks the element up by name in
			// this control's namescope, so it returns null when no element has that name.
			get
			{
				return (BindableRun) FindName("ProjectFileNameBindableRun");
			}
		}

		/// <summary>
		/// Builds the header text for the site. Signalised sites get a formatted line with site
		/// type, control type and cycle time, followed by the cycle time option text. Other sites
		/// get only the site type text. A network CCG line is appended when the site belongs to
		/// one. Returns empty when the site or the chosen outputset is null. NetworkSite itself
		/// must be non-null.
		/// </summary>
		protected virtual string getHeaderSiteTypeStr(AssignScheme scheme = null)
		{
			var site = NetworkSite.Site;
			var outputset = scheme is null ? NetworkSite.SiteOutputset : scheme.GetNetworkSiteOutputset(NetworkSite);

			if (site is null)
			{
				return string.Empty;
			}

			if (outputset is null)
			{
				return string.Empty;
			}

			string sSignalisedIntersectionHeaderText = string.Empty;

			// The resource key uses the numeric value of Sitetype; a Sitetype whose value is 3
			// looks up "enumIntersectionType_3". The "as string" cast yields null when the
			// resource is missing or is not a string.
			var sitetype = TryFindResource("enumIntersectionType_" + (int) site.Sitetype) as string;

			// Only a mini roundabout with Hcm set switches to the key with the "_HCM" suffix.
			if (site.Sitetype == enumSIIntersectionTypes.MINI_ROUNDABOUT && site.Hcm)
			{
				sitetype = TryFindResource("enumIntersectionType_" + (int) site.Sitetype + "_HCM") as string;
			}

			if (site.IsSignals)
			{
				// Without a CCG, the choice uses the site's own analysis method and Hcm flag. The
				// coordinated suffix applies if either the NetworkSite or its Site is effectively
				// coordinated. With a CCG, it uses the CCG's method and coordination flag, and
				// takes the HCM flag from the model site of the CCG's network. In every case,
				// Isolated gives control type 1 text, and otherwise the Equisat text is used, in
				// its HCM form when the flag is set.
				sSignalisedIntersectionHeaderText =
					NetworkSite.NetworkCCG is null
						? (NetworkSite.Site.Signal_analysis_method == enumSISignalAnalysisMethods.Isolated
							? $"{TryFindResource("enumTextSignalControlType_1")}{(NetworkSite.IsEffectiveCoordinated || NetworkSite.Site.IsEffectiveCoordinated ? (string)TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (string)TryFindResource("reportHeaderOutputSignalisedSite_Iso"))}"
							: NetworkSite.Site.Hcm
								? NetworkSite.IsEffectiveCoordinated || NetworkSite.Site.IsEffectiveCoordinated
									? $"{TryFindResource("reportHeaderSignalControlEquisatHCM")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Coord")}"
									: $"{TryFindResource("reportHeaderSignalControlEquisatHCM")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Iso")}"
								: NetworkSite.IsEffectiveCoordinated || NetworkSite.Site.IsEffectiveCoordinated
									? $"{TryFindResource("reportHeaderSignalControlEquisat")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Coord")}"
									: $"{TryFindResource("reportHeaderSignalControlEquisat")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Iso")}")
						: (NetworkSite.NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Isolated
							? $"{TryFindResource("enumTextSignalControlType_1")}{(NetworkSite.NetworkCCG.IsEffectiveCoordinated ? (string) TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (string) TryFindResource("reportHeaderOutputSignalisedSite_Iso"))}"
							: NetworkSite.NetworkCCG.Network.Model.ModelSite.Hcm
								? NetworkSite.NetworkCCG.IsEffectiveCoordinated
									? $"{TryFindResource("reportHeaderSignalControlEquisatHCM")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Coord")}"
									: $"{TryFindResource("reportHeaderSignalControlEquisatHCM")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Iso")}"
								: NetworkSite.NetworkCCG.IsEffectiveCoordinated
									? $"{TryFindResource("reportHeaderSignalControlEquisat")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Coord")}"
									: $"{TryFindResource("reportHeaderSignalControlEquisat")}{(string)TryFindResource("reportHeaderOutputSignalisedSite_Iso")}");


				// Format placeholders receive site type text, control type text and the current
				// output sequence's cycle time, in that order.
				sSignalisedIntersectionHeaderText = string.Format(TryFindResource("reportHeaderOutputSignalisedSite") as string, sitetype, sSignalisedIntersectionHeaderText, outputset.CurrentOutputSequence.Cycle_time);

				// The cycle time option text is built from the same scheme as the rest of the
				// header.
				sSignalisedIntersectionHeaderText += getCycleTimeOptionStr(scheme);
			}
			else
			{
				// A non-signalised header is just the site type text, with no cycle time or option
				// text.
				sSignalisedIntersectionHeaderText = sitetype;
			}

			string sSiteCCGHeaderText = string.Empty;

			if (NetworkSite.NetworkCCG is not null)
			{
				// The CCG line starts on a new line and carries the CCG's ID and name.
				sSiteCCGHeaderText = string.Concat(System.Environment.NewLine, string.Format(TryFindResource("reportHeaderSiteNetworkCCG") as string, NetworkSite.NetworkCCG.NetworkCCGID, NetworkSite.NetworkCCG.Name));
				sSignalisedIntersectionHeaderText += sSiteCCGHeaderText;
			}

			return sSignalisedIntersectionHeaderText;
		}


		/// <summary>
		/// Returns the cycle time option text shown under a signalised header, or empty when the
		/// site or outputset is null. A set minimum cycle time flag wins over everything else.
		/// Otherwise the text depends on whether the site is in a CCG and on the coordination
		/// option. Values that match no branch leave the result empty.
		/// </summary>
		protected virtual string getCycleTimeOptionStr(AssignScheme scheme = null)
		{
			var site = NetworkSite.Site;
			var networkCCG = NetworkSite.NetworkCCG;
			var outputset = scheme is null ? NetworkSite.SiteOutputset : scheme.GetNetworkSiteOutputset(NetworkSite);
			// With no scheme, this dereferences the inherited Network, so Network must be set as
			// well as NetworkSite.
			var output = scheme is null ? Network.NetworkOutput : scheme.NetworkOutput;

			var sMsg = string.Empty;

			if (site is null || outputset is null)
			{
				return sMsg;
			}

			// Minimum cycle time period

			if (outputset.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
			{
				sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
				return sMsg;
			}

			if (networkCCG == null)
			{
				var outputseq = outputset.CurrentOutputSequence;

				// A coordination option of 2 reads the cycle time option from the site's own
				// current sequence and prefixes the option name with "Site ". Option values not
				// listed in the switch leave the text empty.
				if (NetworkSite.CoordinatedOption == 2)
				{
					var cycleTimeOption = outputseq.Cycle_time_option;

					switch ((enumSICycleTimeOptions) cycleTimeOption)
					{
						case enumSICycleTimeOptions.MANUAL_CYCLE_TIME:
						case enumSICycleTimeOptions.NEW_CYCLE_TIMES:
						case enumSICycleTimeOptions.USER_CYCLE_TIME:
						{
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption));
							break;
						}

						case enumSICycleTimeOptions.OPTIMUM_CYCLE_TIME:
						case enumSICycleTimeOptions.MAX_GREEN:
						{
							// Optimum and max green use the longer format, which also names the
							// objective from the site's model setting performance measure.
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption), TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure));
							break;
						}
					}

					// Max green adds a second line with the percentage to one decimal; a
					// Max_green_percent of 37.26 shows as "37.3".
					if (cycleTimeOption == (int) enumSICycleTimeOptions.MAX_GREEN)
					{
						sMsg = string.Concat(sMsg, System.Environment.NewLine, string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, outputseq.Max_green_percent.ToString("F1")));
					}
				}
				else if (NetworkSite.CoordinatedOption == (int)enumSignalCoordination.MSignal)
				{
					// Under MSignal the choice follows the network output's cycle time option, not
					// the site's sequence. The site sequence matters only for NEW_CYCLE_TIMES,
					// where a USER_CYCLE_TIME sequence selects the user phases text.
					if (output.Cycle_time_option == (int) enumSICycleTimeOptions.MANUAL_CYCLE_TIME)
					{
						sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
					}
					else if (output.Cycle_time_option == (int) enumSICycleTimeOptions.OPTIMUM_CYCLE_TIME)
					{
						sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
					}
					else if (output.Cycle_time_option == (int) enumSICycleTimeOptions.NEW_CYCLE_TIMES)
					{
						if (outputseq.Cycle_time_option == (int) enumSICycleTimeOptions.USER_CYCLE_TIME)
						{
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);
						}
						else
						{
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
						}
					}
				}
			}
			else
			{
				// A CCG takes its sequence from the first of its sorted sites, so the CCG must
				// hold at least one site; First throws on an empty sequence.
				var sequenceset = scheme is null
					? networkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence
					: scheme.GetNetworkSiteOutputset(networkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

				// Mirrors the site branch but uses the prefix "CCG " and takes the optimum
				// objective from the network's performance measure.
				if (networkCCG.CoordinatedOption == 2)
				{
					var cycleTimeOption = sequenceset.Cycle_time_option;

					switch ((enumSICycleTimeOptions) cycleTimeOption)
					{
						case enumSICycleTimeOptions.MANUAL_CYCLE_TIME:
						case enumSICycleTimeOptions.NEW_CYCLE_TIMES:
						case enumSICycleTimeOptions.USER_CYCLE_TIME:
						{
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption));
							break;
						}

						case enumSICycleTimeOptions.OPTIMUM_CYCLE_TIME:
						case enumSICycleTimeOptions.MAX_GREEN:
						{
							sMsg = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
							break;
						}
					}

					if (cycleTimeOption == (int) enumSICycleTimeOptions.MAX_GREEN)
					{
						sMsg = string.Concat(sMsg, System.Environment.NewLine, string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, sequenceset.Max_green_percent.ToString("F1")));
					}
				}
				else if (networkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
				{
					if (output.Cycle_time_option == (int) enumSICycleTimeOptions.MANUAL_CYCLE_TIME)
					{
						// sMsg is still empty when this branch starts, so appending gives the same
						// text as assigning.
						sMsg += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
					}
					else if (output.Cycle_time_option == (int) enumSICycleTimeOptions.OPTIMUM_CYCLE_TIME)
					{
						sMsg += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
					}
					else if (output.Cycle_time_option == (int) enumSICycleTimeOptions.NEW_CYCLE_TIMES)
					{
						if (sequenceset.Cycle_time_option == (int) enumSICycleTimeOptions.USER_CYCLE_TIME)
						{
							// For a CCG, the user-cycle-time case shows the "CCG "-prefixed option
							// name instead of the user phases text used for a lone site.
							sMsg += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + sequenceset.Cycle_time_option));
						}
						else
						{
							sMsg += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
						}
					}
				}
			}

			return sMsg;
		}

		/// <summary>
		/// Builds the scale analysis line for the network's chosen analysis option. When the
		/// output's Analysis_method equals that option, the message names the parameter or
		/// objective. Otherwise the constant factor or constant year format is used. Analysis
		/// options other than the three handled return empty.
		/// </summary>
		protected override string getAnalysisMessage(AssignScheme scheme = null)
		{
			// A null network gives a null output here when no scheme is passed; the check below
			// returns an empty message in either case.
			var network = NetworkSite.Network;
			var output = scheme is null ? network?.NetworkOutput : scheme.NetworkOutput;

			var sScaleAnalysisMsg = string.Empty;
			string sArg1;
			string sArg2;
			string sArg3;

			if (network == null || output == null)
			{
				return sScaleAnalysisMsg;
			}

			switch ((enumSIAnalysisOptions) network.AnalysisData.Analysis_option)
			{
				case enumSIAnalysisOptions.ADJUST_FLOWS:
				{
					sArg1 = output.Selected_parameter_scale.ToString("F1");
					if (network.AnalysisData.Analysis_option == output.Analysis_method)
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportSensitivityAnalysisMsgFormat") as string, network.AnalysisData.SelectedSensitivityGroup.ParameterName, sArg1);
					}
					else
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, network.AnalysisData.SelectedSensitivityGroup.ParameterName, sArg1);
					}
					break;
				}

				case enumSIAnalysisOptions.DESIGN_LIFE:
				{
					// "F0" rounds the future year value to a whole number with no decimals.
					sArg2 = output.Selected_future_year.ToString("F0");
					if (network.AnalysisData.Analysis_option == output.Analysis_method)
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, TryFindResource(string.Format("reportNetworkDesignLifeAnalysisObjective_{0}", network.AnalysisData.DesignLife.Target)), sArg2);
					}
					else
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, sArg2);
					}
					break;
				}

				case enumSIAnalysisOptions.FLOW_SCALE:
				{
					// The largest movement flow scale shows to one decimal; 112.48 becomes
					// "112.5".
					sArg3 = output.Largest_movement_flow_scale.ToString("F1");
					if (network.AnalysisData.Analysis_option == output.Analysis_method)
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, TryFindResource(string.Format("reportNetworkFlowScaleAnalysisObjective_{0}", network.AnalysisData.Flowscale.Target)), sArg3);
					}
					else
					{
						sScaleAnalysisMsg = string.Format(TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, sArg3);
					}
					break;
				}
			}
		
			return sScaleAnalysisMsg;
		}

		#endregion // Properties


		#region --- Methods --------------------------------------------------------------------------------------------

		/// <summary>
		/// Replaces all inlines in the paragraph with a single run of CCG text, built without a
		/// scheme.
		/// </summary>
		protected virtual void AddCCGTitleAndType(Paragraph paragTitleType)
		{
			paragTitleType.Inlines.Clear();
			paragTitleType.Inlines.Add(new Run(getCCGAnalysisStr()));
		}

		/// <summary>
		/// Formats the CCG header from the network's current CCG, not from the site's own
		/// NetworkCCG, and returns empty when either that CCG or the outputset is missing. The CCG
		/// supplies the analysis method. The HCM and coordination choices come from the site,
		/// unlike the CCG branch of getHeaderSiteTypeStr. Format placeholders receive control type
		/// text, then cycle time, and the cycle time option text is added after.
		/// </summary>
		protected virtual string getCCGAnalysisStr(AssignScheme scheme = null)
		{
			var networkCCG = Network.CurrentNetworkCCG;
			var output = scheme is null ? NetworkSite.SiteOutputset : scheme?.GetNetworkSiteOutputset(NetworkSite);
			var site = NetworkSite.Site;

			if (networkCCG == null || output == null)
			{
				return string.Empty;
			}

			// The cycle time option text is appended after the format and uses the same scheme
			// as the cycle time.
			return string.Format(TryFindResource("reportHeaderOutputCCGCycleTime") as string,
				networkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Isolated
					? (TryFindResource("enumTextSignalControlType_1") as string) + (NetworkSite.IsEffectiveCoordinated || site.IsEffectiveCoordinated
						? TryFindResource("reportHeaderOutputSignalisedSite_Coord")
						: TryFindResource("reportHeaderOutputSignalisedSite_Iso"))
					: site.Hcm
						? NetworkSite.IsEffectiveCoordinated || site.IsEffectiveCoordinated
							? (TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")
							: (TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")
						: NetworkSite.IsEffectiveCoordinated || site.IsEffectiveCoordinated
							? (TryFindResource("reportHeaderSignalControlEquisat") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")
							: (TryFindResource("reportHeaderSignalControlEquisat") as string) + (TryFindResource("reportHeaderOutputSignalisedSite_Iso")),
				output.CurrentOutputSequence.Cycle_time) + getCycleTimeOptionStr(scheme);
		}

		#endregion // Methods


		/// <summary>
		/// Leaves the current header untouched when there is no site or the site has no network.
		/// Otherwise it builds a new header view model on each call, with the site as its first
		/// data item and the tooltip text taken from application-level resources.
		/// </summary>
		internal override void UpdateHeader()
		{
			if (NetworkSite == null || NetworkSite.Network == null)
			{
				return;
			}

			Header = new TabHeaderViewModel
			{
				ShortTabName = TabName,
				FullTabName = FullTabName,
				Icon = TabItemBase.GetIcon(this),
				McName = (Application.Current.TryFindResource("stringTabTooltipNotByMC") as string),
				DataItem1 = NetworkSite,
				DataItem2 = null
			};
		}
	}
}
