/*
 * Builds the subtitle block of a route report inside a WPF flow-document Paragraph. Both
 * AddRouteSubtitleInfo overloads follow the same sequence: clear and restyle the paragraph from
 * application resources, then write up to three title lines and the network category. Once network
 * output exists, they add either a cycle-time line with the critical site or a CCG analysis
 * message, and finally scenario details. One overload reads output state from an AssignScheme; the
 * other reads it from the route's network. The private helpers format scenario labels as bold
 * runs.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.GUIResources.Classes;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;


namespace AlroVex.SI.UI.Reports {
	/*============
	 Report Common - Add Route Subtitle Info to Paragraph
	============*/
	internal static partial class ReportCommon {

		/// <summary>
		/// Add provided scheme report sub-title information for a single route to the paragraph
		/// </summary>
		/// <param name="scheme"></param>
		/// <param name="route"></param>
		/// <param name="parag"></param>
		/// <param name="isInputReport"></param>
		public static Paragraph AddRouteSubtitleInfo(AssignScheme scheme, Route route, Paragraph parag, bool isInputReport) {
			// Clearing first means every call rebuilds the paragraph from nothing, so the same
			// paragraph can be passed again without its content piling up.
			parag.Inlines.Clear();

			// TryFindResource returns null for a missing key, and the "as" cast then leaves Style
			// or BorderBrush null rather than throwing.
			parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
			parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as System.Windows.Media.Brush;
			parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

			// nw may be null; the title block checks it, and the later steps stop when it is null.
			Network nw = route.Network;

			if (route != null && route.Title != null) {

				// Splitting on both separators accepts either line ending; for example
				// "A\r\nB\nC\nD" gives four parts, of which only three are shown below.
				string[] titleSection = route.Title.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);

				// An empty title splits into a single empty string, so "NA" is written, and the
				// loop below still adds an empty run and a line break after it.
				if (titleSection.Length == 1 && titleSection[0] == "") {
					parag.Inlines.Add(new Run("NA"));
				}

				// Each title line is followed by a LineBreak, so the category text starts on its
				// own line.
				foreach (string str in titleSection.Take(3)) {
					parag.Inlines.Add(new Run(str));
					parag.Inlines.Add(new LineBreak());
				}

				// A display category of "NA" counts as no category and is left out.
				if (nw != null && route.Network.Category_ForDisplay != "NA") {
					parag.Inlines.Add(string.Format(Application.Current.TryFindResource("reporttextNetworkCategoryColon") as string, route.Network.Category_ForDisplay));
				}
			}

			// Without a network or scheme, the paragraph ends with just the title lines.
			if (nw == null || scheme == null) return parag;

			if (!scheme.HasNetworkOutput) return parag;

			if (route.Network.Category_ForDisplay != "NA") {
				parag.Inlines.Add(new LineBreak());
			}

			NetworkOutput nwOutput = scheme.NetworkOutput;

			// The cycle-time text is written only for output reports on networks with at least one
			// site in the signal offset output.
			if (nw.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 && !isInputReport) {
				parag.Inlines.Add(new Run(getCycleTimeOptionStrCCGForAssignScheme(scheme, nw, false)));

				if (nwOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated) {

					// When several sites are flagged Critical_in_network == 1, only the first in
					// sorted order is named.
					NetworkSite nSite = nw.SortedSignalNetworkSites.Where(s => s.SiteOutputset.CurrentOutputSequence.Critical_in_network == 1).FirstOrDefault();

					if (nSite != null) {

						NetworkCCG nCCG = nSite.NetworkCCG;

						parag.Inlines.Add(new LineBreak());
						// The two placeholders get the CCG's ID and name when the site belongs to
						// a CCG, and otherwise the site's intersection ID and name.
						parag.Inlines.Add(new Run(string.Format(Application.Current.TryFindResource("reportHeaderOutputNetworkCycleTimeProgramCalc") as string, nCCG == null ? nSite.Site.Intersectionid : nCCG.NetworkCCGID, nCCG == null ? nSite.Name : nCCG.Name)));
					}
				}
			} else if (nw.NetworkCCGs.Count == 1 && nw.SortedSignalNetworkSites_NotInCCG.Count() == 0) {
				// This is reached for input reports, or when no site is in the offset output, and
				// only when the network has exactly one CCG and no signal site outside it.
				parag.Inlines.Add(new Run(getCCGAnalysisMessage(nw.NetworkCCGs.FirstOrDefault(), isInputReport)));
			}

			// Scenario details always come last, after any cycle-time or CCG text.
			AddAssignScenarioInfo(parag, scheme);

			return parag;
		}

		/// <summary>
		/// Add provided Route report sub-title information for a single route to the paragraph
		/// </summary>
		/// <param name="route"></param>
		/// <param name="parag"></param>
		/// <param name="isInputReport"></param>
		public static Paragraph AddRouteSubtitleInfo(Route route, Paragraph parag, bool isInputReport) {
			parag.Inlines.Clear();

			parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
			parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as System.Windows.Media.Brush;
			parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

			Network nw = route.Network;

			if (route != null && route.Title != null) {

				string[] titleSection = route.Title.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);

				if (titleSection.Length == 1 && titleSection[0] == "") {
					parag.Inlines.Add(new Run("NA"));
				}

				foreach (string str in titleSection.Take(3)) {
					parag.Inlines.Add(new Run(str));
					parag.Inlines.Add(new LineBreak());
				}

				if (nw != null && route.Network.Category_ForDisplay != "NA") {
					parag.Inlines.Add(string.Format(Application.Current.TryFindResource("reporttextNetworkCategoryColon") as string, route.Network.Category_ForDisplay));
				}
			}

			if (nw == null) return parag;

			// Unlike the scheme overload, output presence is taken from the network itself.
			if (!nw.HasNetworkOutput) return parag;

			if (route.Network.Category_ForDisplay != "NA") {
				parag.Inlines.Add(new LineBreak());
			}

			if (nw.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 && !isInputReport) {
				parag.Inlines.Add(new Run(getCycleTimeOptionStrCCG(nw, false)));

				if (nw.NetworkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated) {

					NetworkSite nSite = nw.SortedSignalNetworkSites.Where(s => s.SiteOutputset.CurrentOutputSequence.Critical_in_network == 1).FirstOrDefault();

					if (nSite != null) {

						NetworkCCG nCCG = nSite.NetworkCCG;

						parag.Inlines.Add(new LineBreak());
						parag.Inlines.Add(new Run(string.Format(Application.Current.TryFindResource("reportHeaderOutputNetworkCycleTimeProgramCalc") as string, nCCG == null ? nSite.Site.Intersectionid : nCCG.NetworkCCGID, nCCG == null ? nSite.Name : nCCG.Name)));
					}
				}
			} else if (nw.NetworkCCGs.Count == 1 && nw.SortedSignalNetworkSites_NotInCCG.Count() == 0) {
				parag.Inlines.Add(new Run(getCCGAnalysisMessage(nw.NetworkCCGs.FirstOrDefault(), isInputReport)));
			}

			// A network linked to an AssignScheme shows that scheme's scenario details; otherwise
			// it shows the network's own scenario.
			if (nw.AssignScheme != null) {
				AddAssignScenarioInfo(parag, nw.AssignScheme);
			} else {
				AddNetworkScenarioInfo(parag, nw);
			}

			return parag;
		}

		/// <summary>
		/// Add the selected site scenario information of the site to the paragraph
		/// </summary>
		/// <param name="parag"></param>
		/// <param name="site"></param>
		private static void AddSiteScenarioInfo(Paragraph parag, Site site) {
			// A null paragraph or site, or no selected scenario, leaves the paragraph unchanged.
			if (parag == null || site == null) return;

			SiteScenario sc = site.SelectedSiteScenario;

			if (sc == null) return;

			// This gives a label such as "Site Scenario: 3 | Base".
			string lab = $"Site Scenario: {sc.ID}" + " | " + $"{sc.Name}";

			parag.Inlines.Add(new LineBreak());
			parag.Inlines.Add(new Run(lab) { FontWeight = FontWeights.Bold });

		}

		/// <summary>
		/// Add the selected network scenario and site scenario information of the network site to the paragraph
		/// </summary>
		/// <param name="parag"></param>
		/// <param name="nSite"></param>
		private static void AddNetworkSiteScenarioInfo(Paragraph parag, NetworkSite nSite) {
			if (parag == null || nSite == null) return;

			NetworkScenario sc = nSite.Network.SelectedNetworkScenario;

			if (sc == null) return;

			// The site scenario is looked up twice, once for its ID and once for its name, and
			// nine spaces separate the network part from the site part.
			string lab = $"Network Scenario: {sc.ID}" + " | " + $"{sc.Name}" + "         " + $"Site Scenario: {sc.GetSiteScenarioByNetworkSite(nSite).ID}" + " | " + $"{sc.GetSiteScenarioByNetworkSite(nSite).Name}";

			parag.Inlines.Add(new LineBreak());
			parag.Inlines.Add(new Run(lab) { FontWeight = FontWeights.Bold });

		}
	}
}
