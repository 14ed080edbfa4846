using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The fuel consumption or emission rate model of a movement class for one emission class.
    /// </summary>
    public partial class Mc_fuel_emission : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission>,
        ISiteAllMCs, IAllSitesCurrentMC, IAllSitesAllMCs, IAllSitesCurrentFolderCurrentMC, IAllSitesCurrentFolderAllMCs,
        IAllSitesAllSelectedNetworksCurrentMC, IAllSitesAllSelectedNetworksAllMCs, IAllSitesAllNetworksCurrentMC, IAllSitesAllNetworksAllMCs
    {
        public Mc_fuel_emission()
            : this(null)
        {
        }

        public Mc_fuel_emission(AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission entity)
            : base(entity)
        {
        }

        public int Emission_class { get => Entity.Emission_class; set => Set(Entity.Emission_class, value, v => Entity.Emission_class = v, nameof(Emission_class)); }
        public float A { get => Entity.A; set => Set(Entity.A, value, v => Entity.A = v, nameof(A)); }
        public float B { get => Entity.B; set => Set(Entity.B, value, v => Entity.B = v, nameof(B)); }
        public float Beta1 { get => Entity.Beta1; set => Set(Entity.Beta1, value, v => Entity.Beta1 = v, nameof(Beta1)); }
        public float Beta2 { get => Entity.Beta2; set => Set(Entity.Beta2, value, v => Entity.Beta2 = v, nameof(Beta2)); }
        public float Idle { get => Entity.Idle; set => Set(Entity.Idle, value, v => Entity.Idle = v, nameof(Idle)); }

        internal Movement_class _Movement_class;

        public Movement_class Movement_class
        {
            get { return _Movement_class; }
        }

        private Site Site
        {
            get { return _Movement_class?.Site; }
        }

        /// <summary>
        /// Takes the model's rates for this movement class and emission class.
        /// </summary>
        internal void ResetDefaults()
        {
            var model = Site?.Model?.Model_MC_fuel_emissions.FirstOrDefault(m => m.MC_class == _Movement_class.MC_class && m.Emission_class == Emission_class);
            ParameterCopier.Copy(model, this, nameof(A), nameof(B), nameof(Beta1), nameof(Beta2), nameof(Idle));
        }

        /// <summary>
        /// The same emission class of the given movement classes.
        /// </summary>
        private IEnumerable<object> Targets(IEnumerable<Site> sites, bool allClasses)
        {
            return sites.SelectMany(s => s.Movement_classes)
                .Where(mc => allClasses || mc.MC_class == _Movement_class.MC_class)
                .Select(mc => (object)mc.Mc_fuel_emissions.FirstOrDefault(e => e.Emission_class == Emission_class));
        }

        public void ApplyToSiteAllMCs(string parameterName)
        {
            Site?.ApplyToSites(this, parameterName, null, s => Targets(new[] { s }, true));
        }

        public void ApplyToAllSitesCurrentMC(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.All, s => Targets(new[] { s }, false));
        public void ApplyToAllSitesAllMCs(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.All, s => Targets(new[] { s }, true));
        public void ApplyToAllSitesCurrentFolderCurrentMC(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.CurrentFolder, s => Targets(new[] { s }, false));
        public void ApplyToAllSitesCurrentFolderAllMCs(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.CurrentFolder, s => Targets(new[] { s }, true));
        public void ApplyToAllSitesAllSelectedNetworksCurrentMC(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllSelectedNetworks, s => Targets(new[] { s }, false));
        public void ApplyToAllSitesAllSelectedNetworksAllMCs(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllSelectedNetworks, s => Targets(new[] { s }, true));
        public void ApplyToAllSitesAllNetworksCurrentMC(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllNetworks, s => Targets(new[] { s }, false));
        public void ApplyToAllSitesAllNetworksAllMCs(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllNetworks, s => Targets(new[] { s }, true));
    }
}
