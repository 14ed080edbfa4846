using System.Collections;
using System.Reflection;

namespace AlroVex.SI.Resources
{
    public partial class Model
    {
        /// <summary>
        /// Drops the wrappers of the child records, so they are made again from the stored records
        /// on their next read, and tells the views of the model to read it again.
        /// </summary>
        internal void Reload()
        {
            foreach (FieldInfo field in typeof(Model).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (typeof(IEnumerable).IsAssignableFrom(field.FieldType))
                    field.SetValue(this, null);
            }
            _Createddate = null;
            _Lastmodifieddate = null;
            SendPropertyChanged(string.Empty);
        }
    }
}
