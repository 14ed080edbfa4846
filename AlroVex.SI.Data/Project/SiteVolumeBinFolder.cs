using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A folder of the site volume store holding volume bins.
    /// </summary>
    public partial class SiteVolumeBinFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeBinFolder>
    {
        public SiteVolumeBinFolder()
            : this(null)
        {
        }

        public SiteVolumeBinFolder(AlroVex.SI.Entities.ProjectDB.SiteVolumeBinFolder entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }

        internal Project _Project;

        public Project Project
        {
            get { return _Project; }
        }

        private HashSet<SiteVolumeBin> _VolumeBins;

        public HashSet<SiteVolumeBin> VolumeBins
        {
            get { return LoadChildren(ref _VolumeBins, Entity.SiteVolumeBins, e => new SiteVolumeBin(e) { _VolumeBinFolder = this }); }
        }

        public IEnumerable<SiteVolumeBin> SortedVolumeBins
        {
            get { return VolumeBins.OrderBy(b => b.Position).ToList(); }
        }

        public bool HasVolumeBins
        {
            get { return VolumeBins.Any(); }
        }

        private IEnumerable<SiteVolumeBin> ProjectBins
        {
            get { return Project == null ? VolumeBins : Project.AllSiteVolumeBins; }
        }

        public void MoveVolumeBinUp(SiteVolumeBin bin)
        {
            MoveVolumeBin(bin, -1);
        }

        public void MoveVolumeBinDown(SiteVolumeBin bin)
        {
            MoveVolumeBin(bin, 1);
        }

        /// <summary>
        /// Swaps the bin with its neighbour above (-1) or below (1); nothing happens at either end.
        /// </summary>
        private void MoveVolumeBin(SiteVolumeBin bin, int step)
        {
            List<SiteVolumeBin> sorted = SortedVolumeBins.ToList();
            int index = sorted.IndexOf(bin);
            int other = index + step;
            if (index < 0 || other < 0 || other >= sorted.Count)
                return;
            sorted[index] = sorted[other];
            sorted[other] = bin;
            for (int position = 0; position < sorted.Count; position++)
                sorted[position].Position = position;
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, bin.Name, bin.Position, bin);
        }

        internal void AddVolumeBin(SiteVolumeBin bin)
        {
            bin._VolumeBinFolder?.RemoveVolumeBin(bin);
            bin._VolumeBinFolder = this;
            bin.Position = VolumeBins.Count;
            AddChild(VolumeBins, Entity.SiteVolumeBins, bin, bin.Entity);
        }

        internal void RemoveVolumeBin(SiteVolumeBin bin)
        {
            RemoveChild(VolumeBins, Entity.SiteVolumeBins, bin, bin.Entity);
            bin._VolumeBinFolder = null;
            int position = 0;
            foreach (SiteVolumeBin other in SortedVolumeBins)
                other.Position = position++;
        }

        /// <summary>
        /// A new bin at the end of the folder: a four-leg site's movements with no volumes, and the
        /// movement classes and settings of the model.
        /// </summary>
        public void AddNewVolumeBin(Model model)
        {
            var bin = SiteVolumeBin.NewVolumeBin(model);
            bin.Name = Project.GetNewUniqueName("Volume Bin 1", ProjectBins.Select(b => b.Name));
            bin.ID = Project.GetNewUniqueName(string.Empty, ProjectBins.Select(b => b.ID));
            AddVolumeBin(bin);
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinAdd, bin.Name, bin.Position, bin);
        }

        /// <summary>
        /// A copy of the bin in this folder, named by the options, after the bin (when it is in this
        /// folder and the placement follows the template) or at the end.
        /// </summary>
        public SiteVolumeBin CloneVolumeBin(SiteVolumeBin source, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption, enumSINewItemPlacementOptions placementOption, enumSIIDSeparatorOptions separatorOption)
        {
            var clone = new SiteVolumeBin(RecordCloner.Clone(source.Entity, new[] { nameof(source.Entity.SiteScenarioVolumeBins) }));
            clone.Name = Project.GetCopyName(source.Name, ProjectBins.Select(b => b.Name), System.Math.Max(1, (int)namingSuffixOption));
            clone.ID = Project.GetCopyID(source.ID, ProjectBins.Select(b => b.ID), (int)idSuffixOption, separatorOption);
            List<SiteVolumeBin> sorted = SortedVolumeBins.ToList();
            AddVolumeBin(clone);
            int index = placementOption == enumSINewItemPlacementOptions.FollowClonedTemplate && sorted.Contains(source) ? sorted.IndexOf(source) + 1 : sorted.Count;
            sorted.Insert(index, clone);
            int position = 0;
            foreach (SiteVolumeBin bin in sorted)
                bin.Position = position++;
            clone.UpdateModifiedInfo();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinCopy, clone.Name, clone.Position, clone);
            return clone;
        }

        /// <summary>
        /// Deletes the bins; scenarios that used them go back to the local volumes of their site.
        /// </summary>
        public void DeleteVolumeBins(IEnumerable<SiteVolumeBin> bins)
        {
            int oldPosition = SortedVolumeBins.ToList().IndexOf(bins.FirstOrDefault());
            foreach (SiteVolumeBin bin in bins.ToList())
            {
                foreach (SiteScenario scenario in bin.LinkedSiteScenarios.ToList())
                    scenario.UnlinkVolumeBin(bin);
                RemoveVolumeBin(bin);
            }
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDelete, Name, oldPosition, this);
        }

        public void NotifySortedVolumeBinsChanged()
        {
            SendPropertyChanged(nameof(SortedVolumeBins));
        }
    }
}
