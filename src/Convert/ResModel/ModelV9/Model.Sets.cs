using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// The child sets of a V9 model that its other pieces declare but do not load: each is made on
    /// first read from the records of the stored model, as the other sets are.
    /// </summary>
    public partial class Model
    {
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_site> Model_sites
        {
            get
            {
                if (_Model_sites == null)
                {
                    _Model_sites = new HashSet<Model_site>();
                    LoadModel_sites();
                }
                return _Model_sites;
            }
        }

        private void LoadModel_sites()
        {
            if (Entity == null) return;
            var currentEntities = _Model_sites.Select(o => o.Entity).ToList();
            foreach (var entity in Entity.Model_sites.Where(a => !currentEntities.Contains(a)).ToList())
                new Model_site(entity).Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_Route> Model_Routes
        {
            get
            {
                if (_Model_Routes == null)
                {
                    _Model_Routes = new HashSet<Model_Route>();
                    LoadModel_Routes();
                }
                return _Model_Routes;
            }
        }

        private void LoadModel_Routes()
        {
            if (Entity == null) return;
            var currentEntities = _Model_Routes.Select(o => o.Entity).ToList();
            foreach (var entity in Entity.Model_Routes.Where(a => !currentEntities.Contains(a)).ToList())
                new Model_Route(entity).Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sensitivity_group> Model_sensitivity_groups
        {
            get
            {
                if (_Model_sensitivity_groups == null)
                {
                    _Model_sensitivity_groups = new HashSet<Model_sensitivity_group>();
                    LoadModel_sensitivity_groups();
                }
                return _Model_sensitivity_groups;
            }
        }

        private void LoadModel_sensitivity_groups()
        {
            if (Entity == null) return;
            var currentEntities = _Model_sensitivity_groups.Select(o => o.Entity).ToList();
            foreach (var entity in Entity.Model_sensitivity_groups.Where(a => !currentEntities.Contains(a)).ToList())
                new Model_sensitivity_group(entity).Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sequence> Model_sequences
        {
            get
            {
                if (_Model_sequences == null)
                {
                    _Model_sequences = new HashSet<Model_sequence>();
                    LoadModel_sequences();
                }
                return _Model_sequences;
            }
        }

        private void LoadModel_sequences()
        {
            if (Entity == null) return;
            var currentEntities = _Model_sequences.Select(o => o.Entity).ToList();
            foreach (var entity in Entity.Model_sequences.Where(a => !currentEntities.Contains(a)).ToList())
                new Model_sequence(entity).Model = this;
        }

        private void LoadModel_result_targets()
        {
            if (Entity == null) return;
            var currentEntities = _Model_result_targets.Select(o => o.Entity).ToList();
            foreach (var entity in Entity.Model_result_targets.Where(a => !currentEntities.Contains(a)).ToList())
                new Model_result_target(entity).Model = this;
        }
    }
}
