/*
 * This MainWindow part sets the window caption from the open project, asks the document in every
 * open tab to refresh its licence category heading, and opens modal input dialogs for a site,
 * network, assignment scheme or route. Each dialog opener takes the same path: check the licence,
 * build the dialog from an enum id through a factory method, apply guards that can stop with a
 * warning, attach the model object and the main window as owner, and show it modally. After the
 * dialog closes, the opener clears its bindings and model reference and refocuses the active tab.
 * When there is no licence, a warning is shown instead, and an exception during creation or
 * showing becomes an error message.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Licensing;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow : Window
    {




        public void RefreshWindowTitle()
        {
            // The resource key is built by appending the integer value of the licence type, so a
            // type whose value is 2 gives the key enumSILicenseType_2.
            var dummy = TryFindResource("enumSILicenseType_" + (int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty));

            //Window title
            if (Project != null)
            {
                // With a project open, the caption starts with its name; a project named Demo
                // gives "Project: Demo  -  " followed by the product string, with two spaces on
                // each side of the dash.
                Title = string.Format("Project: {0}  -  {1}", Project.Name, EVMEVIK.SIApp.ProductString);
            }
            else
            {
                // With no project, the caption is only the product string.
                Title = string.Format("{0}", EVMEVIK.SIApp.ProductString);
            }
        }

        // Update the licence category title of every open tab

        public void RefreshLicenseCategoryTitle()
        {
            // Visits every item of every tab manager, so tabs in all tab groups are refreshed, not
            // just the selected one.
            foreach (TabManager tab in TabControlManager.AllTabManagers)
            {
                foreach (TabItemBase item in tab.AllTabItems)
                {
                    // The three detailed output tab item kinds are skipped and get no licence
                    // title refresh.
                    if (item is RouteSiteDetailedOutputTabItem ||
                        item is DetailedOutputTabItem ||
                        item is NetworkSiteDetailedOutputTabItem)
                    {
                        continue;
                    }

                    TabItemBase thisItem = item;

                    // A null entry fails all the type tests above, so it reaches this guard and is
                    // skipped here.
                    if (thisItem == null)
                    {
                        continue;
                    }

                    var thisDocument = thisItem;
                    // The document types are tested in this order, and only the first match is
                    // refreshed; the cast is needed because each base document class has its own
                    // updateLicenceCategoryTitle. A document of none of these types falls through
                    // to the tab item's own method.
                    if (thisDocument.DocumentViewer.Document is BaseSiteFlowDocument)
                    {
                        ((BaseSiteFlowDocument)(thisDocument.DocumentViewer.Document)).updateLicenceCategoryTitle();
                    }
                    else if (thisDocument.DocumentViewer.Document is BaseSite2FlowDocument)
                    {
                        ((BaseSite2FlowDocument)(thisDocument.DocumentViewer.Document)).updateLicenceCategoryTitle();

                    }
                    else if (thisDocument.DocumentViewer.Document is BaseNetwork2FlowDocument)
                    {
                        ((BaseNetwork2FlowDocument)(thisDocument.DocumentViewer.Document)).updateLicenceCategoryTitle();
                    }
                    else
                    {
                        thisDocument.updateLicenceCategoryTitle();
                    }

                }
            }
        }

        /// <summary>
        /// Opens the site dialog chosen by dialogID modally for the given site, provided the
        /// licence check passes.
        /// </summary>
        void ShowSiteInputDialog(Site site, enumInputDialogs dialogID)
        {
            MasterSiteBasedDialog window = null;

            try
            {
                if (CheckLicence())
                {
                    window = CreateInputDialog(dialogID);

                    // Movement control data is reset only when it has not yet been initiated and
                    // the dialog is one of the three kinds that edit it, so those dialogs open on
                    // initialised data while other dialogs leave it untouched.
                    if (!site.IsMovControlDataInitiated)
                    {
                        if (window is PrioritiesDialog || window is PhasingTimingDialog || window is LaneMovementsDialog)
                        {
                            site.ResetMovControlData();
                        }
                    }

                    window.Site = site;
                    window.Owner = Application.Current.MainWindow;
                    // The flag is set false before ShowDialog, so it holds that value for as long
                    // as the dialog is open.
                    window.IsDialogProcessEnabled = false;
                    // ShowDialog blocks until the dialog closes, so the cleanup below runs only
                    // afterwards.
                    window.ShowDialog();

                    try
                    {
                        // Clearing command and data bindings and dropping the Site reference
                        // detaches the closed dialog from the model. Failures in this cleanup or
                        // in refocusing are swallowed, so they never reach the outer error
                        // message.
                        window.CommandBindings.Clear();
                        BindingOperations.ClearAllBindings(window);
                        window.Site = null;

                        // Focus the active tab. This helps make sure the keyboard shortcuts work.
                        TabItemBase curTab = TabControlManager.SelectedTabManager.ActiveTab;
                        if (curTab != null)
                        {
                            curTab.FocusOnContent();
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors here since they usually can't matter
                    }
                }
                else
                {
                    // Without a licence, no dialog is created and only a warning is shown.
                    ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                }
            }
            catch (Exception e)
            {
                // Covers dialog creation, the data reset and showing; the message is the exception
                // text.
                ShowErrorMessage(e.Message);
            }
        }

        void ShowNetworkInputDialog(Network network, enumNetworkInputDialogs param)
        {
            MasterNetworkBasedDialog window = null;

            try
            {
                if (CheckLicence())
                {
                    window = CreateNetworkInputDialog(param);

                    // A timing dialog is useless without signals, so an empty signal site list
                    // stops here with a warning. The dialog has been created but is never shown.
                    if (window is NetworkTimingDialog && !network.SortedSignalNetworkSites.Any())
                    {
                        ShowWarningMessage(TryFindResource("dialogtextNetworkTiming_NoSignals_Message") as string);
                        return;
                    }

                    // The same applies to route output options when the network has zero routes.
                    if (window is NetworkRouteOutputOptionsDialog && network.Routes.Count == 0)
                    {
                        ShowWarningMessage(TryFindResource("dialogtextRouteOptions_NoRoutes_Message") as string);
                        return;
                    }

                    // The network is attached only after both guards pass.
                    window.Network = network;
                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialog();


                    try
                    {
                        window.CommandBindings.Clear();
                        BindingOperations.ClearAllBindings(window);
                        window.Network = null;

                        // Focus the active tab. This helps make sure the keyboard shortcuts work.
                        TabItemBase curTab = TabControlManager.SelectedTabManager.ActiveTab;
                        if (curTab != null)
                        {
                            curTab.FocusOnContent();
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors here since they usually can't matter
                    }

                    return;
                }
                else
                {
                    ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
            }
        }


        /// <summary>
        /// Opens an assignment dialog working on the network's AssignScheme rather than on the
        /// network itself.
        /// </summary>
        void ShowAssignInputDialog(Network network, enumAssignInputDialogs param)
        {
            MasterAssignBasedDialog window = null;

            try
            {
                if (CheckLicence())
                {
                    window = CreateAssignInputDialog(param);
                    window.AssignScheme = network.AssignScheme;
                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialog();

                    try
                    {
                        window.CommandBindings.Clear();
                        BindingOperations.ClearAllBindings(window);
                        // Cleanup clears SelectedNetwork, not AssignScheme.
                        window.SelectedNetwork = null;

                        // Focus the active tab. This helps make sure the keyboard shortcuts work.
                        TabItemBase curTab = TabControlManager.SelectedTabManager.ActiveTab;
                        if (curTab != null)
                        {
                            curTab.FocusOnContent();
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors here since they usually can't matter
                    }

                    return;
                }
                else
                {
                    ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
            }
        }

        /// <summary>
        /// Opens the route dialog chosen by param; the factory also receives the route.
        /// </summary>
        void ShowRouteInputDialog(Route route, enumRouteInputDialogs param)
        {
            MasterRouteBasedDialog window = null;

            try
            {
                if (CheckLicence())
                {
                    window = CreateRouteInputDialog(param, route);

                    // The factory may return null, and then nothing is shown and no warning is
                    // given.
                    if (window == null)
                    {
                        return;
                    }

                    // The configuration window is refused only when all four hold: it is that
                    // window, the network has output, the route is in the signal offset
                    // calculation, and SignalOffsetOption is 0. If any one is false, the dialog
                    // opens.
                    if (window is RouteConfigurationWindow &&
                        route.Network.HasNetworkOutput &&
                        route.IsIncludedInSignalOffsetCal &&
                        route.Network.SignalOffsetOption == 0)
                    {
                        showDeleteRouteWarningMessage(TryFindResource("dialogtextRouteConfiguration_CantOpenMessage") as string);
                        return;
                    }

                    // The route is attached only after the guard, so a refused dialog never holds
                    // it.
                    window.Route = route;
                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialog();

                    try
                    {
                        window.CommandBindings.Clear();
                        BindingOperations.ClearAllBindings(window);
                        window.Route = null;

                        // Focus the active tab. This helps make sure the keyboard shortcuts work.
                        TabItemBase curTab = TabControlManager.SelectedTabManager.ActiveTab;
                        if (curTab != null)
                        {
                            curTab.FocusOnContent();
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors here since they usually can't matter
                    }

                    return;
                }
                else
                {
                    ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
            }
        }





    }



}
