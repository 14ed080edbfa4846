using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    // The O-D volume scopes of the "apply to" commands of the O-D volumes window: a zone's growth
    // or flow scale setting goes to the zones of the current O-D volume set, of every set of the
    // zone group, of the zone groups of its folder or of every folder (for the same class, or every
    // class); a setting of the trip matrix itself to the matrices of those sets.

    public partial class AssignTripMatrix : IApplyToAssignVolumeBinODVolumes, IApplyToAssignVolumeBinODVolumesCurrentFolder, IApplyToAssignVolumeBinODVolumesAllFolders
    {
        internal enum ODVolumeScope
        {
            CurrentODVolume,
            VolumeBin,
            CurrentFolder,
            AllFolders
        }

        /// <summary>
        /// The trip matrices of the scope: this one, those of the sets of its zone group, of the
        /// zone groups of its folder, or of every zone group of the project.
        /// </summary>
        internal IEnumerable<AssignTripMatrix> ScopeMatrices(ODVolumeScope scope)
        {
            AssignVolumeBin bin = VolumeSet?.VolumeBin;
            IEnumerable<AssignVolumeBin> bins = scope switch
            {
                ODVolumeScope.CurrentODVolume => null,
                ODVolumeScope.VolumeBin => bin == null ? null : new[] { bin },
                ODVolumeScope.CurrentFolder => bin?.VolumeBinFolder?.SortedVolumeBins,
                _ => bin?.VolumeBinFolder?.Project?.AssignVolumeBinFolders.SelectMany(f => f.SortedVolumeBins)
            };
            if (bins == null)
                return new[] { this };
            return bins.SelectMany(b => b.SortedVolumeSets).Select(s => s.TripMatrix).Where(m => m != null).ToList();
        }

        public void ApplyToAssignVolumeBinODVolumes(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeMatrices(ODVolumeScope.VolumeBin));
        }

        public void ApplyToAssignVolumeBinODVolumesCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeMatrices(ODVolumeScope.CurrentFolder));
        }

        public void ApplyToAssignVolumeBinODVolumesAllFolders(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeMatrices(ODVolumeScope.AllFolders));
        }
    }

    public partial class AssignTripMatrixZoneMC : IApplyToAssignCurrentODVolume, IApplyToAssignCurrentODVolumeCurrentMC,
        IApplyToAssignVolumeBinODVolumes, IApplyToAssignVolumeBinODVolumesCurrentMC,
        IApplyToAssignVolumeBinODVolumesCurrentFolder, IApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC,
        IApplyToAssignVolumeBinODVolumesAllFolders, IApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC
    {
        private void ApplyTo(string parameterName, AssignTripMatrix.ODVolumeScope scope, bool currentClass)
        {
            IEnumerable<AssignTripMatrix> matrices = MatrixZone?.TripMatrix?.ScopeMatrices(scope) ?? Enumerable.Empty<AssignTripMatrix>();
            ParameterCopier.Apply(this, parameterName, matrices.SelectMany(m => m.MatrixZones).SelectMany(z => z.ZoneMCs)
                .Where(m => !currentClass || m.MCClass == MCClass));
        }

        public void ApplyToAssignCurrentODVolume(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.CurrentODVolume, false);
        }

        public void ApplyToAssignCurrentODVolumeCurrentMC(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.CurrentODVolume, true);
        }

        public void ApplyToAssignVolumeBinODVolumes(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.VolumeBin, false);
        }

        public void ApplyToAssignVolumeBinODVolumesCurrentMC(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.VolumeBin, true);
        }

        public void ApplyToAssignVolumeBinODVolumesCurrentFolder(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.CurrentFolder, false);
        }

        public void ApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.CurrentFolder, true);
        }

        public void ApplyToAssignVolumeBinODVolumesAllFolders(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.AllFolders, false);
        }

        public void ApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC(string parameterName)
        {
            ApplyTo(parameterName, AssignTripMatrix.ODVolumeScope.AllFolders, true);
        }
    }
}
