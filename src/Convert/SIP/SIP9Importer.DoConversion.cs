/*
 * Converts a version-9 SIP project file into a new SI project database, working only on temporary
 * copies of the source and target files. Sites are converted folder by folder, and each converted
 * site is recorded in a map from old site id to new site. Networks are converted afterwards
 * because they rely on that map, and late start and early cut-off data are copied last. A failure
 * on one site or network is rolled back and reported through OnConversionError, and the conversion
 * carries on. The finally block copies the temporary target to ConvertedFilename and then raises
 * OnConversionComplete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Convert.SIP.DataV9;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {

        #region  Public methods 

        public void DoConversion()
        {

            // Despite its name, this becomes true only when at least one segment site was skipped,
            // and it then adds the segment-site message to the completion event.
            bool completedSuccessfully = false;
            // Set by every failure reported below, so the completion tells a failed conversion.
            bool errorMet = false;

            // The outer try/finally lets cleanup, the copy to the converted file and the
            // completion event run even after the inner catch has reported a failure.
            try {
                try {

                    // Each conversion starts with an empty map in this field.
                    _oldNewModelSignature = new Dictionary<string, string>();

                    _tempSourceFilename = Path.GetTempFileName();
                    // Overwrite is needed because Path.GetTempFileName has already created an
                    // empty file under that name.
                    File.Copy(_importer.SourceFilename, _tempSourceFilename, true);

                    bool sourceIsReadOnly = (File.GetAttributes(_tempSourceFilename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    // A read-only copy has its attributes replaced with Archive alone, which
                    // clears the read-only flag before the copy is opened and later deleted.
                    if (sourceIsReadOnly) {
                        File.SetAttributes(_tempSourceFilename, FileAttributes.Archive);
                    }

                    _tempTargetFilename = Path.GetTempFileName();
                    // Each database is held in a local for disposal and in a field; both using
                    // blocks end before the finally copies the target file.
                    using (SIProjectDB newDB = _newDB = SIProjectDB.CreateAndOpenSIProjectDB(_tempTargetFilename)) {               // To ensure that there is no lock left on the file
                        using (AlroVex.SI.Convert.SIP.DataV9.SIP9DB oldDB = _oldDB = SIP9DB.OpenSIProjectDB(_tempSourceFilename)) {

                            AlroVex.SI.Convert.SIP.DataV9.Project oldSipProject = _oldDB.CurrentProject;
                            _newDB.CreateSIProject(oldSipProject.Name);
                            AlroVex.SI.Data.Project newSipProject = _newDB.CurrentProject;

                            bool hasFolders = oldSipProject.SiteFolders.Any();
                            // The new project's site folders are cleared only when the old project
                            // has folders of its own; otherwise the new project keeps its folders.
                            if (hasFolders) {
                                foreach (AlroVex.SI.Data.SiteFolder folder in newSipProject.SiteFolders) {
                                    newSipProject.DeleteSiteFolder(folder);
                                }
                            }

                            bool hasNetworkFolders = oldSipProject.NetworkFolders.Any();
                            if (hasNetworkFolders) {
                                foreach (AlroVex.SI.Data.NetworkFolder folder in newSipProject.NetworkFolders) {
                                    newSipProject.DeleteNetworkFolder(folder);
                                }
                            }

                            // Progress is counted in site units with a 0.2 lead-in, plus 0.2 more
                            // when networks exist: with 10 sites and networks, nTotal is 10.4, so
                            // the first site reports 0.2/10.4*100 ≈ 1.9% and the network step
                            // reports 10.2/10.4*100 ≈ 98.1%.
                            double progress = 0.2;
                            int nSite = 0;
                            int totalSites = oldSipProject.Sites.Count;
                            double nTotal = progress + totalSites;
                            Dictionary<int, AlroVex.SI.Data.Site> newSiteDictionary = new Dictionary<int, AlroVex.SI.Data.Site>();
                            bool networksExist = oldSipProject.Networks.Any();
                            if (networksExist) {
                                nTotal += 0.2;
                            }

                            List<AlroVex.SI.Convert.SIP.DataV9.Site> segmentSites = new List<AlroVex.SI.Convert.SIP.DataV9.Site>();
                            foreach (AlroVex.SI.Convert.SIP.DataV9.SiteFolder oldSiteObj in oldSipProject.SortedSiteFolders) {
                                AlroVex.SI.Data.SiteFolder newSiteFolder = new AlroVex.SI.Data.SiteFolder();
                                // Position takes the current folder count before the add, so
                                // folders are numbered 0, 1, 2… in sorted order; the copy then
                                // excludes ids and Position so this numbering is not overwritten.
                                newSiteFolder.Position = newSipProject.SiteFolders.Count();
                                newSipProject.AddSiteFolder(newSiteFolder);
                                ObjectReflector.CopySIDataClassToClass(oldSiteObj, newSiteFolder, false, "SiteFolder_id", "Project_id", "Position");
                                foreach (AlroVex.SI.Convert.SIP.DataV9.Site oldSite in oldSiteObj.SortedSites) {
                                    nSite++;
                                    // Sites meeting this condition are only collected, never
                                    // converted, and any network that uses one is skipped below.
                                    bool isSegmentSite = oldSite.Sitetype == 2 && (oldSite.Spare_int_2 == 1 || oldSite.Spare_int_2 == 2);   // Segment sites are not converted
                                    if (!isSegmentSite) {
                                        _importer.OnConversionProgress(new SipConversionProgressEventArgs((progress / nTotal) * 100, nSite, totalSites, oldSite.Name, SipConversionProgressMsgTypes.Site));
                                        AlroVex.SI.Data.Site newSite = new AlroVex.SI.Data.Site();
                                        try {
                                            newSite.Name = oldSite.Name;
                                            newSite.Position = newSiteFolder.Sites.Count();
                                            // The site is attached before ConvertSite runs, but
                                            // its map entry is written only after ConvertSite
                                            // succeeds, so a failed site never appears in
                                            // newSiteDictionary.
                                            newSiteFolder.AddSite(newSite);
                                            ConvertSite(oldSite, newSite);
                                            newSiteDictionary[oldSite.Site_id] = newSite;
                                        } catch (Exception ex) {
                                            try {
                                                // Removes the partly converted site; if removal
                                                // fails, that failure is ignored and only the
                                                // conversion error is reported before moving on to
                                                // the next site.
                                                newSipProject.DeleteSite(newSite);
                                            } catch { }
                                            Exception exp = new Exception(string.Format("Fail to convert Site \"{0}\"{1}{1}{2}", oldSite.Name, Environment.NewLine, ex.Message));
                                            errorMet = true;
                                            _importer.OnConversionError(new System.ComponentModel.AsyncCompletedEventArgs(exp, false, null));
                                        }
                                    } else {
                                        segmentSites.Add(oldSite);
                                    }
                                    // Progress advances for segment sites too, so the count stays
                                    // in step with nSite and totalSites.
                                    progress += 1.0;
                                }
                            }

                            bool hasNetworks = oldSipProject.Networks.Any();
                            if (hasNetworks) {
                                // The whole network phase gets one progress report, shown as 1 of
                                // 1 and named after the first sorted network.
                                _importer.OnConversionProgress(new SipConversionProgressEventArgs((progress / nTotal) * 100, 1, 1, oldSipProject.SortedNetworks.First().Name, SipConversionProgressMsgTypes.Network));
                                foreach (AlroVex.SI.Convert.SIP.DataV9.NetworkFolder oldNetworkFolder in oldSipProject.SortedNetworkFolders) {
                                    AlroVex.SI.Data.NetworkFolder newNetworkFolder = new AlroVex.SI.Data.NetworkFolder();
                                    newNetworkFolder.Position = newSipProject.NetworkFolders.Count();
                                    newSipProject.AddNetworkFolder(newNetworkFolder);
                                    ObjectReflector.CopySIDataClassToClass(oldNetworkFolder, newNetworkFolder, false, "NetworkFolder_id", "Project_id", "Position");
                                    // Networks with any member that is a segment site are dropped
                                    // here without an error report.
                                    foreach (AlroVex.SI.Convert.SIP.DataV9.Network oldNetwork in oldNetworkFolder.SortedNetworks.Where(n => !n.NetworkSites.Any(ns => segmentSites.Any(s => s.Site_id == ns.Site_id)))) {
                                        AlroVex.SI.Data.Network newNetwork = new AlroVex.SI.Data.Network();
                                        try {
                                            foreach (AlroVex.SI.Convert.SIP.DataV9.NetworkSite oldNetworkSite in oldNetwork.NetworkSites) {
                                                // Every member site must have a converted
                                                // counterpart, so a network that uses a site that
                                                // failed above is rejected before it is added to the
                                                // folder.
                                                int siteId = oldNetworkSite.Site_id.Value;
                                                if (!newSiteDictionary.ContainsKey(siteId) || newSiteDictionary[siteId] == null) {
                                                    throw new Exception(string.Format("Site \"{0}\" has not been converted.", oldNetworkSite.Site.Name));
                                                }
                                            }
                                            // The name is made unique against every network
                                            // already in the new project, across all folders.
                                            newNetwork.Name = AlroVex.SI.Data.Project.GetNewUniqueName(oldNetwork.Name, newSipProject.AllNetworks.Select(n => n.Name).ToArray());
                                            newNetwork.Position = newNetworkFolder.Networks.Count();
                                            newNetworkFolder.AddNetwork(newNetwork);
                                            ConvertNetwork(oldNetwork, newNetwork, newSiteDictionary);
                                        } catch (Exception ex) {
                                            try {
                                                // Rollback goes through the importer, and its
                                                // failure is ignored so that the original error is
                                                // still the one reported.
                                                _importer.DeleteNetworkOnError(_newDB, newNetwork);
                                            } catch { }
                                            Exception exp = new Exception(string.Format("Fail to convert Network \"{0}\"{1}{1}{2}", oldNetwork.Name, Environment.NewLine, ex.Message));
                                            errorMet = true;
                                            _importer.OnConversionError(new System.ComponentModel.AsyncCompletedEventArgs(exp, false, null));
                                        }
                                    }
                                }
                            }

                            // Only sites whose Sitecontroltype is 0 are considered; segment sites
                            // and sites that failed have no map entry, so the lookup skips them.
                            foreach (AlroVex.SI.Convert.SIP.DataV9.Site oldSite in oldSipProject.SortedSiteFolders.SelectMany(f => f.SortedSites.Where(s => s.Sitecontroltype == 0))) {              // Caution: includes segment sites in imported models
                                if (newSiteDictionary.ContainsKey(oldSite.Site_id)) {
                                    AlroVex.SI.Data.Site newSite = newSiteDictionary[oldSite.Site_id];
                                    if (newSite != null) CopyLateStartEarlyCutOffDataToPhaseMov(oldSite, newSite);
                                }
                            }

                            newSipProject.UpdateModifiedInfo(); 
                            // Set only on this path, so an exception in the inner try leaves it
                            // false and the segment-site message is not shown.
                            completedSuccessfully = segmentSites.Count > 0;
                            _newDB.Save(null);
                        }
                    }
                } catch (Exception ex) {
                    try {
                        // Tries to save whatever was converted before the failure; an error from
                        // this save is ignored and the original exception is reported instead.
                        _newDB.Save(null);
                    }
                    catch { }
                    errorMet = true;
                    _importer.OnConversionError(new System.ComponentModel.AsyncCompletedEventArgs(ex, false, null));
                }
            } finally {

                // Even if cancelled or it failed at some point, at this stage the converted file represents as much of the 
                // source file as we can convert, so we call the complete method.

                try {
                    // The temporary source copy is removed in every case, and a failure to delete
                    // it is ignored.
                    File.Delete(_tempSourceFilename);
                } catch { }
                // The temporary target is copied only once its name has been set; a failed copy is
                // reported, but the completion event is still raised.
                bool mayDeleteTargetFile = !string.IsNullOrEmpty(_tempTargetFilename);
                if (mayDeleteTargetFile) {
                    try {
                        File.Copy(_tempTargetFilename, _importer.ConvertedFilename, true);
                    } catch (Exception ex) {
                        errorMet = true;
                        _importer.OnConversionError(new System.ComponentModel.AsyncCompletedEventArgs(ex, false, null));
                    }
                    try {
                        File.Delete(_tempTargetFilename);
                    } catch { }
                }

                // Error reflects every failure reported above, including a failure to copy the
                // target file.
                SipConversionCompleteEventArgs e = new SipConversionCompleteEventArgs { IsSipFile = true, Error = errorMet };
                bool segmentSitesWereCreated = completedSuccessfully;
                if (segmentSitesWereCreated) {
                    e.Message = SIResourceManager.GetStringResource("stringSipConversionOfSegmentSites");
                }
                _importer.OnConversionComplete(e);
            }
        }

        #endregion

    }
}
