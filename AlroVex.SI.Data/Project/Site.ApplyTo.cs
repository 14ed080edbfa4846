using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    // The site scopes of the "apply to" commands of the site input windows: the record a control
    // is bound to gives the named property to the same record of every site of the scope (the
    // sites of the project, of its folder, of the selected networks or of all networks), or to
    // the records of the other kind the scope names; each other site so changed is marked edited,
    // as the resets of the same windows do.

    public partial class Site : IAllSites, IAllSitesCurrentFolder, IAllSitesAllSelectedNetworks, IAllSitesAllNetworks, IAllSitesCurrentFolderModelParameter
    {
        /// <summary>
        /// Gives the source's named value to the records that recordsOf picks in each site of the
        /// scope (this site alone when there is no scope), then does what follows to each site, and
        /// marks each other site edited.
        /// </summary>
        internal void ApplyToSites(object source, string parameterName, SiteScope? scope, Func<Site, IEnumerable<object>> recordsOf, Action<Site> then = null)
        {
            IEnumerable<Site> sites = scope.HasValue ? ScopeSites(scope.Value) : new[] { this };
            foreach (Site site in sites.Where(s => s != null).ToList())
            {
                ParameterCopier.Apply(source, parameterName, recordsOf(site));
                then?.Invoke(site);
                if (site != this)
                    Project?.MarkObjectAsEdited(site);
            }
        }

        public void ApplyToAllSites(string parameterName) => ApplyToSites(this, parameterName, SiteScope.All, s => new[] { s });
        public void ApplyToAllSitesCurrentFolder(string parameterName) => ApplyToSites(this, parameterName, SiteScope.CurrentFolder, s => new[] { s });
        public void ApplyToAllSitesAllSelectedNetworks(string parameterName) => ApplyToSites(this, parameterName, SiteScope.AllSelectedNetworks, s => new[] { s });
        public void ApplyToAllSitesAllNetworks(string parameterName) => ApplyToSites(this, parameterName, SiteScope.AllNetworks, s => new[] { s });

        /// <summary>
        /// A site setting the advanced model settings show beside the model parameters (the cost
        /// unit) goes to the sites of the folder under the model parameter scope.
        /// </summary>
        public void ApplyToAllSitesCurrentFolderModelParameter(string parameterName) => ApplyToAllSitesCurrentFolder(parameterName);
    }

    public partial class Site_modelsetting : IAllSitesModelParameter, IAllSitesCurrentFolderModelParameter, IAllSitesAllSelectedNetworksModelParameter, IAllSitesAllNetworksModelParameter,
        IAllSites, IAllSitesCurrentFolder, IAllSitesAllSelectedNetworks, IAllSitesAllNetworks
    {
        private void ApplyTo(string parameterName, Site.SiteScope scope) => _Site?.ApplyToSites(this, parameterName, scope, s => new[] { s.ModelSetting });

        public void ApplyToAllSitesModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolderModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworksModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworksModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllNetworks);

        // The same scopes as the site input windows' quick input names them.
        public void ApplyToAllSites(string parameterName) => ApplyTo(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolder(string parameterName) => ApplyTo(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworks(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworks(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Sitemodelparameter : IAllSitesModelParameter, IAllSitesCurrentFolderModelParameter, IAllSitesAllSelectedNetworksModelParameter, IAllSitesAllNetworksModelParameter,
        IAllSites, IAllSitesCurrentFolder, IAllSitesAllSelectedNetworks, IAllSitesAllNetworks
    {
        private void ApplyTo(string parameterName, Site.SiteScope scope) => _Site?.ApplyToSites(this, parameterName, scope, s => new[] { s.SiteModelParameter });

        public void ApplyToAllSitesModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolderModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworksModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworksModelParameter(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllNetworks);

        // The same scopes as the site input windows' quick input names them.
        public void ApplyToAllSites(string parameterName) => ApplyTo(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolder(string parameterName) => ApplyTo(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworks(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworks(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Analysis : IAllSitesAnalysi, IAllSitesCurrentFolderAnalysis, IAllSitesAllSelectedNetworksAnalysis, IAllSitesAllNetworksAnalysis
    {
        private void ApplyTo(string parameterName, Site.SiteScope scope) => _Site?.ApplyToSites(this, parameterName, scope, s => new[] { s.AnalysisData });

        public void ApplyToAllSitesAnalysi(string parameterName) => ApplyTo(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolderAnalysis(string parameterName) => ApplyTo(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworksAnalysis(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworksAnalysis(string parameterName) => ApplyTo(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Movement_class : ISiteAllMCs, IAllSitesCurrentMC, IAllSitesAllMCs, IAllSitesCurrentFolderCurrentMC, IAllSitesCurrentFolderAllMCs,
        IAllSitesAllSelectedNetworksCurrentMC, IAllSitesAllSelectedNetworksAllMCs, IAllSitesAllNetworksCurrentMC, IAllSitesAllNetworksAllMCs
    {
        /// <summary>
        /// Every movement class of the sites of the scope (this site alone when there is none).
        /// </summary>
        private void ApplyToAllClasses(string parameterName, Site.SiteScope? scope) => Site?.ApplyToSites(this, parameterName, scope, s => s.Movement_classes);

        public void ApplyToSiteAllMCs(string parameterName) => ApplyToAllClasses(parameterName, null);
        public void ApplyToAllSitesAllMCs(string parameterName) => ApplyToAllClasses(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesCurrentFolderAllMCs(string parameterName) => ApplyToAllClasses(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllSitesAllSelectedNetworksAllMCs(string parameterName) => ApplyToAllClasses(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllNetworksAllMCs(string parameterName) => ApplyToAllClasses(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Sequence : IApplyToSequence, IAllSequencesAllSites
    {
        /// <summary>
        /// The sequences of this sequence's site (its own, not those of a common control group).
        /// </summary>
        public void ApplyToSequence(string parameterName) => Site?.ApplyToSites(this, parameterName, null, s => s.SiteSequences);

        public void ApplyToAllSequencesAllSites(string parameterName) => Site?.ApplyToSites(this, parameterName, Site.SiteScope.All, s => s.SiteSequences);
    }
}
