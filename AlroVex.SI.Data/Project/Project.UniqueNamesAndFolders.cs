using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Project
    {
        #region Names and IDs

        /// <summary>
        /// baseName itself when no existing name matches it (ignoring case); otherwise the first free
        /// name made of baseName without its trailing number and a higher number: "O-D Volume1"
        /// gives "O-D Volume2", and an empty baseName gives "1", "2", ...
        /// </summary>
        public static string GetNewUniqueName(string baseName, IEnumerable<string> existingNames)
        {
            baseName = baseName ?? string.Empty;
            var existing = new HashSet<string>((existingNames ?? Enumerable.Empty<string>()).Where(n => n != null), StringComparer.OrdinalIgnoreCase);
            if (baseName.Length > 0 && !existing.Contains(baseName))
                return baseName;

            int digits = baseName.Length - baseName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').Length;
            string stem = baseName.Substring(0, baseName.Length - digits);
            int number = digits > 0 && int.TryParse(baseName.Substring(stem.Length), out int n) ? n + 1 : 1;
            while (existing.Contains(stem + number.ToString(CultureInfo.InvariantCulture)))
                number++;
            return stem + number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A new ID for a copy of the object with the given ID. A numeric ID becomes the next free
        /// number above it (two more sites with ID 3 become 4 and 5); any other ID gets the separator
        /// and the first free number (two more copies of "A" become "A_1" and "A_2").
        /// </summary>
        public static string GetClonedUniqueName(string id, IEnumerable<string> existingIDs, enumSIIDSeparatorOptions separatorOption)
        {
            id = id ?? string.Empty;
            var existing = new HashSet<string>((existingIDs ?? Enumerable.Empty<string>()).Where(n => n != null), StringComparer.OrdinalIgnoreCase);
            if (id.Length == 0 || int.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                int number = id.Length == 0 ? 1 : int.Parse(id, CultureInfo.InvariantCulture) + 1;
                while (existing.Contains(number.ToString(CultureInfo.InvariantCulture)))
                    number++;
                return number.ToString(CultureInfo.InvariantCulture);
            }

            for (int number = 1; ; number++)
            {
                string candidate = AppendSuffix(id, number.ToString(CultureInfo.InvariantCulture), separatorOption);
                if (!existing.Contains(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// As GetClonedUniqueName, with a letter instead of a number: "A" gives "A_a", "A_b", ...,
        /// then "A_aa".
        /// </summary>
        public static string GetClonedUniqueNameWithLetterSuffix(string id, IEnumerable<string> existingIDs, enumSIIDSeparatorOptions separatorOption)
        {
            return GetClonedUniqueNameWithLetterSuffix(id, existingIDs, int.MaxValue, separatorOption);
        }

        /// <summary>
        /// As above; the ID is shortened where needed so that the result is at most maxLength
        /// characters long.
        /// </summary>
        public static string GetClonedUniqueNameWithLetterSuffix(string id, IEnumerable<string> existingIDs, int maxLength, enumSIIDSeparatorOptions separatorOption)
        {
            id = id ?? string.Empty;
            var existing = new HashSet<string>((existingIDs ?? Enumerable.Empty<string>()).Where(n => n != null), StringComparer.OrdinalIgnoreCase);
            for (int index = 0; ; index++)
            {
                string letters = string.Empty;
                for (int i = index; i >= 0; i = i / 26 - 1)
                    letters = (char)('a' + i % 26) + letters;
                string suffix = AppendSuffix(string.Empty, letters, separatorOption);
                string stem = id.Length + suffix.Length > maxLength ? id.Substring(0, Math.Max(0, maxLength - suffix.Length)) : id;
                string candidate = stem + suffix;
                if (!existing.Contains(candidate))
                    return candidate;
            }
        }

        private static string AppendSuffix(string id, string suffix, enumSIIDSeparatorOptions separatorOption)
        {
            switch (separatorOption)
            {
                case enumSIIDSeparatorOptions.Dash: return id + "-" + suffix;
                case enumSIIDSeparatorOptions.Space: return id + " (" + suffix + ")";
                case enumSIIDSeparatorOptions.Space_No_Brackets: return id + " " + suffix;
                case enumSIIDSeparatorOptions.Dot_: return id + "." + suffix;
                case enumSIIDSeparatorOptions.underscore: return id + "_" + suffix;
                default: return id + suffix;
            }
        }

        /// <summary>
        /// The name of a copy under the user's naming option: 0 keeps the name, 1 numbers it
        /// ("Site 2"), any other adds "Copy of".
        /// </summary>
        internal static string GetCopyName(string name, IEnumerable<string> existingNames, int namingSuffixOption)
        {
            switch (namingSuffixOption)
            {
                case 0: return name;
                case 1: return GetNewUniqueName(name, existingNames);
                default: return GetNewUniqueName("Copy of " + name, existingNames);
            }
        }

        /// <summary>
        /// The ID of a copy under the user's ID option: None keeps it, Letter adds a letter, any
        /// other numbers it.
        /// </summary>
        internal static string GetCopyID(string id, IEnumerable<string> existingIDs, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            switch ((enumSIIDSuffixOptions)idSuffixOption)
            {
                case enumSIIDSuffixOptions.None: return id;
                case enumSIIDSuffixOptions.Letter: return GetClonedUniqueNameWithLetterSuffix(id, existingIDs, separatorOption);
                default: return GetClonedUniqueName(id, existingIDs, separatorOption);
            }
        }

        /// <summary>
        /// The IDs of every site, network, assign volume bin and site volume bin of the project,
        /// keyed by the object.
        /// </summary>
        public Dictionary<object, string> GetAllIDs()
        {
            var ids = new Dictionary<object, string>();
            foreach (Site site in SortedSites)
                ids.Add(site, site.Intersectionid ?? string.Empty);
            foreach (Network network in SortedNetworks)
                ids.Add(network, network.NetworkID ?? string.Empty);
            foreach (AssignVolumeBin bin in SortedAssignVolumeBins)
                ids.Add(bin, bin.ID ?? string.Empty);
            foreach (SiteVolumeBin bin in SortedSiteVolumeBins)
                ids.Add(bin, bin.ID ?? string.Empty);
            return ids;
        }

        /// <summary>
        /// Gives each object of the dictionary (as GetAllIDs returns them) its new ID.
        /// </summary>
        public void ChangeUniqueIDs(Dictionary<object, string> ids)
        {
            foreach (var pair in ids)
            {
                switch (pair.Key)
                {
                    case Site site: site.Intersectionid = pair.Value; break;
                    case Network network: network.NetworkID = pair.Value; break;
                    case AssignVolumeBin assignBin: assignBin.ID = pair.Value; break;
                    case SiteVolumeBin siteBin: siteBin.ID = pair.Value; break;
                }
            }
        }

        /// <summary>
        /// Finds the objects whose ID an object of the same kind met before already has (sites,
        /// networks, the routes of each network, site and assign volume bins); with
        /// overwriteExistingIDs each gets a new ID of its own. Returns them with their former IDs.
        /// </summary>
        public Dictionary<object, string> GenerateUniqueIDs(bool overwriteExistingIDs)
        {
            var duplicates = new Dictionary<object, string>();
            MakeIDsUnique(SortedSites.ToList(), s => s.Intersectionid, (s, id) => s.Intersectionid = id, duplicates, overwriteExistingIDs);
            MakeIDsUnique(SortedNetworks.ToList(), n => n.NetworkID, (n, id) => n.NetworkID = id, duplicates, overwriteExistingIDs);
            foreach (Network network in SortedNetworks)
                MakeIDsUnique(network.Routes.OrderBy(r => r.Position).ToList(), r => r.RouteID, (r, id) => r.RouteID = id, duplicates, overwriteExistingIDs);
            MakeIDsUnique(SortedSiteVolumeBins.ToList(), b => b.ID, (b, id) => b.ID = id, duplicates, overwriteExistingIDs);
            MakeIDsUnique(SortedAssignVolumeBins.ToList(), b => b.ID, (b, id) => b.ID = id, duplicates, overwriteExistingIDs);
            return duplicates;
        }

        private static void MakeIDsUnique<T>(List<T> items, Func<T, string> getID, Action<T, string> setID, Dictionary<object, string> duplicates, bool overwrite)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (T item in items)
            {
                string id = getID(item) ?? string.Empty;
                if (used.Add(id))
                    continue;
                duplicates.Add(item, id);
                if (overwrite)
                {
                    string newID = GetClonedUniqueName(id, items.Select(getID).Concat(used), enumSIIDSeparatorOptions.underscore);
                    used.Add(newID);
                    setID(item, newID);
                }
            }
        }

        /// <summary>
        /// Compares the program version that made some outputs with another version: negative when
        /// it is earlier, positive when later, 0 when the same (or either is not a version).
        /// </summary>
        public int CompareProcessedVersion(string processedVersion, string version)
        {
            if (!Version.TryParse(processedVersion, out Version processed) || !Version.TryParse(version, out Version other))
                return 0;
            return processed.CompareTo(other);
        }

        #endregion

        #region Site folders and sites

        public SiteFolder AddNewSiteFolder(string name = null)
        {
            var folder = new SiteFolder
            {
                Name = name ?? GetNewUniqueName("Site Folder", SiteFolders.Select(f => f.Name)),
                Position = SiteFolders.Any() ? SiteFolders.Max(f => f.Position) + 1 : 0,
                IsExpanded = true
            };
            AddSiteFolder(folder);
            RaiseProjectEvent(enumSIProjectEventType.SiteFolderAdd, folder.Name, folder.Position, folder);
            return folder;
        }

        public void DeleteSiteFolder(SiteFolder folder)
        {
            int oldPosition = SortedSiteFolders.ToList().IndexOf(folder);
            foreach (Site site in folder.Sites.ToList())
                RemoveSite(site);
            SiteFolders.Remove(folder);
            Entity.SiteFolders.Remove(folder.Entity);
            folder.Entity.Project = null;
            RenumberPositions(SortedSiteFolders);
            SendPropertyChanged(nameof(SortedSiteFolders));
            RaiseProjectEvent(enumSIProjectEventType.SiteFolderDelete, folder.Name, oldPosition, folder);
        }

        public void MoveSiteFolder(SiteFolder folder, bool moveDown)
        {
            MoveInList(SortedSiteFolders.ToList(), folder, moveDown);
            SendPropertyChanged(nameof(SortedSiteFolders));
            RaiseProjectEvent(enumSIProjectEventType.SiteFolderMove, folder.Name, folder.Position, folder);
        }

        /// <summary>
        /// A new site of the given type with the model's defaults, added at the end of the folder
        /// (the first folder when none is given); a user model is kept with the project.
        /// </summary>
        public void AddNewSite(enumSIIntersectionTypes siteType, Model model, enumSIRoadOrientation? orientation, SiteFolder folder, int? numLegs)
        {
            if (model != null && model.Usermodel)
                AddUserModel(model);
            folder = folder ?? SortedSiteFolders.FirstOrDefault() ?? AddNewSiteFolder();
            string name = GetNewUniqueName("Site", AllSites.Select(s => s.Name));
            RaiseProjectEvent(enumSIProjectEventType.SiteAddStart, name, null, null);

            var site = new Site(siteType, model, orientation, numLegs);
            site.Name = name;
            site.Intersectionid = GetNewUniqueName(string.Empty, AllSites.Select(s => s.Intersectionid));
            site.IsNewCreated = true;
            PlaceSite(site, folder, null);
            RaiseProjectEvent(enumSIProjectEventType.SiteAdd, site.Name, site.Position, site);
        }

        /// <summary>
        /// Adds a site made elsewhere (a template, another project, a map) to the folder, taking
        /// its user model along and naming it by the user's options; a site without its priorities
        /// (as the templates' sites are) gets them as a new site does.
        /// </summary>
        public void AddExternalSite(Site site, Model model, int namingSuffixOption, SiteFolder folder, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            if (model != null && model.Usermodel)
                AddUserModel(model);
            folder = folder ?? SortedSiteFolders.FirstOrDefault() ?? AddNewSiteFolder();
            site.Name = GetCopyName(site.Name, AllSites.Select(s => s.Name), AllSites.Any(s => string.Equals(s.Name, site.Name, StringComparison.OrdinalIgnoreCase)) ? Math.Max(1, namingSuffixOption) : 0);
            if (AllSites.Any(s => string.Equals(s.Intersectionid, site.Intersectionid, StringComparison.OrdinalIgnoreCase)))
                site.Intersectionid = GetCopyID(site.Intersectionid, AllSites.Select(s => s.Intersectionid), idSuffixOption, separatorOption);
            if (!site.IsMovControlDataInitiated)
                site.ResetSitePrioritiesData();
            PlaceSite(site, folder, null);
            RaiseProjectEvent(enumSIProjectEventType.SiteAdd, site.Name, site.Position, site);
        }

        public void CloneSites(List<Site> sites, SiteFolder targetFolder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            Dictionary<int, SiteVolumeBin> bins = AllSiteVolumeBins.GroupBy(b => b.SiteVolumeBin_id).ToDictionary(g => g.Key, g => g.First());
            foreach (Site site in sites.OrderBy(s => s.SiteFolder?.Position).ThenBy(s => s.Position).ToList())
            {
                RaiseProjectEvent(enumSIProjectEventType.SiteCopyStart, site.Name, null, null);
                Site clone = site.Clone(bins);
                // The copy is in no network: it keeps no copy of the sequences of the site's groups.
                clone.DeleteSequences(clone.Sequences.Where(s => s.Entity.NetworkCCG != null).ToList());
                clone.Name = GetCopyName(site.Name, AllSites.Select(s => s.Name), Math.Max(1, namingSuffixOption));
                clone.Intersectionid = GetCopyID(site.Intersectionid, AllSites.Select(s => s.Intersectionid), idSuffixOption, separatorOption);
                clone.IsNewCreated = true;
                SiteFolder folder = targetFolder ?? site.SiteFolder;
                PlaceSite(clone, folder, newItemPlacementOption == 0 && folder == site.SiteFolder ? site : null);
                RaiseProjectEvent(enumSIProjectEventType.SiteCopy, clone.Name, clone.Position, clone);
            }
        }

        public void CloneSiteFolders(List<SiteFolder> folders, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            foreach (SiteFolder folder in folders.OrderBy(f => f.Position).ToList())
            {
                SiteFolder newFolder = AddNewSiteFolder(GetCopyName(folder.Name, SiteFolders.Select(f => f.Name), Math.Max(1, namingSuffixOption)));
                if (newItemPlacementOption == 0)
                {
                    List<SiteFolder> sorted = SortedSiteFolders.Where(f => f != newFolder).ToList();
                    sorted.Insert(sorted.IndexOf(folder) + 1, newFolder);
                    RenumberPositions(sorted);
                    SendPropertyChanged(nameof(SortedSiteFolders));
                }
                CloneSites(folder.SortedSites.ToList(), newFolder, namingSuffixOption, 1, idSuffixOption, separatorOption);
            }
        }

        /// <summary>
        /// Makes a site of the new type for each site: the legs (by orientation), names, settings and
        /// volumes of the old site are carried over; the old site stays.
        /// </summary>
        public void ConvertSites(List<Site> sites, enumSIIntersectionTypes newType, enumSIRoadOrientation? orientation, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            foreach (Site site in sites.ToList())
            {
                RaiseProjectEvent(enumSIProjectEventType.SiteConvertStart, site.Name, null, null);
                Site converted = site.ConvertTo(newType, orientation);
                converted.Name = GetCopyName(site.Name, AllSites.Select(s => s.Name), Math.Max(1, namingSuffixOption));
                converted.Intersectionid = GetCopyID(site.Intersectionid, AllSites.Select(s => s.Intersectionid), idSuffixOption, separatorOption);
                converted.IsNewCreated = true;
                PlaceSite(converted, site.SiteFolder, newItemPlacementOption == 0 ? site : null);
                RaiseProjectEvent(enumSIProjectEventType.SiteConvert, converted.Name, (int)newType, converted);
            }
        }

        public void DeleteSite(Site site)
        {
            SiteFolder folder = site.SiteFolder;
            int oldPosition = folder == null ? -1 : folder.SortedSites.ToList().IndexOf(site);
            RaiseProjectEvent(enumSIProjectEventType.SiteDeleteStart, site.Name, null, null);
            RemoveSite(site);
            if (folder != null)
                RenumberPositions(folder.SortedSites);
            RaiseProjectEvent(enumSIProjectEventType.SiteDelete, site.Name, oldPosition, folder);
        }

        private void RemoveSite(Site site)
        {
            site.SiteFolder?.RemoveSite(site);
            site.DetachFromProject(this);
        }

        public void MoveSite(Site site, bool moveDown)
        {
            if (site.SiteFolder != null)
            {
                MoveInList(site.SiteFolder.SortedSites.ToList(), site, moveDown);
                site.SiteFolder.NotifySortedSitesChanged();
                RaiseProjectEvent(enumSIProjectEventType.SiteFolderMove, site.SiteFolder.Name, site.Position, site.SiteFolder);
            }
        }

        public void MoveSitesToFolder(IEnumerable<Site> sites, SiteFolder folder)
        {
            foreach (Site site in sites.ToList())
            {
                if (site.SiteFolder == folder)
                    continue;
                SiteFolder oldFolder = site.SiteFolder;
                oldFolder?.RemoveSite(site);
                PlaceSite(site, folder, null);
                if (oldFolder != null)
                {
                    RenumberPositions(oldFolder.SortedSites);
                    oldFolder.NotifySortedSitesChanged();
                }
            }
            RaiseProjectEvent(enumSIProjectEventType.SiteFolderMove, folder?.Name, folder?.Position, folder);
        }

        /// <summary>
        /// Puts the site into the folder, after the given site or at the end.
        /// </summary>
        private void PlaceSite(Site site, SiteFolder folder, Site after)
        {
            List<Site> sorted = folder.SortedSites.Where(s => s != site).ToList();
            folder.AddSite(site);
            site.AttachToProject(this);
            int index = after != null && sorted.Contains(after) ? sorted.IndexOf(after) + 1 : sorted.Count;
            sorted.Insert(index, site);
            RenumberPositions(sorted);
            folder.NotifySortedSitesChanged();
        }

        /// <summary>
        /// Keeps the user model of a site or network with the project, once per model signature.
        /// </summary>
        public void AddUserModel(Model model)
        {
            if (model == null || Repository_model_customs.Any(r => r.Modelsignature == model.Signature))
                return;
            var repository = new Repository_model_custom(model);
            repository.Entity.Project = Entity;
            Entity.Repository_model_customs.Add(repository.Entity);
            Repository_model_customs.Add(repository);
        }

        #endregion

        #region Site volume store

        public SiteVolumeBinFolder AddNewSiteVolumeBinFolder(string name = null)
        {
            var folder = new SiteVolumeBinFolder
            {
                Name = name ?? GetNewUniqueName("Volume Folder", SiteVolumeBinFolders.Select(f => f.Name)),
                Position = SiteVolumeBinFolders.Any() ? SiteVolumeBinFolders.Max(f => f.Position) + 1 : 0,
                IsExpanded = true
            };
            folder._Project = this;
            folder.Entity.Project = Entity;
            Entity.SiteVolumeBinFolders.Add(folder.Entity);
            SiteVolumeBinFolders.Add(folder);
            NotifySortedSiteVolumeBinFoldersChanged();
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinFolderAdd, folder, folder.Position, folder);
            return folder;
        }

        public void DeleteSiteVolumeBinFolder(SiteVolumeBinFolder folder)
        {
            int oldPosition = SortedSiteVolumeBinFolders.ToList().IndexOf(folder);
            folder.DeleteVolumeBins(folder.VolumeBins.ToList());
            SiteVolumeBinFolders.Remove(folder);
            Entity.SiteVolumeBinFolders.Remove(folder.Entity);
            folder.Entity.Project = null;
            RenumberPositions(SortedSiteVolumeBinFolders);
            NotifySortedSiteVolumeBinFoldersChanged();
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinFolderDelete, folder.Name, oldPosition, folder);
        }

        public void MoveSiteVolumeBinFolder(SiteVolumeBinFolder folder, bool moveDown)
        {
            MoveInList(SortedSiteVolumeBinFolders.ToList(), folder, moveDown);
            NotifySortedSiteVolumeBinFoldersChanged();
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, folder.Name, folder.Position, folder);
        }

        public void MoveSiteVolumeBinsToFolder(IEnumerable<SiteVolumeBin> bins, SiteVolumeBinFolder folder)
        {
            foreach (SiteVolumeBin bin in bins.ToList())
            {
                SiteVolumeBinFolder oldFolder = bin.VolumeBinFolder;
                if (oldFolder == folder)
                    continue;
                oldFolder?.RemoveVolumeBin(bin);
                folder.AddVolumeBin(bin);
                oldFolder?.NotifySortedVolumeBinsChanged();
            }
            folder.NotifySortedVolumeBinsChanged();
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, folder.Name, folder.Position, folder);
        }

        public void CloneSiteVolumeBinFolders(List<SiteVolumeBinFolder> folders, enumSINamingSuffixOptions namingSuffixOption, enumSINewItemPlacementOptions newItemPlacementOption, enumSIIDSuffixOptions idSuffixOption, enumSIIDSeparatorOptions separatorOption = enumSIIDSeparatorOptions.None)
        {
            foreach (SiteVolumeBinFolder folder in folders.OrderBy(f => f.Position).ToList())
            {
                SiteVolumeBinFolder newFolder = AddNewSiteVolumeBinFolder(GetCopyName(folder.Name, SiteVolumeBinFolders.Select(f => f.Name), Math.Max(1, (int)namingSuffixOption)));
                foreach (SiteVolumeBin bin in folder.SortedVolumeBins.ToList())
                    newFolder.CloneVolumeBin(bin, namingSuffixOption, idSuffixOption, newItemPlacementOption, separatorOption);
            }
            NotifySortedSiteVolumeBinFoldersChanged();
        }

        public event EventHandler SiteVolumeBinImported;

        public void NotifySiteVolumeBinImported(SiteVolumeBin bin)
        {
            SiteVolumeBinImported?.Invoke(bin, EventArgs.Empty);
        }

        public void NotifySortedSiteVolumeBinFoldersChanged()
        {
            SendPropertyChanged(nameof(SortedSiteVolumeBinFolders));
        }

        /// <summary>
        /// The bins (or folders) selected in the volume store pane when a calculation started, so
        /// the pane can select them again afterwards.
        /// </summary>
        public List<object> OriginalSelectedSiteVolumeBinsOrFolders { get; } = new List<object>();

        public void SetOriginalSelectedSiteVolumeBinsOrFolders(SiteVolumeBin bin)
        {
            OriginalSelectedSiteVolumeBinsOrFolders.Clear();
            if (bin != null)
                OriginalSelectedSiteVolumeBinsOrFolders.Add(bin);
        }

        #endregion

        #region Assign volume store

        public AssignVolumeBinFolder AddNewAssignVolumeBinFolder(string name = null)
        {
            var folder = new AssignVolumeBinFolder
            {
                Name = name ?? GetNewUniqueName("Assign Volume Folder", AssignVolumeBinFolders.Select(f => f.Name)),
                Position = AssignVolumeBinFolders.Any() ? AssignVolumeBinFolders.Max(f => f.Position) + 1 : 0,
                IsExpanded = true
            };
            folder.Project = this;
            Entity.AssignVolumeBinFolders.Add(folder.Entity);
            AssignVolumeBinFolders.Add(folder);
            SendPropertyChanged(nameof(SortedAssignVolumeBinFolders));
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinFolderAdd, folder, folder.Position, folder);
            return folder;
        }

        public void DeleteAssignVolumeBinFolder(AssignVolumeBinFolder folder)
        {
            int oldPosition = SortedAssignVolumeBinFolders.ToList().IndexOf(folder);
            folder.DeleteVolumeBins(folder.VolumeBins.ToList());
            AssignVolumeBinFolders.Remove(folder);
            Entity.AssignVolumeBinFolders.Remove(folder.Entity);
            RenumberPositions(SortedAssignVolumeBinFolders);
            SendPropertyChanged(nameof(SortedAssignVolumeBinFolders));
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinFolderDelete, folder.Name, oldPosition, folder);
        }

        public void MoveAssignVolumeBinFolder(AssignVolumeBinFolder folder, bool moveDown)
        {
            MoveInList(SortedAssignVolumeBinFolders.ToList(), folder, moveDown);
            SendPropertyChanged(nameof(SortedAssignVolumeBinFolders));
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, folder.Name, folder.Position, folder);
        }

        public void MoveAssignVolumeBinsToFolder(IEnumerable<AssignVolumeBin> bins, AssignVolumeBinFolder folder)
        {
            foreach (AssignVolumeBin bin in bins.ToList())
            {
                AssignVolumeBinFolder oldFolder = bin.VolumeBinFolder;
                if (oldFolder == folder)
                    continue;
                folder.AddVolumeBin(bin);
                if (oldFolder != null)
                {
                    RenumberPositions(oldFolder.SortedVolumeBins);
                    oldFolder.NotifySortedVolumeBinsChanged();
                }
            }
            RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, folder?.Name, folder?.Position, folder);
        }

        public void CloneAssignVolumeBinFolders(List<AssignVolumeBinFolder> folders, enumSINamingSuffixOptions namingSuffixOption, enumSINewItemPlacementOptions newItemPlacementOption, enumSIIDSuffixOptions idSuffixOption, enumSIIDSeparatorOptions separatorOption = enumSIIDSeparatorOptions.None)
        {
            foreach (AssignVolumeBinFolder folder in folders.OrderBy(f => f.Position).ToList())
            {
                AssignVolumeBinFolder newFolder = AddNewAssignVolumeBinFolder(GetCopyName(folder.Name, AssignVolumeBinFolders.Select(f => f.Name), Math.Max(1, (int)namingSuffixOption)));
                foreach (AssignVolumeBin bin in folder.SortedVolumeBins.ToList())
                    newFolder.CloneVolumeBin(bin, namingSuffixOption, idSuffixOption, newItemPlacementOption, separatorOption, true);
            }
        }

        #endregion

        #region Network folders and networks

        public NetworkFolder AddNewNetworkFolder(string name = null)
        {
            var folder = new NetworkFolder
            {
                Name = name ?? GetNewUniqueName("Network Folder", NetworkFolders.Select(f => f.Name)),
                Position = NetworkFolders.Any() ? NetworkFolders.Max(f => f.Position) + 1 : 0,
                IsExpanded = true
            };
            AddNetworkFolder(folder);
            RaiseProjectEvent(enumSIProjectEventType.NetworkFolderAdd, folder.Name, folder.Position, folder);
            return folder;
        }

        public void DeleteNetworkFolder(NetworkFolder folder)
        {
            int oldPosition = SortedNetworkFolders.ToList().IndexOf(folder);
            foreach (Network network in folder.Networks.ToList())
                RemoveNetwork(network);
            NetworkFolders.Remove(folder);
            Entity.NetworkFolders.Remove(folder.Entity);
            RenumberPositions(SortedNetworkFolders);
            SendPropertyChanged(nameof(SortedNetworkFolders));
            RaiseProjectEvent(enumSIProjectEventType.NetworkFolderDelete, folder.Name, oldPosition, folder);
        }

        public void MoveNetworkFolder(NetworkFolder folder, bool moveDown)
        {
            MoveInList(SortedNetworkFolders.ToList(), folder, moveDown);
            SendPropertyChanged(nameof(SortedNetworkFolders));
            RaiseProjectEvent(enumSIProjectEventType.NetworkFolderMove, folder.Name, folder.Position, folder);
        }

        public void AddNewNetwork(Model model, NetworkFolder folder)
        {
            if (model != null && model.Usermodel)
                AddUserModel(model);
            folder = folder ?? SortedNetworkFolders.FirstOrDefault() ?? AddNewNetworkFolder();
            string name = GetNewUniqueName("Network", AllNetworks.Select(n => n.Name));
            RaiseProjectEvent(enumSIProjectEventType.NetworkCreateStart, name, null, null);
            var network = new Network
            {
                Name = name,
                NetworkID = GetNewUniqueName(string.Empty, AllNetworks.Select(n => n.NetworkID)),
                ModelSignature = model?.Signature,
                IsNewCreated = true
            };
            network.SetDefaultValuesFromModel();
            network.InitialiseCreatedModifiedInfo();
            network.CreateDefaultScenario();
            PlaceNetwork(network, folder, null);
            RaiseProjectEvent(enumSIProjectEventType.NetworkCreate, network.Name, network.Position, network);
        }

        public void AddExternalNetwork(Network network, Model model, int namingSuffixOption, NetworkFolder folder, int idSuffixOption)
        {
            if (model != null && model.Usermodel)
                AddUserModel(model);
            folder = folder ?? SortedNetworkFolders.FirstOrDefault() ?? AddNewNetworkFolder();
            if (AllNetworks.Any(n => string.Equals(n.Name, network.Name, StringComparison.OrdinalIgnoreCase)))
                network.Name = GetCopyName(network.Name, AllNetworks.Select(n => n.Name), Math.Max(1, namingSuffixOption));
            if (AllNetworks.Any(n => string.Equals(n.NetworkID, network.NetworkID, StringComparison.OrdinalIgnoreCase)))
                network.NetworkID = GetCopyID(network.NetworkID, AllNetworks.Select(n => n.NetworkID), idSuffixOption, enumSIIDSeparatorOptions.None);
            PlaceNetwork(network, folder, null);
            RaiseProjectEvent(enumSIProjectEventType.NetworkAdd, network.Name, network.Position, network);
        }

        public void CloneNetworks(List<Network> networks, NetworkFolder targetFolder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption, bool notify)
        {
            foreach (Network network in networks.OrderBy(n => n.NetworkFolderPosition).ThenBy(n => n.Position).ToList())
            {
                RaiseProjectEvent(enumSIProjectEventType.NetworkCopyStart, network.Name, null, null);
                Network clone = network.Clone(true);
                NameNetworkCopy(clone, network, namingSuffixOption, idSuffixOption, separatorOption);
                NetworkFolder folder = targetFolder ?? network.NetworkFolder;
                PlaceNetwork(clone, folder, newItemPlacementOption == 0 && folder == network.NetworkFolder ? network : null);
                if (notify)
                    RaiseProjectEvent(enumSIProjectEventType.NetworkCopy, clone.Name, clone.Position, clone);
            }
        }

        /// <summary>
        /// Copies each network (with its assign schemes) together with copies of its sites, which go
        /// into a new site folder named after the network.
        /// </summary>
        public void CloneNetworksWithSites(List<Network> networks, NetworkFolder targetFolder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption, bool notify)
        {
            foreach (Network network in networks.OrderBy(n => n.NetworkFolderPosition).ThenBy(n => n.Position).ToList())
                CloneNetworkWithSites(network, targetFolder, namingSuffixOption, newItemPlacementOption, idSuffixOption, separatorOption, notify);
        }

        public Network CloneNetworkWithSites(Network network, NetworkFolder targetFolder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption, bool notify, bool includeAssignSchemes = true)
        {
            RaiseProjectEvent(enumSIProjectEventType.NetworkCopyStart, network.Name, null, null);
            var siteMap = new Dictionary<Site, Site>();
            List<Site> sites = network.NetworkSites.Select(ns => ns.Site).Where(s => s != null).Distinct().ToList();
            if (sites.Any())
            {
                SiteFolder siteFolder = AddNewSiteFolder(GetNewUniqueName(network.Name, SiteFolders.Select(f => f.Name)));
                foreach (Site site in sites)
                {
                    Site clone = site.Clone(null);
                    clone.Name = GetCopyName(site.Name, AllSites.Select(s => s.Name), Math.Max(1, namingSuffixOption));
                    clone.Intersectionid = GetCopyID(site.Intersectionid, AllSites.Select(s => s.Intersectionid), idSuffixOption, separatorOption);
                    PlaceSite(clone, siteFolder, null);
                    siteMap.Add(site, clone);
                }
            }
            Network networkClone = network.CloneWithSites(siteMap, false, includeAssignSchemes, false, null);
            NameNetworkCopy(networkClone, network, namingSuffixOption, idSuffixOption, separatorOption);
            NetworkFolder folder = targetFolder ?? network.NetworkFolder;
            PlaceNetwork(networkClone, folder, newItemPlacementOption == 0 && folder == network.NetworkFolder ? network : null);
            if (notify)
                RaiseProjectEvent(enumSIProjectEventType.NetworkCopy, networkClone.Name, networkClone.Position, networkClone);
            return networkClone;
        }

        /// <summary>
        /// A copy of the network on the same sites, placed in the project (a sub-network is cut
        /// from it).
        /// </summary>
        public Network CreateNewNetworkFromSelectedSites(Network network, NetworkFolder targetFolder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption)
        {
            Network clone = network.Clone();
            NameNetworkCopy(clone, network, namingSuffixOption, idSuffixOption, enumSIIDSeparatorOptions.underscore);
            NetworkFolder folder = targetFolder ?? network.NetworkFolder;
            PlaceNetwork(clone, folder, newItemPlacementOption == 0 && folder == network.NetworkFolder ? network : null);
            // Tracked before a sub-network is cut from it, so its sites know their routes and the
            // sites and routes taken off go with it, as from a saved network.
            SIProjectDB?.ChangeTracker.DetectChanges();
            return clone;
        }

        /// <summary>
        /// A working copy of a sub-network, placed beside it, whose network sites and routes are
        /// moved into the network it is added to; the copy is deleted afterwards.
        /// </summary>
        public Network MergeClonedSubnetworkIntoOriginalNetwork(Network subnetwork)
        {
            Network clone = subnetwork.Clone();
            clone.Name = GetNewUniqueName(subnetwork.Name, AllNetworks.Select(n => n.Name));
            clone.NetworkID = GetNewUniqueName(subnetwork.NetworkID, AllNetworks.Select(n => n.NetworkID));
            PlaceNetwork(clone, subnetwork.NetworkFolder, subnetwork);
            // Tracked once placed, so its coordination groups list their network sites and go
            // with them into the network it is merged into.
            SIProjectDB?.ChangeTracker.DetectChanges();
            return clone;
        }

        /// <summary>
        /// The name new networks start with and the highest number that follows it in a network
        /// name of the project (0 when none).
        /// </summary>
        public Tuple<string, int> RetrieveNamePrefixAndNumber()
        {
            const string prefix = "Network";
            int highest = 0;
            foreach (string name in AllNetworks.Select(n => n.Name).Where(n => n != null && n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
            {
                if (int.TryParse(name.Substring(prefix.Length).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int number) && number > highest)
                    highest = number;
            }
            return Tuple.Create(prefix, highest);
        }

        public void NotifySubNetworkAdding(string name)
        {
            RaiseProjectEvent(enumSIProjectEventType.NetworkCreateStart, name, null, null);
        }

        public void NotifySubNetworkAdded(Network network)
        {
            RaiseProjectEvent(enumSIProjectEventType.NetworkCreate, network.Name, network.Position, network);
        }

        public void CloneNetworkFolder(NetworkFolder folder, int namingSuffixOption, int newItemPlacementOption, bool withSites, int idSuffixOption, enumSIIDSeparatorOptions separatorOption, bool notify)
        {
            NetworkFolder newFolder = AddNewNetworkFolder(GetCopyName(folder.Name, NetworkFolders.Select(f => f.Name), Math.Max(1, namingSuffixOption)));
            if (newItemPlacementOption == 0)
            {
                List<NetworkFolder> sorted = SortedNetworkFolders.Where(f => f != newFolder).ToList();
                sorted.Insert(sorted.IndexOf(folder) + 1, newFolder);
                RenumberPositions(sorted);
                SendPropertyChanged(nameof(SortedNetworkFolders));
            }
            if (withSites)
                CloneNetworksWithSites(folder.SortedNetworks.ToList(), newFolder, namingSuffixOption, 1, idSuffixOption, separatorOption, notify);
            else
                CloneNetworks(folder.SortedNetworks.ToList(), newFolder, namingSuffixOption, 1, idSuffixOption, separatorOption, notify);
        }

        public void CloneNetworkFolders(List<NetworkFolder> folders, int namingSuffixOption, int newItemPlacementOption, bool withSites, int idSuffixOption, enumSIIDSeparatorOptions separatorOption, bool notify)
        {
            foreach (NetworkFolder folder in folders.OrderBy(f => f.Position).ToList())
                CloneNetworkFolder(folder, namingSuffixOption, newItemPlacementOption, withSites, idSuffixOption, separatorOption, notify);
        }

        private void NameNetworkCopy(Network clone, Network original, int namingSuffixOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            clone.Name = GetCopyName(original.Name, AllNetworks.Select(n => n.Name), Math.Max(1, namingSuffixOption));
            clone.NetworkID = GetCopyID(original.NetworkID, AllNetworks.Select(n => n.NetworkID), idSuffixOption, separatorOption);
            clone.IsNewCreated = true;
            clone.UpdateModifiedInfo();
        }

        public void DeleteNetwork(Network network, enumSIProjectEventType eventType)
        {
            NetworkFolder folder = network.NetworkFolder;
            int oldPosition = folder == null ? -1 : folder.SortedNetworks.ToList().IndexOf(network);
            RemoveNetwork(network);
            if (folder != null)
                RenumberPositions(folder.SortedNetworks);
            folder?.NotifySortedNetworksChanged();
            RaiseProjectEvent(eventType, network.Name, oldPosition, folder);
        }

        /// <summary>
        /// Deletes the network and those of its sites that no other network uses.
        /// </summary>
        public void DeleteNetworkWithSites(Network network)
        {
            List<Site> sites = network.NetworkSites.Select(ns => ns.Site).Where(s => s != null).Distinct().ToList();
            DeleteNetwork(network, enumSIProjectEventType.NetworkDelete);
            foreach (Site site in sites.Where(s => !AllNetworks.Any(n => n.NetworkSites.Any(ns => ns.Site == s))))
                DeleteSite(site);
        }

        private void RemoveNetwork(Network network)
        {
            // Its groups' sequences leave the sites it shares (Network.CloneGroupSequences).
            foreach (Sequence sequence in network.NetworkSites.Where(ns => ns.NetworkCCG != null).SelectMany(ns => ns.Sequences).ToList())
                sequence.Site = null;
            // Its site output sets go as a network run removes them, or they stay as its sites' own.
            foreach (Outputset outputset in network.Outputsets.ToList())
                network.RemoveOutputset(outputset);
            NetworkFolder folder = network.NetworkFolder;
            if (folder != null)
            {
                folder.Networks.Remove(network);
                folder.Entity.Networks.Remove(network.Entity);
            }
            Entity.Networks.Remove(network.Entity);
        }

        public void MoveNetwork(Network network, bool moveDown)
        {
            if (network.NetworkFolder != null)
            {
                MoveInList(network.NetworkFolder.SortedNetworks.ToList(), network, moveDown);
                network.NetworkFolder.NotifySortedNetworksChanged();
                RaiseProjectEvent(enumSIProjectEventType.NetworkFolderMove, network.NetworkFolder.Name, network.Position, network.NetworkFolder);
            }
        }

        public void MoveNetworksToFolder(IEnumerable<Network> networks, NetworkFolder folder)
        {
            foreach (Network network in networks.ToList())
            {
                if (network.NetworkFolder == folder)
                    continue;
                NetworkFolder oldFolder = network.NetworkFolder;
                PlaceNetwork(network, folder, null);
                if (oldFolder != null)
                {
                    RenumberPositions(oldFolder.SortedNetworks);
                    oldFolder.NotifySortedNetworksChanged();
                }
            }
            RaiseProjectEvent(enumSIProjectEventType.NetworkFolderMove, folder?.Name, folder?.Position, folder);
        }

        private void PlaceNetwork(Network network, NetworkFolder folder, Network after)
        {
            List<Network> sorted = folder.SortedNetworks.Where(n => n != network).ToList();
            folder.AddNetwork(network);
            network.Project = this;
            if (!Entity.Networks.Contains(network.Entity))
                Entity.Networks.Add(network.Entity);
            int index = after != null && sorted.Contains(after) ? sorted.IndexOf(after) + 1 : sorted.Count;
            sorted.Insert(index, network);
            RenumberPositions(sorted);
            folder.NotifySortedNetworksChanged();
        }

        /// <summary>
        /// A copy of the network whose assignment flows (the flows of its assign scheme's output)
        /// become the volumes of the copies of its sites, so the network can be analysed on its own.
        /// </summary>
        public Network ExportAssignNetworkFlows(Network network, AssignScheme assignScheme, NetworkFolder folder, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            Network exported = CloneNetworkWithSites(network, folder, namingSuffixOption, newItemPlacementOption, idSuffixOption, separatorOption, false, false);
            exported.TakeAssignFlowsFrom(network, assignScheme);
            RaiseProjectEvent(enumSIProjectEventType.NetworkCopy, exported.Name, exported.Position, exported);
            return exported;
        }

        /// <summary>
        /// Makes, in each route's network, a copy of the route of the target type; an assignment
        /// route without its zones sets RouteConversionFlag.
        /// </summary>
        public void ConvertRoutes(List<Route> routes, enumSIRouteTypes targetType, int namingSuffixOption, int newItemPlacementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            foreach (Route route in routes.ToList())
            {
                RaiseProjectEvent(enumSIProjectEventType.RouteConvertStart, route.Name, null, null);
                Route converted = route.Network.CopyRoutes(new[] { route }, namingSuffixOption, newItemPlacementOption, idSuffixOption, separatorOption).Single();
                converted.RouteType = targetType;
                // An assignment route needs its origin and destination zones; the user is told
                // to give any that are missing.
                if (targetType == enumSIRouteTypes.AssignG && (converted.OriginSchemeZone == null || converted.DestinationSchemeZone == null))
                    RouteConversionFlag = true;
                RaiseProjectEvent(enumSIProjectEventType.RouteConvert, converted.Name, converted.Position, converted);
            }
        }

        #endregion

        #region Helpers

        private static void RenumberPositions<T>(IEnumerable<T> items)
        {
            int position = 0;
            foreach (dynamic item in items.ToList())
                item.Position = position++;
        }

        /// <summary>
        /// Swaps the item with its neighbour above (or below) in the sorted list; nothing happens
        /// at either end. The flag the move methods take as moveDown lowers the position: the
        /// Move Up commands pass true, the Move Down commands false.
        /// </summary>
        private static void MoveInList<T>(List<T> sorted, T item, bool moveUp)
        {
            int index = sorted.IndexOf(item);
            int other = moveUp ? index - 1 : index + 1;
            if (index < 0 || other < 0 || other >= sorted.Count)
                return;
            sorted[index] = sorted[other];
            sorted[other] = item;
            RenumberPositions(sorted);
        }

        #endregion
    }
}
