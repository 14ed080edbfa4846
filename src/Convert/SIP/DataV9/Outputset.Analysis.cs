using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// The analysis outputs of an output set and its site, which the other pieces declare and their
    /// children link to: loaded on first read from the stored output set, as its other sets are.
    /// </summary>
    public partial class Outputset
    {
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_design_life> Output_analysis_design_lifes
        {
            get
            {
                if (_Output_analysis_design_lifes == null)
                {
                    _Output_analysis_design_lifes = new HashSet<Output_analysis_design_life>();
                    LoadOutput_analysis_design_lifes();
                }
                return _Output_analysis_design_lifes;
            }
        }

        private void LoadOutput_analysis_design_lifes()
        {
            if (Entity == null)
                return;
            var currentEntities = _Output_analysis_design_lifes.Select(o => o.Entity).ToList();
            foreach (var child in Entity.Output_analysis_design_lifes.Where(e => !currentEntities.Contains(e)).ToList())
                new Output_analysis_design_life(child).Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_flow_scale> Output_analysis_flow_scales
        {
            get
            {
                if (_Output_analysis_flow_scales == null)
                {
                    _Output_analysis_flow_scales = new HashSet<Output_analysis_flow_scale>();
                    LoadOutput_analysis_flow_scales();
                }
                return _Output_analysis_flow_scales;
            }
        }

        private void LoadOutput_analysis_flow_scales()
        {
            if (Entity == null)
                return;
            var currentEntities = _Output_analysis_flow_scales.Select(o => o.Entity).ToList();
            foreach (var child in Entity.Output_analysis_flow_scales.Where(e => !currentEntities.Contains(e)).ToList())
                new Output_analysis_flow_scale(child).Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_sensitivity> Output_analysis_sensitivities
        {
            get
            {
                if (_Output_analysis_sensitivities == null)
                {
                    _Output_analysis_sensitivities = new HashSet<Output_analysis_sensitivity>();
                    LoadOutput_analysis_sensitivities();
                }
                return _Output_analysis_sensitivities;
            }
        }

        private void LoadOutput_analysis_sensitivities()
        {
            if (Entity == null)
                return;
            var currentEntities = _Output_analysis_sensitivities.Select(o => o.Entity).ToList();
            foreach (var child in Entity.Output_analysis_sensitivities.Where(e => !currentEntities.Contains(e)).ToList())
                new Output_analysis_sensitivity(child).Outputset = this;
        }

        private void LoadOutput_site_vehicle_annuals()
        {
            if (Entity == null)
                return;
            var currentEntities = _Output_site_vehicle_annuals.Select(o => o.Entity).ToList();
            foreach (var child in Entity.Output_site_vehicle_annuals.Where(e => !currentEntities.Contains(e)).ToList())
                new Output_site_vehicle_annual(child).Outputset = this;
        }

        /// <summary>
        /// The site whose outputs these are; setting it moves the output set and its record between
        /// the sites' output sets.
        /// </summary>
        public Site DBSite
        {
            get => _DBSite;
            set
            {
                if (_DBSite == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _DBSite;
                if (previousValue != null)
                {
                    Entity.DBSite = null;
                    previousValue.Entity.Outputsets.Remove(Entity);
                    _DBSite = null;
                    previousValue.Outputsets.Remove(this);
                }
                _DBSite = value;
                if (value != null)
                {
                    value.Outputsets.Add(this);
                    if (Entity.DBSite != value.Entity)
                    {
                        Entity.DBSite = value.Entity;
                        value.Entity.Outputsets.Add(Entity);
                    }
                }
                SendPropertyChanged("DBSite");
            }
        }
    }
}
