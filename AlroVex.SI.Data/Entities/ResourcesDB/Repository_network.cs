using System.Collections.Generic;

namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: a network template (a network of a template project
    /// file in the resource folder) and the template groups it is listed in.
    /// </summary>
    public partial class Repository_network
    {
        public string File_path { get; set; }
        public string ModelSignature { get; set; }
        public string Name { get; set; }
        public int Repository_network_id { get; set; }
        public string Title { get; set; }
        public ICollection<Repository_network_networkgroup> Repository_network_networkgroups { get; set; } = new HashSet<Repository_network_networkgroup>();
    }

    /// <summary>
    /// Stored record of the resource database: a template group a network template is listed in.
    /// </summary>
    public partial class Repository_network_networkgroup
    {
        public int Networkgroup_id { get; set; }
        public int Repository_network_id { get; set; }
        public int Repository_network_networkgroup_id { get; set; }
        public Repository_network Repository_network { get; set; }
    }
}
