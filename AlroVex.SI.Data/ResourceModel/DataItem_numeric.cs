using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// A numeric data item of the resource database with its ranges.
    /// </summary>
    public partial class DataItem_numeric : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.DataItem_numeric>
    {
        public DataItem_numeric(global::AlroVex.SI.Entities.ResourcesDB.DataItem_numeric entity)
            : base(entity)
        {
        }

        public string Name
        {
            get { return Entity.Name; }
        }

        public string Name_resource
        {
            get { return Entity.Name_resource; }
        }

        public int Datatype
        {
            get { return Entity.Datatype; }
        }

        /// <summary>
        /// True when the item means the same in every model, so its value may be applied to sites
        /// of other models.
        /// </summary>
        public bool Universalmodel
        {
            get { return Entity.Universalmodel; }
        }

        /// <summary>
        /// The range for the base model and control type: the most specific stored range, where a
        /// range stored for model or control type 0 holds for any; null when none holds.
        /// </summary>
        public DataItemRange_numeric GetRange(int baseModelId, enumSISiteControlTypes controlType)
        {
            var range = Entity.DataItemRange_numerics
                .Where(r => (r.Base_model_id == 0 || r.Base_model_id == baseModelId) && (r.Sitecontroltype == 0 || r.Sitecontroltype == (int)controlType))
                .OrderByDescending(r => (r.Base_model_id != 0 ? 2 : 0) + (r.Sitecontroltype != 0 ? 1 : 0))
                .FirstOrDefault();
            return range == null ? null : new DataItemRange_numeric(range);
        }
    }
}
