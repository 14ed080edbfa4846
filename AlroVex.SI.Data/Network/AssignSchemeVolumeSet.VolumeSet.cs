using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeVolumeSet
    {
        private AssignVolumeSet _VolumeSet;

        /// <summary>
        /// The O-D volume set of the zone group that the demand scenario assigns.
        /// </summary>
        public AssignVolumeSet VolumeSet
        {
            get
            {
                if (_VolumeSet == null && Entity.VolumeSet != null)
                    _VolumeSet = DemandScenario?.AssignScheme?.VolumeBin?.VolumeSets.FirstOrDefault(v => v.Entity == Entity.VolumeSet);
                return _VolumeSet;
            }
            set
            {
                if (_VolumeSet == value)
                    return;
                SendPropertyChanging();
                _VolumeSet = value;
                Entity.VolumeSet = value?.Entity;
                SendPropertyChanged(nameof(VolumeSet));
            }
        }
    }
}
