using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// The scopes the quick input of the site input windows gives a value to: each choice of the
    /// quick input dialog (an apply-to option, alone or with a movement class option, or a
    /// sequence option) with the apply-to interface a record implements to take it. The dialog
    /// offers the scopes of the record behind the focused control, and the value goes through the
    /// one chosen.
    /// </summary>
    internal static class QuickInputScopes
    {
        internal sealed class Scope
        {
            public enumSIQuickInputTargetOptions Target;
            public enumSIQuickInputTargetMCOptions MC;
            public enumSIQuickInputTargetSequenceOptions Sequence;
            public Type Interface;
            public Action<object, string> Apply;
        }

        private static Scope Of<T>(enumSIQuickInputTargetOptions target, enumSIQuickInputTargetMCOptions mc, Action<T, string> apply) =>
            new Scope { Target = target, MC = mc, Interface = typeof(T), Apply = (r, p) => apply((T)r, p) };

        private static Scope Of<T>(enumSIQuickInputTargetSequenceOptions sequence, Action<T, string> apply) =>
            new Scope { Sequence = sequence, Interface = typeof(T), Apply = (r, p) => apply((T)r, p) };

        private const enumSIQuickInputTargetMCOptions NoMC = enumSIQuickInputTargetMCOptions.None;
        private const enumSIQuickInputTargetMCOptions CurrentMC = enumSIQuickInputTargetMCOptions.CurrentMC;
        private const enumSIQuickInputTargetMCOptions AllMCs = enumSIQuickInputTargetMCOptions.AllMCs;

        private static readonly Scope[] Scopes =
        {
            Of<IApplyToCurrentApproachLane>(enumSIQuickInputTargetOptions.CurrentApproachLane, NoMC, (r, p) => r.ApplyToCurrentApproachLane(p)),
            Of<IApplyToLeg>(enumSIQuickInputTargetOptions.CurrentLeg, NoMC, (r, p) => r.ApplyToLeg(p)),
            Of<IApplyToLegCurrentMC>(enumSIQuickInputTargetOptions.CurrentLeg, CurrentMC, (r, p) => r.ApplyToLegCurrentMC(p)),
            Of<IApplyToLegAllMCs>(enumSIQuickInputTargetOptions.CurrentLeg, AllMCs, (r, p) => r.ApplyToLegAllMCs(p)),
            Of<IApplyToIntersection>(enumSIQuickInputTargetOptions.CurrentSiteAllLegs, NoMC, (r, p) => r.ApplyToIntersection(p)),
            Of<IApplyToIntersectionCurrentMC>(enumSIQuickInputTargetOptions.CurrentSiteAllLegs, CurrentMC, (r, p) => r.ApplyToIntersectionCurrentMC(p)),
            Of<IApplyToIntersectionAllMCs>(enumSIQuickInputTargetOptions.CurrentSiteAllLegs, AllMCs, (r, p) => r.ApplyToIntersectionAllMCs(p)),
            Of<IApplyToAllSitesAllLegsCurrentFolder>(enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder, NoMC, (r, p) => r.ApplyToAllSitesAllLegsCurrentFolder(p)),
            Of<IApplyToAllSitesAllLegsCurrentFolderCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder, CurrentMC, (r, p) => r.ApplyToAllSitesAllLegsCurrentFolderCurrentMC(p)),
            Of<IApplyToAllSitesAllLegsCurrentFolderAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder, AllMCs, (r, p) => r.ApplyToAllSitesAllLegsCurrentFolderAllMCs(p)),
            Of<IApplyToAllSitesAllLegs>(enumSIQuickInputTargetOptions.AllSitesAllLegs, NoMC, (r, p) => r.ApplyToAllSitesAllLegs(p)),
            Of<IApplyToAllSitesAllLegsCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllLegs, CurrentMC, (r, p) => r.ApplyToAllSitesAllLegsCurrentMC(p)),
            Of<IApplyToAllSitesAllLegsAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllLegs, AllMCs, (r, p) => r.ApplyToAllSitesAllLegsAllMCs(p)),
            Of<IApplyToAllNetworkSitesAllLegs>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks, NoMC, (r, p) => r.ApplyToAllNetworkSitesAllLegs(p)),
            Of<IApplyToAllNetworkSitesAllLegsCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks, CurrentMC, (r, p) => r.ApplyToAllNetworkSitesAllLegsCurrentMC(p)),
            Of<IApplyToAllNetworkSitesAllLegsAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks, AllMCs, (r, p) => r.ApplyToAllNetworkSitesAllLegsAllMCs(p)),
            Of<IAllSitesAllLegsAllNetworks>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks, NoMC, (r, p) => r.ApplyToAllSitesAllLegsAllNetworks(p)),
            Of<IApplyToAllSitesAllLegsAllNetworksCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks, CurrentMC, (r, p) => r.ApplyToAllSitesAllLegsAllNetworksCurrentMC(p)),
            Of<IApplyToAllSitesAllLegsAllNetworksAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks, AllMCs, (r, p) => r.ApplyToAllSitesAllLegsAllNetworksAllMCs(p)),
            Of<ISiteAllMCs>(enumSIQuickInputTargetOptions.CurrentSite, AllMCs, (r, p) => r.ApplyToSiteAllMCs(p)),
            Of<IAllSitesCurrentFolder>(enumSIQuickInputTargetOptions.AllSitesCurrentFolder, NoMC, (r, p) => r.ApplyToAllSitesCurrentFolder(p)),
            Of<IAllSitesCurrentFolderCurrentMC>(enumSIQuickInputTargetOptions.AllSitesCurrentFolder, CurrentMC, (r, p) => r.ApplyToAllSitesCurrentFolderCurrentMC(p)),
            Of<IAllSitesCurrentFolderAllMCs>(enumSIQuickInputTargetOptions.AllSitesCurrentFolder, AllMCs, (r, p) => r.ApplyToAllSitesCurrentFolderAllMCs(p)),
            Of<IAllSites>(enumSIQuickInputTargetOptions.AllSites, NoMC, (r, p) => r.ApplyToAllSites(p)),
            Of<IAllSitesCurrentMC>(enumSIQuickInputTargetOptions.AllSites, CurrentMC, (r, p) => r.ApplyToAllSitesCurrentMC(p)),
            Of<IAllSitesAllMCs>(enumSIQuickInputTargetOptions.AllSites, AllMCs, (r, p) => r.ApplyToAllSitesAllMCs(p)),
            Of<IAllSitesAllSelectedNetworks>(enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks, NoMC, (r, p) => r.ApplyToAllSitesAllSelectedNetworks(p)),
            Of<IAllSitesAllSelectedNetworksCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks, CurrentMC, (r, p) => r.ApplyToAllSitesAllSelectedNetworksCurrentMC(p)),
            Of<IAllSitesAllSelectedNetworksAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks, AllMCs, (r, p) => r.ApplyToAllSitesAllSelectedNetworksAllMCs(p)),
            Of<IAllSitesAllNetworks>(enumSIQuickInputTargetOptions.AllSitesAllNetworks, NoMC, (r, p) => r.ApplyToAllSitesAllNetworks(p)),
            Of<IAllSitesAllNetworksCurrentMC>(enumSIQuickInputTargetOptions.AllSitesAllNetworks, CurrentMC, (r, p) => r.ApplyToAllSitesAllNetworksCurrentMC(p)),
            Of<IAllSitesAllNetworksAllMCs>(enumSIQuickInputTargetOptions.AllSitesAllNetworks, AllMCs, (r, p) => r.ApplyToAllSitesAllNetworksAllMCs(p)),
            Of<IAllSitesCurrentFolderAnalysis>(enumSIQuickInputTargetOptions.AllSitesCurrentFolder, NoMC, (r, p) => r.ApplyToAllSitesCurrentFolderAnalysis(p)),
            Of<IAllSitesAnalysi>(enumSIQuickInputTargetOptions.AllSites, NoMC, (r, p) => r.ApplyToAllSitesAnalysi(p)),
            Of<IAllSitesAllSelectedNetworksAnalysis>(enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks, NoMC, (r, p) => r.ApplyToAllSitesAllSelectedNetworksAnalysis(p)),
            Of<IAllSitesAllNetworksAnalysis>(enumSIQuickInputTargetOptions.AllSitesAllNetworks, NoMC, (r, p) => r.ApplyToAllSitesAllNetworksAnalysis(p)),
            Of<IApplyToSequence>(enumSIQuickInputTargetSequenceOptions.AllSequencesCurrentSite, (r, p) => r.ApplyToSequence(p)),
            Of<IAllSequencesAllSites>(enumSIQuickInputTargetSequenceOptions.AllSequencesAllSites, (r, p) => r.ApplyToAllSequencesAllSites(p)),
        };

        /// <summary>
        /// The scopes the record implements, the ones the quick input dialog offers for it.
        /// </summary>
        public static IEnumerable<Scope> OfferedBy(object record) => Scopes.Where(s => s.Interface.IsInstanceOfType(record));

        /// <summary>
        /// Gives the record's named value to the scope chosen (its apply-to option with the class
        /// option, and its sequence option), where the record implements it; false when it takes
        /// none of them.
        /// </summary>
        public static bool Apply(object record, string parameterName, enumSIQuickInputTargetOptions target,
            enumSIQuickInputTargetMCOptions mc, enumSIQuickInputTargetSequenceOptions sequence)
        {
            List<Scope> chosen = OfferedBy(record).Where(s =>
                target != enumSIQuickInputTargetOptions.None && s.Target == target && s.MC == mc
                || sequence != enumSIQuickInputTargetSequenceOptions.None && s.Sequence == sequence).ToList();
            foreach (Scope scope in chosen)
                scope.Apply(record, parameterName);
            return chosen.Any();
        }
    }
}
