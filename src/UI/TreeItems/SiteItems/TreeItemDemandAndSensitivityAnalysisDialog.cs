/*
 * Tree entry for the site demand and sensitivity analysis dialog: it takes its header from an
 * application resource, loads an SVG icon, and builds a new dialog on each CreateDialog call.
 */
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems {
	internal class TreeItemDemandAndSensitivityAnalysisDialog : TreeItemSiteBase, ITreeItemDialogBase {

		public TreeItemDemandAndSensitivityAnalysisDialog() {
			// If the resource key is missing or not a string, TryFindResource plus the as cast
			// leaves Header null.
			Header = Application.Current.TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			return new DemandAndSensitivityAnalysisDialog();
		}
	}	
}
