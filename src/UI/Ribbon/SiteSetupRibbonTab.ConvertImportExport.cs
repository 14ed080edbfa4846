/*
 * Handles three ribbon commands for sites: when converting selected sites to another intersection
 * type is enabled, importing sites from another project file, and exporting the selected sites
 * into a new project file. Export runs in stages: a save dialog picks the target path, a fresh
 * project database is created at a temp file, a SiteImporter copies the sites into it in the
 * background, and its completion callback saves the database to the chosen path, disposes it and
 * deletes the temp file. The callback is registered before the background import starts. The
 * handlers share the main window's tree selection, the open Project and the user options.
 */
namespace AlroVex.SI.UI.Ribbon
{
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'SiteSetupRibbonTab.Database' is unsupported on: 'windows'

    using AlroVex.GUIResources;
    using AlroVex.GUIResources.Classes;
    using AlroVex.SI.Data;
    using AlroVex.SI.Mapping;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Windows;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BlockTuple = System.ValueTuple<System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Site>, AlroVex.SI.Data.enumImportOptions>;

    /// <summary>
    /// The site setup ribbon class
    /// </summary>
    public partial class SiteSetupRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// The parameter must be an object array with the target type first and, optionally, a
        /// major-road orientation second. The command is enabled when any selected site sets flag
        /// under the per-type rules below, or when SitesToConvert returns at least one site.
        /// </summary>
        private void commandSiteConvert_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A selected folder disables the command even if sites are selected alongside it.
            if (MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>().Any())
            {
                e.CanExecute = false;
                return;
            }

            if (!CheckSiteCanExecute(null))
            {
                e.CanExecute = false;
                return;
            }

            var parameters = e.Parameter as object[];
            var siteType = (enumSIIntersectionTypes)parameters[0];
            // With a one-element array the orientation is null, and the PB rule then reads it
            // through GetValueOrDefault as the enum's zero value.
            var selectedMajorRoadOrientation = parameters.Length > 1 ? (enumSIRoadOrientation?)parameters[1] : null;

            // Segment, SPUI and freeway sites are dropped before any rule runs, so a selection
            // made only of them never sets flag and leaves the result to SitesToConvert.
            var selectedSites = GetSelectedSitesForInput(s => !(s.IsSegment || s.IsSPUI || s.IsFreeway)).ToList();

            bool flag = false;
            foreach (var site in selectedSites)
            {
                // The site's type is compared as an int against enumSIIntersectionTypes values, so
                // a rule only matches when those numeric values line up.
                int currentSitetype = (int)site.Sitetype;

                // Each rule looks only at the current site's type. For example, with target MCUD
                // and a selected R2X2 site, R2X2 is not MCUDC, so flag becomes true and the
                // command is enabled whatever SitesToConvert returns.
                switch (siteType)
                {
                    case (enumSIIntersectionTypes.CR4L):
                        {
                            if (currentSitetype == (int)enumSIIntersectionTypes.R2X2)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.DDI):
                        {
                            if (currentSitetype == (int)enumSIIntersectionTypes.R2X2)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.RCUT):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.R2X2)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.MCUDC):
                        {
                            if (currentSitetype == (int)enumSIIntersectionTypes.MCUD || currentSitetype == (int)enumSIIntersectionTypes.R2X2)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.MCUD):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.MCUDC)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.TCT):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.CR2L)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.CTFL):
                        {
                            if (currentSitetype == (int)enumSIIntersectionTypes.CR2L)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.QR):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.R2X2)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.CFI):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.CR2L)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.SPUI):
                        {
                            if (currentSitetype == (int)enumSIIntersectionTypes.RCUT)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.TDI):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.TCT)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.TUDI):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.TCT)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.GSD):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.MCUD)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.SSDI):
                        {
                            // For SSDI, flag stays false only when the site is already SSDI or
                            // CFI.
                            if (currentSitetype != (int)enumSIIntersectionTypes.SSDI && currentSitetype != (int)enumSIIntersectionTypes.CFI)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.PB):
                        {
                            // This test scans the whole selection, not just the current site, so
                            // it gives the same answer on every pass. Flag is set when no selected
                            // site has non-zero flares on both of the legs matched by orientation.
                            var isMajorRoadsApproaching = selectedSites.Any(t =>
                            {
                                {
                                    // The flare of a leg is its roundabout flare length (read
                                    // without adding roundabout data to the leg). A missing leg
                                    // counts as flare 0 through the
                                    // null-conditional and null-coalescing operators, so a site
                                    // lacking either leg counts as not approaching.
                                    var leg1 = t.Legs.FirstOrDefault((Leg i) => ((int)i.Orientation == (int)selectedMajorRoadOrientation.GetValueOrDefault()));
                                    var leg2 = t.Legs.FirstOrDefault((Leg i) => ((int)i.Orientation == (int)selectedMajorRoadOrientation.GetValueOrDefault() + 4 % 8));
                                    return (leg1?.Leg_roundabouts.FirstOrDefault()?.Flare_length ?? 0) != 0 && (leg2?.Leg_roundabouts.FirstOrDefault()?.Flare_length ?? 0) != 0;
                                }
                            });

                            if (!isMajorRoadsApproaching)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.HOTSPUI):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.SPUI)
                            {
                                flag = true;
                            }

                            break;
                        }

                    case (enumSIIntersectionTypes.SEG4L):
                        {
                            if (currentSitetype != (int)enumSIIntersectionTypes.SEG3L)
                            {
                                flag = true;
                            }

                            break;
                        }

                    // The other target types follow the Convert handler's rules (below).
                    default:
                        // Target types with no case leave flag unchanged, so only SitesToConvert
                        // can enable them.
                        break;
                }
                // A break inside the switch leaves only the switch. This one ends the loop at the
                // first site that sets flag, because later sites cannot change the result.
                if (flag)
                {
                    break;
                }
            }

            // A type the Convert handler converts is enabled when it would convert a selected site.
            e.CanExecute = flag || SitesToConvert(siteType, selectedMajorRoadOrientation).Any();
        }

        /// <summary>
        /// Picks a single project file and passes its path to ImportFromProjectDialog; nothing
        /// happens if the picker is cancelled.
        /// </summary>
        private void commandProjectImportFromProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = false,
                Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string,
            };

            // ShowDialog returns a nullable bool, and null is treated like cancel.
            if (dialog.ShowDialog() ?? false)
            {
                // CurrentSiteFolder receives the current folder's name, or the literal "None" when
                // no folder is current.
                var win = new ImportFromProjectDialog
                {
                    ProjectFilename = dialog.FileName,
                    CurrentSiteFolder = MainWindow.siteProjectPane.CurrentFolder != null ? MainWindow.siteProjectPane.CurrentFolder.Name : "None",
                    Owner = MainWindow
                };
                win.ShowDialog();
            }
        }

        private void commandProjectImportFromProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs both a valid licence and an open project.
            e.CanExecute = CheckLicence() && Project != null;
        }

        private void commandProjectExportToProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the convert rules, no site type is filtered out here. An empty selection
            // returns before any dialog is shown.
            var selectedSites = GetSelectedSitesForInput().ToList();

            if (selectedSites.Count == 0)
            {
                return;
            }

            var dialog = new SaveFileDialog
            {
                OverwritePrompt = true,
                Filter = (TryFindResource("stringSaveFileDialogFilter") as string),
                Title = TryFindResource("stringExportSitesDialogTitle") as string
            };

            // The suggested name is "New Project" followed by the extension held in the
            // stringProjectFileExtension resource.
            dialog.FileName = "New Project" + base.TryFindResource("stringProjectFileExtension");

            var result = dialog.ShowDialog();
            if (!(result ?? false))
            {
                return;
            }

            var dialogFile = dialog.FileName;
            
            // Now create a new project database 
            var tempProjectFileName = TempFilesManager.AllocateTransitoryTempFile();
            var siteImporter = new SiteImporter();
            // The sites are written into this temporary database, not straight to the chosen path.
            var newProjectDatabase = SIProjectDB.CreateAndOpenSIProjectDB(tempProjectFileName);
            // The project is named after the chosen file without its extension, so a file named
            // Survey plus the extension yields a project named Survey.
            newProjectDatabase.CreateSIProject(Path.GetFileNameWithoutExtension(dialogFile));
            // The chosen path is kept on the project because the completion handler reads it as
            // the save target.
            newProjectDatabase.CurrentProject.OriginalProjectFileFullPath = dialogFile;

            // Registered before the import starts so the completion is not missed; the lambda
            // captures the new database for the handler.
            siteImporter.AddOnSiteImportedCompleted((s, args) => OnSiteExportCompleted(newProjectDatabase));

            siteImporter.TargetProject = newProjectDatabase.CurrentProject;
            // The import runs in the background, so this method returns before the export is
            // finished. NewFolders is passed as the import option.
            siteImporter.ImportSitesInBackground(new BlockTuple(selectedSites, enumImportOptions.NewFolders));
        }

        /// <summary>
        /// Runs when the background import completes. It saves the temporary database to the chosen
        /// path, releases it, removes the temp file and may show a confirmation.
        /// </summary>
        private void OnSiteExportCompleted(SIProjectDB database)
        {
            // Both values are read before Save and Dispose, so the temp file can still be deleted
            // after the database is released.
            var tempFileName = database.DatabaseFileName;
            var exportProjectName = database.CurrentProject.OriginalProjectFileFullPath;

            // Update Modified date & info
            database.CurrentProject.UpdateModifiedInfo();

            try
            {
                database.Save(exportProjectName);
            }
            catch
            {
                // Any save failure is replaced by an exception carrying the read-only message
                // formatted with the path, and the original exception is not kept. When this
                // throws, Dispose and the temp-file deletion do not run.
                throw new Exception(string.Format((TryFindResource("stringFormatProjectFileReadonlyMsg") as string), exportProjectName));
            }

            // The database is disposed before its temp file is deleted.
            database.Dispose();

            try
            {
                // A failed deletion is swallowed, so the temp file may be left behind without any
                // error reaching the user.
                TempFilesManager.DeleteTransitoryTempFile(tempFileName);
            }
            catch { }

            // The message appears only while the user option is on. The dialog offers just an OK
            // button.
            if (UserSettingsManager.UserOptions.Show_site_export_message)
            {
                var win = new DoNotShowAgainMsgDialog((TryFindResource("msgboxtextExportSitesCompleted") as string) + Environment.NewLine + exportProjectName)
                {
                    Owner = MainWindow,
                    ShowCancelButton = false,
                    ShowApplyButton = false,
                    ShowOKButton = true,
                    ShowYesButton = false,
                    ShowNoButton = false,
                    Title = (TryFindResource("msgboxtitleExportSitesCompleted") as string),
                    iconConfirm = { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg") }
                };

                win.ShowDialog();

                // The dialog's ShowConfirmationMsg value becomes the stored option, so the check
                // above reads the user's choice on later exports.
                UserSettingsManager.UserOptions.Show_site_export_message = win.ShowConfirmationMsg;
            }
        }

        private void commandProjectExportToProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export is enabled by the same site check that the convert command applies before its
            // type rules.
            e.CanExecute = CheckSiteCanExecute(null);
        }
    }

}
