using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A movement class of a site (light vehicles, heavy vehicles, buses, cycles, trams, trucks and
    /// user classes), with its vehicle, cost and emission parameters.
    /// </summary>
    public partial class Movement_class : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_class>
    {
        /// <summary>
        /// The MC_class numbers: all classes together, then the classes in their display order.
        /// </summary>
        internal const int AllClasses = 0, LV = 1, HV = 2, B = 3, C = 4, T = 5, TR = 6, U1 = 7;

        public Movement_class()
            : this(null)
        {
        }

        public Movement_class(AlroVex.SI.Entities.ProjectDB.Movement_class entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The class that stands for all movement classes together in the dialogs and displays.
        /// </summary>
        public static Movement_class All { get; } = new Movement_class(new AlroVex.SI.Entities.ProjectDB.Movement_class { MC_class = AllClasses, Name = "All", Display_id = "All", Is_included = true });

        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string Display_id { get => Entity.Display_id; set => Set(Entity.Display_id, value, v => Entity.Display_id = v, nameof(Display_id)); }
        public bool Is_userclass { get => Entity.Is_userclass; set => Set(Entity.Is_userclass, value, v => Entity.Is_userclass = v, nameof(Is_userclass)); }
        public int Base_class { get => Entity.Base_class; set => Set(Entity.Base_class, value, v => Entity.Base_class = v, nameof(Base_class)); }
        public bool Is_included { get => Entity.Is_included; set => Set(Entity.Is_included, value, v => Entity.Is_included = v, nameof(Is_included)); }
        public bool Is_included_editable { get => Entity.Is_included_editable; set => Set(Entity.Is_included_editable, value, v => Entity.Is_included_editable = v, nameof(Is_included_editable)); }
        public float Pc_equivalent { get => Entity.Pc_equivalent; set => Set(Entity.Pc_equivalent, value, v => Entity.Pc_equivalent = v, nameof(Pc_equivalent)); }
        public int Cost_method { get => Entity.Cost_method; set => Set(Entity.Cost_method, value, v => Entity.Cost_method = v, nameof(Cost_method)); }
        public float Fuel_pump_price { get => Entity.Fuel_pump_price; set => Set(Entity.Fuel_pump_price, value, v => Entity.Fuel_pump_price = v, nameof(Fuel_pump_price)); }
        public float Resource_cost_factor { get => Entity.Resource_cost_factor; set => Set(Entity.Resource_cost_factor, value, v => Entity.Resource_cost_factor = v, nameof(Resource_cost_factor)); }
        public float Run_cost_fuel_ratio { get => Entity.Run_cost_fuel_ratio; set => Set(Entity.Run_cost_fuel_ratio, value, v => Entity.Run_cost_fuel_ratio = v, nameof(Run_cost_fuel_ratio)); }
        public float Average_income { get => Entity.Average_income; set => Set(Entity.Average_income, value, v => Entity.Average_income = v, nameof(Average_income)); }
        public float Time_value_factor { get => Entity.Time_value_factor; set => Set(Entity.Time_value_factor, value, v => Entity.Time_value_factor = v, nameof(Time_value_factor)); }
        public bool Is_fuel_consumption_included { get => Entity.Is_fuel_consumption_included; set => Set(Entity.Is_fuel_consumption_included, value, v => Entity.Is_fuel_consumption_included = v, nameof(Is_fuel_consumption_included)); }
        public bool Is_emissions_included { get => Entity.Is_emissions_included; set => Set(Entity.Is_emissions_included, value, v => Entity.Is_emissions_included = v, nameof(Is_emissions_included)); }
        public float Mass { get => Entity.Mass; set => Set(Entity.Mass, value, v => Entity.Mass = v, nameof(Mass)); }
        public float Max_power { get => Entity.Max_power; set => Set(Entity.Max_power, value, v => Entity.Max_power = v, nameof(Max_power)); }
        public float Co2_to_fuel_ratio { get => Entity.Co2_to_fuel_ratio; set => Set(Entity.Co2_to_fuel_ratio, value, v => Entity.Co2_to_fuel_ratio = v, nameof(Co2_to_fuel_ratio)); }
        public int Applicable_AFE_model { get => Entity.Applicable_AFE_model; set => Set(Entity.Applicable_AFE_model, value, v => Entity.Applicable_AFE_model = v, nameof(Applicable_AFE_model)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public float LowerLimitOfSpeedEfficiency { get => Entity.LowerLimitOfSpeedEfficiency; set => Set(Entity.LowerLimitOfSpeedEfficiency, value, v => Entity.LowerLimitOfSpeedEfficiency = v, nameof(LowerLimitOfSpeedEfficiency)); }

        internal Site _Site;

        public Site Site
        {
            get { return _Site; }
        }

        public bool IsAllClass
        {
            get { return MC_class == AllClasses; }
        }

        /// <summary>
        /// The flow regime of the class (enumMovementClassFlowRegime): the classes of a site all
        /// move under the intersection regime, the one regime the model has.
        /// </summary>
        public int FlowRegime
        {
            get { return (int)enumMovementClassFlowRegime.Intersection; }
        }

        /// <summary>
        /// The wrapper of the site's class record (null when the record is not one of the site's).
        /// </summary>
        internal static Movement_class Find(Site site, AlroVex.SI.Entities.ProjectDB.Movement_class entity)
        {
            if (entity == null)
                return null;
            return site?.Movement_classes.FirstOrDefault(m => m.Entity == entity) ?? new Movement_class(entity);
        }

        public int MCID
        {
            get { return MC_class; }
        }

        public int ID
        {
            get { return MC_class; }
        }

        public int Display_id_Position
        {
            get { return MC_class; }
        }

        private string Resource(string key, string fallback)
        {
            if (Is_userclass || string.IsNullOrEmpty(key))
                return fallback;
            return SIResourceManager.GetStringResource(key) ?? fallback;
        }

        public string Name_ForDisplay
        {
            get { return Resource(Entity.Name_resourcekey, Name); }
        }

        public string Display_id_ForDisplay
        {
            get { return Resource(Entity.Display_id_resourcekey, Display_id); }
        }

        /// <summary>
        /// The class's display id as shown for the primary class of a movement.
        /// </summary>
        public string Display_id_Primary
        {
            get { return Display_id; }
        }

        public string LongName_ForDisplay
        {
            get { return string.Format("{0} ({1})", Name_ForDisplay, Display_id_ForDisplay); }
        }

        #region Emissions

        private HashSet<Mc_fuel_emission> _Mc_fuel_emissions;

        public HashSet<Mc_fuel_emission> Mc_fuel_emissions
        {
            get { return LoadChildren(ref _Mc_fuel_emissions, Entity.Mc_fuel_emissions, e => new Mc_fuel_emission(e) { _Movement_class = this }); }
        }

        /// <summary>
        /// The class's merge parameters (of merge type 1), made when the class has none yet.
        /// </summary>
        public Mc_merge_param MCMergeParam
        {
            get
            {
                Mc_merge_param param = Mc_merge_params.FirstOrDefault(m => m.Merge_type == 1);
                if (param == null)
                {
                    param = new Mc_merge_param { Merge_type = 1 };
                    AddChild(Mc_merge_params, Entity.Mc_merge_params, param, param.Entity);
                }
                return param;
            }
        }

        private HashSet<Mc_merge_param> _Mc_merge_params;

        /// <summary>
        /// The merge parameters of the class, one for each merge type.
        /// </summary>
        public HashSet<Mc_merge_param> Mc_merge_params
        {
            get { return LoadChildren(ref _Mc_merge_params, Entity.Mc_merge_params, e => new Mc_merge_param(e)); }
        }

        public IEnumerable<Mc_fuel_emission> SortedMCFuelEmissions
        {
            get { return Mc_fuel_emissions.OrderBy(e => e.Emission_class).ToList(); }
        }

        #endregion

        #region Defaults and apply to

        /// <summary>
        /// The model's record of this class, which holds its default values.
        /// </summary>
        private Model_movement_class ModelClass
        {
            get { return Site?.Model?.Model_movement_classes.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        private static readonly string[] CostParameters = { nameof(Cost_method), nameof(Fuel_pump_price), nameof(Resource_cost_factor), nameof(Run_cost_fuel_ratio), nameof(Average_income), nameof(Time_value_factor) };

        private static readonly string[] VehicleParameters = { nameof(Mass), nameof(Max_power), nameof(Co2_to_fuel_ratio), nameof(Applicable_AFE_model), "Max_accel_rate", "Max_decel_rate", "Max_speed", "Max_grade", "Accel_rate_factor", "Decel_rate_factor" };

        /// <summary>
        /// Takes the model's zebra crossing gap-acceptance factors and merge parameters of the
        /// class for the site control type.
        /// </summary>
        public void resetDefaultsForMergeAnalysisZebraCrossingParameters(enumSISiteControlTypes siteControlType)
        {
            Model model = Site?.Model;
            if (model == null)
                return;
            ParameterCopier.Copy(model.Model_movement_class_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == siteControlType && m.MC_class == MC_class),
                this, nameof(Gap_acceptance_factor_sliplane_zebra), nameof(Gap_acceptance_factor_midblock_zebra));
            ParameterCopier.Copy(model.Model_MC_merge_param_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == siteControlType && m.Merge_type == 1 && m.MC_class == MC_class),
                MCMergeParam, nameof(Mc_merge_param.Gap_acceptance_factor_shortlane), nameof(Mc_merge_param.Gap_acceptance_factor_mergelane), nameof(Mc_merge_param.Opposing_veh_factor_shortlane),
                nameof(Mc_merge_param.Opposing_veh_factor_mergelane), nameof(Mc_merge_param.Contlane_cap_shortlane), nameof(Mc_merge_param.Contlane_cap_mergelane));
        }

        public void ResetDefaultsForCostParameters()
        {
            ParameterCopier.Copy(ModelClass, this, CostParameters);
        }

        /// <summary>
        /// Takes the model's vehicle and emission parameters for the class, with the fuel and
        /// emission rates of each emission class.
        /// </summary>
        public void ResetDefaultsForVehFuelEmissionParameters()
        {
            Model_movement_class model = ModelClass;
            ParameterCopier.Copy(model, this, VehicleParameters);
            foreach (Mc_fuel_emission emission in Mc_fuel_emissions)
                emission.ResetDefaults();
        }

        /// <summary>
        /// A user class whose base class changed takes the base class's defaults.
        /// </summary>
        public void ResetDefaultOnMCBaseClassChanged()
        {
            Model_movement_class model = Site?.Model?.Model_movement_classes.FirstOrDefault(m => m.MC_class == Base_class);
            ParameterCopier.Copy(model, this, VehicleParameters.Concat(CostParameters).Concat(new[] { nameof(Pc_equivalent), "Queue_space", "Vehicle_length" }).ToArray());
        }

        private IEnumerable<object> SameClassIn(IEnumerable<Site> sites)
        {
            return sites.Where(s => s != Site).Select(s => (object)s.Movement_classes.FirstOrDefault(m => m.MC_class == MC_class));
        }

        public void ApplyToAllSitesCurrentMC(string parameterName)
        {
            Site?.ApplyToSites(this, parameterName, Site.SiteScope.All, s => SameClassIn(new[] { s }));
        }

        public void ApplyToAllSitesCurrentFolderCurrentMC(string parameterName)
        {
            Site?.ApplyToSites(this, parameterName, Site.SiteScope.CurrentFolder, s => SameClassIn(new[] { s }));
        }

        public void ApplyToAllSitesAllSelectedNetworksCurrentMC(string parameterName)
        {
            Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllSelectedNetworks, s => SameClassIn(new[] { s }));
        }

        public void ApplyToAllSitesAllNetworksCurrentMC(string parameterName)
        {
            Site?.ApplyToSites(this, parameterName, Site.SiteScope.AllNetworks, s => SameClassIn(new[] { s }));
        }

        #endregion
        public float Gap_acceptance_factor_midblock_zebra { get => Entity.Gap_acceptance_factor_midblock_zebra; set => Set(Entity.Gap_acceptance_factor_midblock_zebra, value, v => Entity.Gap_acceptance_factor_midblock_zebra = v, nameof(Gap_acceptance_factor_midblock_zebra)); }
        public float Gap_acceptance_factor_sliplane_zebra { get => Entity.Gap_acceptance_factor_sliplane_zebra; set => Set(Entity.Gap_acceptance_factor_sliplane_zebra, value, v => Entity.Gap_acceptance_factor_sliplane_zebra = v, nameof(Gap_acceptance_factor_sliplane_zebra)); }
        public int Movement_class_id { get => Entity.Movement_class_id; set => Set(Entity.Movement_class_id, value, v => Entity.Movement_class_id = v, nameof(Movement_class_id)); }
    }
}
