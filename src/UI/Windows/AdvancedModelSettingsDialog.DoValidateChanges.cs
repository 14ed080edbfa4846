/*
 * Validates the advanced model settings for the current site and, once they pass, applies queued
 * changes to all sites. It stops at the first failing check, shows a message from the resources
 * and returns false. When every check passes, it hands the entries held in three collections to
 * their all-sites apply methods and empties those collections. If the site's cost unit differs
 * from the one stored at the last successful validation, it rebuilds matching report tabs in every
 * tab manager of the main window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for AdvancedModelSettingsDialog.xaml
	/// </summary>
	public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog
	{
        protected override bool DoValidateChanges()
		{
			// Input errors stop validation before any rule below is checked or any change is
			// applied.
			if (HasInputError(this))
				return false;

			// The full-utilisation value must be strictly greater than the minimum length, so
			// equal values such as 50 and 50 are rejected.
			if (Site.SiteModelParameter.Down_SL_Full_Util <= Site.SiteModelParameter.Down_SL_Min_Len)
			{
				showErrorMessage(string.Format(TryFindResource("msgboxtextDistanceFullLaneUtilError") as string));
				return false;
			}

            // Here and in the next check, a maximum equal to its minimum passes; only a maximum
            // below its minimum fails.
            if (Site.ModelSetting.Platoon_disp_factor_max < Site.ModelSetting.Platoon_disp_factor_min)
            {
				 showErrorMessage(string.Format(TryFindResource("msgboxtextPlatoonDispersionFactorError") as string));
				 return false;
			}

			if (Site.ModelSetting.Platoon_disp_distance_max < Site.ModelSetting.Platoon_disp_distance_min)
            {
				 showErrorMessage(string.Format(TryFindResource("msgboxtextPlatoonDispersionDistanceError") as string));
				 return false;
			}

            if (allSitesList != null)
                foreach (var key in allSitesList.Keys)
                {
	                // An entry is tested as IAllSitesCost first, so an entry that also implements
	                // IAllSitesModelParameter gets only the cost apply.
	                if (allSitesList[key] is IAllSitesCost)
		                (allSitesList[key] as IAllSitesCost).ApplyToAllSitesCost(key);
	                else if (allSitesList[key] is IAllSitesModelParameter)
		                (allSitesList[key] as IAllSitesModelParameter).ApplyToAllSitesModelParameter(key);
                }

            if (allSitesListForCombobox != null)
                foreach (var key in allSitesListForCombobox.Keys)
                    if (allSitesListForCombobox[key] is IAllSitesModelParameter)
                        (allSitesListForCombobox[key] as IAllSitesModelParameter).ApplyToAllSitesModelParameter(key);

            if (allSitesListForCheckbox != null)
                foreach (var key in allSitesListForCheckbox.Keys)
                    if (allSitesListForCheckbox[key] is IAllSitesModelParameter)
                        (allSitesListForCheckbox[key] as IAllSitesModelParameter).ApplyToAllSitesModelParameter(key);

            allSitesListForCheckbox.Clear();
            allSitesList.Clear();
            allSitesListForCombobox.Clear();

            var tabControls = (Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers;

			// Runs only when the cost unit has changed since the previous successful validation.
			if (_previousCostUnit != Site.Costunit)
			{
				foreach (var di in tabControls)
				{
					// Picks standard report tabs of this project with report ID 202 or 302 whose
					// network or route contains this site.
					var standardReports = di.TryGetTabs<StandardReportTabItem>(t => t.Project == Site.Project
						&& (t.ReportID == 202 || t.ReportID == 302)
						&& ((t.Network != null && t.Network.NetworkSites.Select(s => s.Site).Contains(Site))
						|| (t.Route != null && t.Route.RouteNwSites.Select(s => s.NetworkSite.Site).Contains(Site))));

					// Picks user report tabs of this project whose template has any of four
					// fragment IDs and whose networks or routes contain this site.
					var userReports = di.TryGetTabs<UserReportTabItem>(t => t.Project == Site.Project
						&& (t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20201)
						|| t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20202)
						|| t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30201)
						|| t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30202))
						&& ((t.Networks != null && t.Networks.SelectMany(n => n.NetworkSites).Select(a => a.Site).ToList().Contains(Site))
						|| (t.Routes != null && t.Routes.SelectMany(r => r.RouteNwSites).Select(s => s.NetworkSite.Site).Contains(Site))));

					// Dispatcher.Invoke runs each rebuild synchronously on the UI thread, one
					// report after another.
					foreach (var report in standardReports)
						Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => report.CreateReport()));

					foreach (var report in userReports)
						Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => report.CreateReport()));
				}
            }

            // Stores the current cost unit so the next validation rebuilds reports only if it
            // changes again.
            _previousCostUnit = Site.Costunit;
			return true;
		}
	}

}
