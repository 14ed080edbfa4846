using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    // The network and route scopes of the "apply to" commands of the network and route data
    // windows: the record a control is bound to gives the named property to the same record of
    // every network (or route) of the scope; the class records to those of the same class, or of
    // every class.

    public partial class Network : IAllNetworks, IAllNetworksCurrentFolder
    {
        /// <summary>
        /// The networks of the project, or of this network's folder.
        /// </summary>
        internal IEnumerable<Network> ScopeNetworks(bool currentFolder)
        {
            return (currentFolder ? NetworkFolder?.SortedNetworks : Project?.AllNetworks) ?? Enumerable.Empty<Network>();
        }

        public void ApplyToAllNetworks(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeNetworks(false));
        }

        public void ApplyToAllNetworksCurrentFolder(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeNetworks(true));
        }
    }

    public partial class Analysis : IAllNetworksAnalysi, IAllNetworksCurrentFolderAnalysi
    {
        /// <summary>
        /// The network whose analysis settings these are (none for a site's).
        /// </summary>
        internal Network _Network;

        public void ApplyToAllNetworksAnalysi(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, (_Network?.ScopeNetworks(false) ?? Enumerable.Empty<Network>()).Select(n => n.AnalysisData));
        }

        public void ApplyToAllNetworksCurrentFolderAnalysi(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, (_Network?.ScopeNetworks(true) ?? Enumerable.Empty<Network>()).Select(n => n.AnalysisData));
        }
    }

    public partial class Network_mc : IAllNetworksCurrentMC, IAllNetworksAllMCs, IAllNetworksCurrentFolderCurrentMC, IAllNetworksCurrentFolderAllMCs
    {
        private IEnumerable<object> ScopeClasses(bool currentFolder, bool allClasses)
        {
            return (Network?.ScopeNetworks(currentFolder) ?? Enumerable.Empty<Network>())
                .SelectMany(n => n.Network_mcs).Where(m => allClasses || m.MC_class == MC_class);
        }

        public void ApplyToAllNetworksCurrentMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeClasses(false, false));
        }

        public void ApplyToAllNetworksAllMCs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeClasses(false, true));
        }

        public void ApplyToAllNetworksCurrentFolderCurrentMC(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeClasses(true, false));
        }

        public void ApplyToAllNetworksCurrentFolderAllMCs(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, ScopeClasses(true, true));
        }
    }

    /// <summary>
    /// The networks a route scope reaches.
    /// </summary>
    internal enum NetworkScope
    {
        SelectedNetworks,
        CurrentFolder,
        AllNetworks
    }

    public partial class Route : IAllRoutes, IAllSelectedNetworksAllRoutes, IAllNetworksAllRoutesCurrentFolder, IAllNetworksAllRoutes
    {
        /// <summary>
        /// The networks whose routes a scope reaches: the selected networks, those of this
        /// route's network folder, or all of the project.
        /// </summary>
        internal IEnumerable<Network> ScopeNetworks(NetworkScope scope)
        {
            IEnumerable<Network> networks = scope switch
            {
                NetworkScope.SelectedNetworks => Network?.Project?.CurrentSelectedNetworksExcludeFolders,
                NetworkScope.CurrentFolder => Network?.ScopeNetworks(true),
                _ => Network?.ScopeNetworks(false)
            };
            return (networks ?? Enumerable.Empty<Network>()).ToList();
        }

        private IEnumerable<Network> ApplyToRoutesOf(string parameterName, IEnumerable<Network> networks)
        {
            ParameterCopier.Apply(this, parameterName, networks.SelectMany(n => n.SortedRoutes));
            return networks;
        }

        public void ApplyToAllRoutes(string parameterName)
        {
            ParameterCopier.Apply(this, parameterName, Network?.SortedRoutes ?? Enumerable.Empty<Route>());
        }

        public IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutes(string parameterName)
        {
            return ApplyToRoutesOf(parameterName, ScopeNetworks(NetworkScope.SelectedNetworks));
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolder(string parameterName)
        {
            return ApplyToRoutesOf(parameterName, ScopeNetworks(NetworkScope.CurrentFolder));
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutes(string parameterName)
        {
            return ApplyToRoutesOf(parameterName, ScopeNetworks(NetworkScope.AllNetworks));
        }
    }

    public partial class Route_mc : IAllRoutesCurrentMC, IAllRoutesAllMCs, IAllSelectedNetworksAllRoutesCurrentMC, IAllSelectedNetworksAllRoutesAllMCs,
        IAllNetworksAllRoutesCurrentFolderCurrentMC, IAllNetworksAllRoutesCurrentFolderAllMCs, IAllNetworksAllRoutesCurrentMC, IAllNetworksAllRoutesAllMCs
    {
        private IEnumerable<Network> ApplyToClassesOf(string parameterName, IEnumerable<Network> networks, bool allClasses)
        {
            ParameterCopier.Apply(this, parameterName, networks.SelectMany(n => n.SortedRoutes).SelectMany(r => r.Route_mcs)
                .Where(m => allClasses || m.MC_class == MC_class));
            return networks;
        }

        private IEnumerable<Network> Scope(NetworkScope scope)
        {
            return Route?.ScopeNetworks(scope) ?? Enumerable.Empty<Network>();
        }

        public void ApplyToAllRoutesCurrentMC(string parameterName)
        {
            ApplyToClassesOf(parameterName, Route?.Network == null ? Enumerable.Empty<Network>() : new[] { Route.Network }, false);
        }

        public void ApplyToAllRoutesAllMCs(string parameterName)
        {
            ApplyToClassesOf(parameterName, Route?.Network == null ? Enumerable.Empty<Network>() : new[] { Route.Network }, true);
        }

        public IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutesCurrentMC(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.SelectedNetworks), false);
        }

        public IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutesAllMCs(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.SelectedNetworks), true);
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolderCurrentMC(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.CurrentFolder), false);
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolderAllMCs(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.CurrentFolder), true);
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentMC(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.AllNetworks), false);
        }

        public IEnumerable<Network> ApplyToAllNetworksAllRoutesAllMCs(string parameterName)
        {
            return ApplyToClassesOf(parameterName, Scope(NetworkScope.AllNetworks), true);
        }
    }
}
