using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    // The volume bin scopes of the "apply to" commands of the site volume bin windows: the record
    // a control is bound to gives the named property to the matching records of its bin (all
    // legs), of the bins of its folder, or of every bin of the project.

    public partial class SiteVolumeBin : IAllSiteVolumeBinsCurrentFolder, IAllSiteVolumeBinsAllFolders
    {
        /// <summary>
        /// The bins of this bin's folder, or of every folder of the project.
        /// </summary>
        internal IEnumerable<SiteVolumeBin> ScopeBins(bool currentFolder)
        {
            IEnumerable<SiteVolumeBin> bins = currentFolder
                ? VolumeBinFolder?.SortedVolumeBins
                : VolumeBinFolder?.Project?.SiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins);
            return bins ?? Enumerable.Empty<SiteVolumeBin>();
        }

        public void ApplyToAllSitevolumeBinsCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeBins(true));
        }

        public void ApplyToAllSiteVolumeBinsAllFolders(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeBins(false));
        }
    }

    public partial class SiteVolumeLeg : IApplyToSiteVolumeBinAllLegs, IApplyToAllSiteVolumeBinsAllLegs, IApplyToAllSiteVolumeBinsAllLegsCurrentFolder
    {
        private IEnumerable<object> LegsOf(IEnumerable<SiteVolumeBin> bins)
        {
            return bins.SelectMany(b => b.VolumeLegs);
        }

        public void ApplyToSiteVolumeBinAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, LegsOf(VolumeBin == null ? Enumerable.Empty<SiteVolumeBin>() : new[] { VolumeBin }));
        }

        public void ApplyToAllSiteVolumeBinsAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, LegsOf(VolumeBin?.ScopeBins(false) ?? Enumerable.Empty<SiteVolumeBin>()));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, LegsOf(VolumeBin?.ScopeBins(true) ?? Enumerable.Empty<SiteVolumeBin>()));
        }
    }

    public partial class SiteVolumeMovPed : IApplyToSiteVolumeBinLeg, IApplyToSiteVolumeBinAllLegs, IApplyToAllSiteVolumeBinsAllLegs, IApplyToAllSiteVolumeBinsAllLegsCurrentFolder
    {
        /// <summary>
        /// The crossings of the same kind (and stage) in the bins given.
        /// </summary>
        private IEnumerable<object> SameKindIn(IEnumerable<SiteVolumeBin> bins)
        {
            return bins.SelectMany(b => b.VolumeMovPeds).Where(m => m.Type == Type && m.StageNo == StageNo);
        }

        public void ApplyToSiteVolumeBinLeg(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, SiteVolumeLeg?.SortedPossibleVolPeds ?? Enumerable.Empty<SiteVolumeMovPed>());
        }

        public void ApplyToSiteVolumeBinAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, SameKindIn(VolumeBin == null ? Enumerable.Empty<SiteVolumeBin>() : new[] { VolumeBin }));
        }

        public void ApplyToAllSiteVolumeBinsAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, SameKindIn(VolumeBin?.ScopeBins(false) ?? Enumerable.Empty<SiteVolumeBin>()));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, SameKindIn(VolumeBin?.ScopeBins(true) ?? Enumerable.Empty<SiteVolumeBin>()));
        }
    }

    public partial class SiteVolumeMovVehOD : IApplyToSiteVolumeBinAllLegs, IApplyToAllSiteVolumeBinsAllLegs, IApplyToAllSiteVolumeBinsAllLegsCurrentFolder
    {
        private IEnumerable<object> MovementsOf(IEnumerable<SiteVolumeBin> bins)
        {
            return bins.SelectMany(b => b.VolumeMovVehODs);
        }

        public void ApplyToSiteVolumeBinAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, MovementsOf(VolumeBin == null ? Enumerable.Empty<SiteVolumeBin>() : new[] { VolumeBin }));
        }

        public void ApplyToAllSiteVolumeBinsAllLegs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, MovementsOf(VolumeBin?.ScopeBins(false) ?? Enumerable.Empty<SiteVolumeBin>()));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, MovementsOf(VolumeBin?.ScopeBins(true) ?? Enumerable.Empty<SiteVolumeBin>()));
        }
    }

    public partial class SiteVolumeMovVehODMC : IApplyToAllSiteVolumeBinsAllLegsCurrentMC, IApplyToAllSiteVolumeBinsAllLegsAllMC,
        IApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC, IApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC
    {
        private IEnumerable<object> ClassesOf(bool currentFolder, bool allClasses)
        {
            return (VolumeMovVehOD?.VolumeBin?.ScopeBins(currentFolder) ?? Enumerable.Empty<SiteVolumeBin>())
                .SelectMany(b => b.VolumeMovVehODs).SelectMany(od => od.SiteVolumeMovVehODMCs)
                .Where(m => allClasses || m.MCClass == MCClass);
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ClassesOf(false, false));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsAllMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ClassesOf(false, true));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ClassesOf(true, false));
        }

        public void ApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ClassesOf(true, true));
        }
    }
}
