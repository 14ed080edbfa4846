using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ChangeDuplicateIDsDialog.xaml.
    /// </summary>
    public partial class ChangeDuplicateIDsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Generates cloned unique IDs for objects whose IDs are empty or duplicated.
        /// </summary>
        /// <returns>The new ID for each object that has to be renamed.</returns>
        private Dictionary<object, string> GenerateClonedUniqueIDs(
            bool useLetterSuffix = true,
            enumSIIDSeparatorOptions idSeparatorOption = enumSIIDSeparatorOptions.underscore)
        {
            // Keyed by the object itself, so each object may get only one new ID. An empty result
            // means nothing needs renaming.
            Dictionary<object, string> clonedIDs = new();

            // Generate sequential IDs for Networks, Sites, Assign Volume Bins and Site Volume Bins directly from the current IDs
            List<string> networkIDs = CurrentIDs
                .Where(k => k.Key is Network)
                .Select(kp => kp.Value)
                .Distinct()
                .ToList();

            // Distinct is case-sensitive here, but the lists are only the pool of taken names
            // passed to the naming helpers. The duplicate checks below group case-insensitively.
            List<string> siteIDs = CurrentIDs
                .Where(k => k.Key is Site)
                .Select(kp => kp.Value)
                .Distinct()
                .ToList();

            List<string> assignVolumeBinIDs = CurrentIDs
                .Where(k => k.Key is AssignVolumeBin)
                .Select(kp => kp.Value)
                .Distinct()
                .ToList();

            List<string> siteVolumeBinIDs = CurrentIDs
                .Where(k => k.Key is SiteVolumeBin)
                .Select(kp => kp.Value)
                .Distinct()
                .ToList();

            // Generate sequential IDs for duplicate IDs for each object type.
            // This means that if a project contains a single Network with ID 3 and
            // two Sites with ID 3, two Link Volume Bins with ID "ABC" and one Assign
            // Volume Bin with ID ABC, the existing Network ID will remain 3, the
            // existing Link Volume Bin will remain ABC, the existing Assign Volume
            // Bin will remain ABC, but the two Sites will be renamed 4 and 5,
            // respectively, and the second Link Volume Bin ID will be renamed ABC_1.
            // This approach ensures that objects which are linked to each other are
            // not "accidentally" linked to a different object as a result of the
            // renaming process.

            // Rename sites
            foreach (var kp in CurrentIDs.Where(kp => kp.Key is Site && kp.Value == "")
                .Union(CurrentIDs.Where(kp => kp.Key is Site)
                .GroupBy(s => s.Value.ToUpper())
                .SelectMany(g => g.Skip(1))))
            {
                // Objects reach this loop in two ways. Every empty ID is included, even the first
                // one that Skip(1) would keep, and every later member of a case-insensitive group
                // is included, so "abc" after "ABC" is renamed. Union removes pairs found by both
                // queries, such as a second empty ID. Without that, the Add below would throw on a
                // repeated key.
                string clonedID = useLetterSuffix? Project.GetClonedUniqueNameWithLetterSuffix(kp.Value, siteIDs, idSeparatorOption) :
                    Project.GetClonedUniqueName(kp.Value, siteIDs, idSeparatorOption);

                // The first object in each group keeps its ID and never appears here, so objects
                // that point to it stay linked.
                clonedIDs.Add(kp.Key, clonedID);
                // Registering the new name before the next pass stops two duplicates of the same
                // value getting the same clone. For example, two extra copies of "A" become "A_1"
                // and then "A_2", not "A_1" twice.
                siteIDs.Add(clonedID);
            }

            // Rename networks
            foreach (var kp in CurrentIDs.Where(kp => kp.Key is Network && kp.Value == "")
                .Union(CurrentIDs.Where(kp => kp.Key is Network)
                .GroupBy(s => s.Value.ToUpper())
                .SelectMany(g => g.Skip(1))))
            {
                string clonedID = useLetterSuffix? Project.GetClonedUniqueNameWithLetterSuffix(kp.Value, networkIDs, idSeparatorOption) :
                    Project.GetClonedUniqueName(kp.Value, networkIDs, idSeparatorOption);

                clonedIDs.Add(kp.Key, clonedID);
                networkIDs.Add(clonedID);
            }

            // Rename Link Volume Bins within each network
            foreach (Network network in CurrentIDs.Keys.OfType<Network>())
            {
                // The pool is rebuilt for each network. The same bin ID in two different networks
                // is not a duplicate and is left alone, and a clone only has to be unique within
                // its own network.
                List<string> linkVolumeBinIDs = CurrentIDs
                    .Where(k => k.Key is LinkVolumeBin bin && bin.Network == network)
                    .Select(kp => kp.Value)
                    .Distinct()
                    .ToList();

                // This covers only bins whose Network is one of the Network keys in CurrentIDs. A
                // bin whose network has no entry is never visited. The match is on the network
                // object, so a network renamed above keeps its bins.
                foreach (var kp in CurrentIDs.Where(kp => kp.Key is LinkVolumeBin bin && bin.Network == network && kp.Value == "")
                    .Union(CurrentIDs.Where(kp => kp.Key is LinkVolumeBin bin && bin.Network == network)
                    .GroupBy(s => s.Value.ToUpper())
                    .SelectMany(g => g.Skip(1))))
                {
                    string clonedID = useLetterSuffix? Project.GetClonedUniqueNameWithLetterSuffix(kp.Value, linkVolumeBinIDs, idSeparatorOption) :
                        Project.GetClonedUniqueName(kp.Value, linkVolumeBinIDs, idSeparatorOption);

                    clonedIDs.Add(kp.Key, clonedID);
                    linkVolumeBinIDs.Add(clonedID);
                }
            }
            
            // Rename Assign Volume Bins

            foreach (var kp in CurrentIDs.Where(kp => kp.Key is AssignVolumeBin && kp.Value == "")
            .Union(CurrentIDs.Where(kp => kp.Key is AssignVolumeBin)
            .GroupBy(s => s.Value.ToUpper())
            .SelectMany(g => g.Skip(1))))
            {
                string clonedID = useLetterSuffix? Project.GetClonedUniqueNameWithLetterSuffix(kp.Value, assignVolumeBinIDs, idSeparatorOption) :
                    Project.GetClonedUniqueName(kp.Value, assignVolumeBinIDs, idSeparatorOption);

                clonedIDs.Add(kp.Key, clonedID);
                assignVolumeBinIDs.Add(clonedID);
            }

            // Rename Site Volume Bins
            foreach (var kp in CurrentIDs.Where(kp => kp.Key is SiteVolumeBin && kp.Value == "")
            .Union(CurrentIDs.Where(kp => kp.Key is SiteVolumeBin)
            .GroupBy(s => s.Value.ToUpper())
            .SelectMany(g => g.Skip(1))))
            {
                string clonedID = useLetterSuffix? Project.GetClonedUniqueNameWithLetterSuffix(kp.Value, siteVolumeBinIDs, idSeparatorOption) :
                    Project.GetClonedUniqueName(kp.Value, siteVolumeBinIDs, idSeparatorOption);

                clonedIDs.Add(kp.Key, clonedID);
                siteVolumeBinIDs.Add(clonedID);
            }
            // The IDs are only generated here and nothing is changed yet. Each type has its own
            // pool, so a Site and a Network may end up with the same new ID.
            return clonedIDs;
        }
    }
}
