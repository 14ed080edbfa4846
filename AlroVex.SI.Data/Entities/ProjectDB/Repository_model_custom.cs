using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Repository_model_custom.
    /// </summary>
    public partial class Repository_model_custom
    {
        public int Repository_model_custom_id { get; set; }
        public int Base_model_id { get; set; }
        public string Displayname { get; set; }
        public byte[] Model_stream { get; set; }
        public string Modelsignature { get; set; }
        public int Project_id { get; set; }
        public virtual Project Project { get; set; }
    }
}
