using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeBinFolder
    {
        private Project _Project;

        /// <summary>
        /// The project that holds this folder of zone groups.
        /// </summary>
        public Project Project
        {
            get => _Project;
            set
            {
                if (_Project == value)
                    return;
                SendPropertyChanging();
                _Project = value;
                Entity.Project = value?.Entity;
                SendPropertyChanged(nameof(Project));
            }
        }

        public IEnumerable<AssignVolumeBin> SortedVolumeBins
        {
            get { return VolumeBins.OrderBy(b => b.Position).ToList(); }
        }

        public bool HasVolumeBins
        {
            get { return VolumeBins.Any(); }
        }

        /// <summary>
        /// A new zone group (volume bin) at the end of the folder, with the movement classes of
        /// the model.
        /// </summary>
        public AssignVolumeBin AddNewVolumeBin(Model model)
        {
            IEnumerable<AssignVolumeBin> allBins = Project == null ? VolumeBins : Project.AssignVolumeBinFolders.SelectMany(f => f.VolumeBins);
            AssignVolumeBin bin = new AssignVolumeBin();
            bin.Name = Project.GetNewUniqueName("Zone group", allBins.Select(b => b.Name));
            bin.ID = Project.GetNewUniqueName("ZG", allBins.Select(b => b.ID));
            bin.Position = VolumeBins.Count;
            bin.InitialiseVolumeMCs(model);
            bin.InitialiseCreatedModifiedInfo();
            bin.VolumeBinFolder = this;
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinAdd, bin.Name, bin.Position, bin);
            return bin;
        }

        /// <summary>
        /// A copy of the zone group (zones, volume sets with their matrices, classes and O-D
        /// selections) in this folder.
        /// </summary>
        public AssignVolumeBin CloneVolumeBin(AssignVolumeBin source, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption,
            enumSINewItemPlacementOptions placementOption, object idSeparatorOption, bool notify)
        {
            IEnumerable<AssignVolumeBin> allBins = Project == null ? VolumeBins : Project.AssignVolumeBinFolders.SelectMany(f => f.VolumeBins);
            AssignVolumeBin clone = new AssignVolumeBin(RecordCopier.CloneVolumeBin(source.Entity));
            clone.Name = Project.GetNewUniqueName(source.Name, allBins.Select(b => b.Name));
            clone.ID = Project.GetNewUniqueName(source.ID, allBins.Select(b => b.ID));
            if (source.VolumeBinFolder == this)
            {
                foreach (AssignVolumeBin other in VolumeBins.Where(b => b.Position > source.Position))
                    other.Position++;
                clone.Position = source.Position + 1;
            }
            else
            {
                clone.Position = VolumeBins.Count;
            }
            clone.VolumeBinFolder = this;
            if (notify)
            {
                NotifySortedVolumeBinsChanged();
                _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinCopy, clone.Name, clone.Position, clone);
            }
            return clone;
        }

        /// <summary>
        /// Removes the zone groups; schemes that used them lose their demand.
        /// </summary>
        public void DeleteVolumeBins(List<AssignVolumeBin> bins)
        {
            int oldPosition = SortedVolumeBins.ToList().IndexOf(bins.FirstOrDefault());
            foreach (AssignVolumeBin bin in bins)
            {
                foreach (AssignScheme scheme in bin.LinkedAssignSchemes.ToList())
                    scheme.VolumeBin = null;
                bin.VolumeBinFolder = null;
            }
            int position = 0;
            foreach (AssignVolumeBin bin in SortedVolumeBins)
                bin.Position = position++;
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDelete, Name, oldPosition, this);
        }

        public void NotifySortedVolumeBinsChanged()
        {
            SendPropertyChanged(nameof(SortedVolumeBins));
            SendPropertyChanged(nameof(HasVolumeBins));
        }

        public void AddVolumeBin(AssignVolumeBin bin)
        {
            bin.Position = VolumeBins.Count;
            bin.VolumeBinFolder = this;
            NotifySortedVolumeBinsChanged();
        }

        public void MoveVolumeBinDown(AssignVolumeBin bin)
        {
            Network.MoveInOrder(SortedVolumeBins.ToList(), bin, true, b => b.Position, (b, p) => b.Position = p);
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, bin.Name, bin.Position, bin);
        }

        public void MoveVolumeBinUp(AssignVolumeBin bin)
        {
            Network.MoveInOrder(SortedVolumeBins.ToList(), bin, false, b => b.Position, (b, p) => b.Position = p);
            NotifySortedVolumeBinsChanged();
            _Project?.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, bin.Name, bin.Position, bin);
        }
    }
}
