using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// One parameter of a sensitivity analysis: its range and increment, or a constant factor.
    /// </summary>
    public partial class Sensitivity_group : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sensitivity_group>
    {
        public Sensitivity_group()
            : this(null)
        {
        }

        public Sensitivity_group(AlroVex.SI.Entities.ProjectDB.Sensitivity_group entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The parameter the group varies (1 the demand flow scale), which the analysis and the
        /// old file import read and write under this name.
        /// </summary>
        public int Selected_parameter { get => Entity.Selected_parameter; set => Set(Entity.Selected_parameter, value, v => Entity.Selected_parameter = v, nameof(Selected_parameter)); }
        public float Lower { get => Entity.Lower; set => Set(Entity.Lower, value, v => Entity.Lower = v, nameof(Lower)); }
        public float Upper { get => Entity.Upper; set => Set(Entity.Upper, value, v => Entity.Upper = v, nameof(Upper)); }
        public float Increment { get => Entity.Increment; set => Set(Entity.Increment, value, v => Entity.Increment = v, nameof(Increment)); }
        public float Constant_factor { get => Entity.Constant_factor; set => Set(Entity.Constant_factor, value, v => Entity.Constant_factor = v, nameof(Constant_factor)); }
        public bool Is_constant_factor_applied { get => Entity.Is_constant_factor_applied; set => Set(Entity.Is_constant_factor_applied, value, v => Entity.Is_constant_factor_applied = v, nameof(Is_constant_factor_applied)); }

        /// <summary>
        /// The name of the parameter the group varies.
        /// </summary>
        public string ParameterName
        {
            get { return AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringSensitivityParameter_" + Entity.Selected_parameter.ToString(System.Globalization.CultureInfo.InvariantCulture)) ?? Entity.Selected_parameter.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
