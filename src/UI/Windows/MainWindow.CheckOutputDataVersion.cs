/*
 * Checks at startup whether any stored output was generated by a different application version
 * and, if so, warns the user once per session. A background thread waits briefly, then hands all
 * the work to the UI dispatcher, because the resource lookup and the modal dialog need the UI
 * thread. The version of each site's most recent output set and each network output is compared
 * with the current version. The two flags from both loops together pick one of three messages. The
 * user options flag is read before the check and overwritten with the dialog's answer afterwards.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Windows;

#nullable enable

public partial class MainWindow: Window
{
    /// <summary>
    /// Checks if output data was generated in older versions.
    /// </summary>
    private void CheckOutputDataVersion()
    {
        new Thread
        (
            new ThreadStart
            (
                delegate
                {
                    Thread.Sleep(200); // Allow other startup activities to run first

                    // Invoke blocks the worker thread until this lambda, including the modal
                    // dialog, has finished.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Any exception is discarded, so a failure simply means no message is
                        // shown.
                        try
                        {
                            // A false flag, possibly set by this method on an earlier run, skips
                            // the whole check.
                            if (!UserSettingsManager.UserOptions.Show_outputdata_diff_version_message)
                                return;

                            bool existOlderData = false;
                            bool existNewerData = false;

                            // Sites without output are skipped; a negative comparison marks older
                            // data, a positive one newer, and zero changes neither flag.
                            foreach (Site site in Project.AllSites.Where(s => s.Outputset_Mostrecent != null))
                            {
                                int result = Project.CompareProcessedVersion(site.Outputset_Mostrecent.GeneratedByVersion, EVMEVIK.SIApp.CurrentVersion);
                                if (result < 0)
                                    existOlderData = true;
                                else if (result > 0)
                                    existNewerData = true;
                            }

                            // Flags accumulate across both loops, so an older site output plus a
                            // newer network output selects the combined earlier-and-later message.
                            foreach (Network network in Project.AllNetworks.Where(n => n.NetworkOutput != null))
                            {
                                int result = Project.CompareProcessedVersion(network.NetworkOutput.GeneratedByVersion, EVMEVIK.SIApp.CurrentVersion);
                                if (result < 0)
                                    existOlderData = true;
                                else if (result > 0)
                                    existNewerData = true;
                            }

                            string? message;
                            if (existOlderData && existNewerData)
                                message = TryFindResource("msgboxtextOutputDataByEarlierAndLaterVersionWarning") as string;
                            else if (existOlderData)
                                message = TryFindResource("msgboxtextOutputDataByEarlierVersionWarning") as string;
                            else if (existNewerData)
                                message = TryFindResource("msgboxtextOutputDataByLaterVersionWarning") as string;
                            else
                                message = null;

                            // Covers both the no-difference case and a resource key that is
                            // missing or not a string.
                            if (string.IsNullOrEmpty(message))
                                return;

                            DoNotShowAgainMsgDialog dialog = new DoNotShowAgainMsgDialog(message);
                            dialog.ShowYesButton = false;
                            dialog.ShowNoButton = false;
                            dialog.ShowOKButton = true;
                            dialog.IconVisibility = Visibility.Collapsed;
                            dialog.Title = "";
                            dialog.Owner = this;
                            dialog.ShowDialog();
                            // The dialog's ShowConfirmationMsg replaces the option, so a false
                            // value suppresses the check on later runs.
                            UserSettingsManager.UserOptions.Show_outputdata_diff_version_message = dialog.ShowConfirmationMsg;
                        }
                        catch
                        {
                        }
                    }));
                }
            )
        )
        {
            Name = "Thread-CheckOutputDataVersion",
            Priority = ThreadPriority.Normal
        }.Start();
    }
}
