using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A movement class of a volume bin.
    /// </summary>
    public partial class SiteVolumeMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeMC>
    {
        public SiteVolumeMC()
            : this(null)
        {
        }

        public SiteVolumeMC(AlroVex.SI.Entities.ProjectDB.SiteVolumeMC entity)
            : base(entity)
        {
        }

        public int MCClass { get => Entity.MCClass; set => Set(Entity.MCClass, value, v => Entity.MCClass = v, nameof(MCClass)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string Display_id { get => Entity.Display_id; set => Set(Entity.Display_id, value, v => Entity.Display_id = v, nameof(Display_id)); }
        public bool IsIncluded { get => Entity.IsIncluded; set => Set(Entity.IsIncluded, value, v => Entity.IsIncluded = v, nameof(IsIncluded)); }
        public bool IsUserClass { get => Entity.IsUserClass; set => Set(Entity.IsUserClass, value, v => Entity.IsUserClass = v, nameof(IsUserClass)); }

        internal SiteVolumeBin _VolumeBin;

        public string Name_ForDisplay
        {
            get { return IsUserClass ? Name : SIResourceManager.GetStringResource("mc_name_" + MCClass) ?? Name; }
        }

        public string Display_id_ForDisplay
        {
            get { return IsUserClass ? Display_id : SIResourceManager.GetStringResource("mc_displayid_" + MCClass) ?? Display_id; }
        }

        /// <summary>
        /// The light vehicle class is always included; the others can be left out.
        /// </summary>
        public bool Is_included_editable
        {
            get { return MCClass != Movement_class.LV; }
        }

        private IEnumerable<SiteVolumeBin> Bins(bool currentFolderOnly)
        {
            SiteVolumeBinFolder folder = _VolumeBin?.VolumeBinFolder;
            if (folder == null)
                return Enumerable.Empty<SiteVolumeBin>();
            return currentFolderOnly || folder.Project == null ? folder.VolumeBins : folder.Project.AllSiteVolumeBins;
        }

        private void Apply(string parameterName, bool currentFolderOnly)
        {
            ParameterCopier.Apply(this, parameterName, Bins(currentFolderOnly).Where(b => b != _VolumeBin).Select(b => (object)b.VolumeMCs.FirstOrDefault(m => m.MCClass == MCClass)));
        }

        public void ApplyToAllSitevolumeBinsCurrentFolderCurrentMC(string parameterName)
        {
            Apply(parameterName, true);
        }

        public void ApplyToAllSiteVolumeBinsAllFoldersCurrentMC(string parameterName)
        {
            Apply(parameterName, false);
        }
    }
}
