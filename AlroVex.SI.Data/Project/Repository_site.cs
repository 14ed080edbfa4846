using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A site template of the resources: a site of a template project file (File_path, relative to
    /// the resource folder) found by its name, for a type of site and a model.
    /// </summary>
    public partial class Repository_site
    {
        public string Name { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The kind of template (an enumSITemplateTypes value).
        /// </summary>
        public int Type { get; set; }

        public string Model_signature { get; set; }

        public string File_path { get; set; }

        /// <summary>
        /// The drawing of the site that the template dialog shows, and the brush that paints it.
        /// </summary>
        public UIElement Layout { get; set; }

        public Brush LayoutBrush { get; set; }
    }
}
