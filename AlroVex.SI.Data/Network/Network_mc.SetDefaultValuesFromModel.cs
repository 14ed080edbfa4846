using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network_mc
    {
        /// <summary>
        /// Takes the model's network settings of this movement class.
        /// </summary>
        public void SetDefaultValuesFromModel(Model model)
        {
            var modelMC = model?.Model_Network_mcs.FirstOrDefault(m => m.MC_class == MC_class);
            if (modelMC == null)
                return;
            ObjectReflector.CopySIDataClassToClass(modelMC, this, false, new string[] { "Network_mc_id", "Network_id", "MC_class" });
        }
    }
}
