using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A network template of the resources: a network of a template project file (File_path,
    /// relative to the resource folder) found by its name, in one or more template groups.
    /// </summary>
    public partial class Repository_network
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string ModelSignature { get; set; }

        public string File_path { get; set; }

        public List<Repository_network_networkgroup> Repository_network_networkgroups { get; set; } = new List<Repository_network_networkgroup>();

        public UIElement Layout { get; set; }

        public Brush LayoutBrush { get; set; }
    }

    /// <summary>
    /// A template group a network template is listed in.
    /// </summary>
    public partial class Repository_network_networkgroup
    {
        public int Networkgroup_id { get; set; }
    }
}
