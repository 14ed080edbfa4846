using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Model

        private Model _Model;

        /// <summary>
        /// The model (set of defaults and parameters) the site was made with: a built-in model by
        /// its signature, or else the user model kept with the project.
        /// </summary>
        public Model Model
        {
            get
            {
                if (_Model == null || _Model.Signature != Modelsignature)
                    _Model = SIResourceManager.GetModel(Modelsignature) ?? Project?.Repository_model_customs.FirstOrDefault(r => r.Modelsignature == Modelsignature)?.Model;
                return _Model;
            }
            set
            {
                _Model = value;
                if (value != null)
                {
                    Modelsignature = value.Signature;
                    Isusermodel = value.Usermodel;
                }
                SendPropertyChanged(nameof(Model));
            }
        }

        public string ModelName
        {
            get { return Model?.Name ?? string.Empty; }
        }

        /// <summary>
        /// Takes the model's defaults for a site of the given type: the site settings, model
        /// settings and parameters, the movement classes and the gap acceptance data.
        /// </summary>
        public void SetDefaultValuesFromModel(enumSIIntersectionTypes sitetype)
        {
            Model model = Model;
            Sitetype = sitetype;
            Sitecontroltype = ControlTypeOf(sitetype);
            if (model != null)
            {
                if (model.ModelSite != null)
                    ObjectReflector.CopySIDataClassToClass(model.ModelSite, this, false, new string[] { "Site_id", "Project_id", "SiteFolder_id", "Name", "Title", "Intersectionid", "Sitetype", "Sitecontroltype", "Modelsignature", "Isusermodel", "Position" });
                if (model.ModelSiteModelSetting != null)
                    ObjectReflector.CopySIDataClassToClass(model.ModelSiteModelSetting, ModelSetting, false, new string[] { "Site_modelsetting_id", "Site_id" });
                if (model.ModelSiteParameter != null)
                    ObjectReflector.CopySIDataClassToClass(model.ModelSiteParameter, SiteModelParameter, false, new string[] { "Sitemodelparameter_id", "Site_id" });
            }
            CreateMovementClassesFromModel(model);
            CreateGapAcceptanceDataFromModel(model);
            // The site's analysis and the result target of its demand and sensitivity analysis
            // are made with the site.
            _ = AnalysisData;
            _ = ResultTarget_DemandSensitivity;
        }

        /// <summary>
        /// The gap acceptance data of each type the model holds (the specific applications and the
        /// two-way sign control adjustments) with the model's values, keeping rows the site
        /// already has.
        /// </summary>
        private void CreateGapAcceptanceDataFromModel(Model model)
        {
            if (model == null)
                return;
            foreach (Model_gapacceptance_specific_app modelData in model.Model_gapacceptance_specific_apps.OrderBy(m => m.Type))
            {
                if (Gapacceptance_specific_apps.Any(g => g.Type == modelData.Type))
                    continue;
                var data = new Gapacceptance_specific_app();
                ObjectReflector.CopySIDataClassToClass(modelData, data, false, new string[] { "Model_gapacceptance_specific_app_id", "Model_id" });
                AddChild(Gapacceptance_specific_apps, Entity.Gapacceptance_specific_apps, data, data.Entity);
            }
            foreach (Model_twoway_signcontrol_adj_geometry_control modelData in model.Model_twoway_signcontrol_adj_geometry_controls.OrderBy(m => m.Type))
            {
                if (Twoway_signcontrol_adj_geometry_controls.Any(t => t.Type == modelData.Type))
                    continue;
                var data = new Twoway_signcontrol_adj_geometry_control();
                ObjectReflector.CopySIDataClassToClass(modelData, data, false, new string[] { "Model_twoway_signcontrol_adj_geometry_control_id", "Model_id" });
                AddChild(Twoway_signcontrol_adj_geometry_controls, Entity.Twoway_signcontrol_adj_geometry_controls, data, data.Entity);
            }
            foreach (Model_twoway_signcontrol_adj_major_num_lane modelData in model.Model_twoway_signcontrol_adj_major_num_lanes.OrderBy(m => m.Movement_type).ThenBy(m => m.Major_num_lane))
            {
                if (Twoway_signcontrol_adj_major_num_lanes.Any(t => t.Movement_type == modelData.Movement_type && t.Major_num_lane == modelData.Major_num_lane))
                    continue;
                var data = new Twoway_signcontrol_adj_major_num_lane();
                ObjectReflector.CopySIDataClassToClass(modelData, data, false, new string[] { "Model_twoway_signcontrol_adj_major_num_lane_id", "Model_id" });
                AddChild(Twoway_signcontrol_adj_major_num_lanes, Entity.Twoway_signcontrol_adj_major_num_lanes, data, data.Entity);
            }
        }

        /// <summary>
        /// The sequence a new signalised site runs: the model's sequence defaults with two phases
        /// of its phase defaults (as the phasing dialog's new sequence), selected. Made once the
        /// site has its movements, which each phase holds.
        /// </summary>
        private void CreateSequenceFromModel()
        {
            if (IsSignals)
                AddNewSequence(true).Is_selected = true;
        }

        /// <summary>
        /// One movement class for each class of the model (the light and heavy vehicle classes
        /// when there is no model), keeping classes the site already has.
        /// </summary>
        private void CreateMovementClassesFromModel(Model model)
        {
            IEnumerable<Model_movement_class> modelClasses = model?.Model_movement_classes ?? Enumerable.Empty<Model_movement_class>();
            foreach (Model_movement_class modelClass in modelClasses.OrderBy(m => m.MC_class))
            {
                if (Movement_classes.Any(m => m.MC_class == modelClass.MC_class))
                    continue;
                var mc = new Movement_class();
                ObjectReflector.CopySIDataClassToClass(modelClass, mc, false, new string[] { "Movement_class_id", "Site_id", "Model_id" });
                foreach (Model_MC_merge_param_sitecontroltype modelMerge in model.Model_MC_merge_param_sitecontroltypes.Where(m => m.MC_class == modelClass.MC_class && m.Sitecontroltype == Sitecontroltype))
                {
                    var merge = new Mc_merge_param();
                    ObjectReflector.CopySIDataClassToClass(modelMerge, merge, false, new string[] { "Model_MC_merge_param_sitecontroltype_id", "Model_id", "MC_class", "Sitecontroltype" });
                    mc.Mc_merge_params.Add(merge);
                    mc.Entity.Mc_merge_params.Add(merge.Entity);
                }
                foreach (Model_MC_fuel_emission modelFuel in model.Model_MC_fuel_emissions.Where(m => m.MC_class == modelClass.MC_class))
                {
                    var fuel = new Mc_fuel_emission { _Movement_class = mc };
                    ObjectReflector.CopySIDataClassToClass(modelFuel, fuel, false, new string[] { "Model_MC_fuel_emission_id", "Model_id", "MC_class" });
                    mc.Mc_fuel_emissions.Add(fuel);
                    mc.Entity.Mc_fuel_emissions.Add(fuel.Entity);
                }
                AddMovement_class(mc);
            }
            if (!Movement_classes.Any())
            {
                AddMovement_class(new Movement_class { MC_class = Movement_class.LV, Name = "Light Vehicles", Display_id = "LV", Is_included = true, Pc_equivalent = 1 });
                AddMovement_class(new Movement_class { MC_class = Movement_class.HV, Name = "Heavy Vehicles", Display_id = "HV", Is_included = true, Pc_equivalent = 2 });
            }
        }

        #endregion

        #region Settings and parameters

        private Site_modelsetting _ModelSetting;

        public Site_modelsetting ModelSetting
        {
            get
            {
                var record = Entity.Site_modelsettings.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Site_modelsetting();
                    Entity.Site_modelsettings.Add(record);
                }
                if (_ModelSetting == null || _ModelSetting.Entity != record)
                    _ModelSetting = new Site_modelsetting(record) { _Site = this };
                return _ModelSetting;
            }
        }

        public IEnumerable<Site_modelsetting> Site_modelsettings
        {
            get { return new[] { ModelSetting }; }
        }

        private Sitemodelparameter _SiteModelParameter;

        public Sitemodelparameter SiteModelParameter
        {
            get
            {
                var record = Entity.Sitemodelparameters.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Sitemodelparameter();
                    Entity.Sitemodelparameters.Add(record);
                }
                if (_SiteModelParameter == null || _SiteModelParameter.Entity != record)
                    _SiteModelParameter = new Sitemodelparameter(record) { _Site = this };
                return _SiteModelParameter;
            }
        }

        private Analysis _AnalysisData;

        public Analysis AnalysisData
        {
            get
            {
                var record = Entity.Analyses.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Analysis { Project = Project?.Entity };
                    Entity.Analyses.Add(record);
                }
                if (_AnalysisData == null || _AnalysisData.Entity != record)
                    _AnalysisData = new Analysis(record) { _Site = this };
                return _AnalysisData;
            }
        }

        private Result_target _ResultTarget;

        /// <summary>
        /// The target of the site's demand and sensitivity analysis.
        /// </summary>
        public Result_target ResultTarget_DemandSensitivity
        {
            get
            {
                var record = Entity.Result_targets.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Result_target { Analysis_level = 1 };
                    Entity.Result_targets.Add(record);
                }
                if (_ResultTarget == null || _ResultTarget.Entity != record)
                    _ResultTarget = new Result_target(record);
                return _ResultTarget;
            }
        }

        private HashSet<Gapacceptance_specific_app> _Gapacceptance_specific_apps;

        public HashSet<Gapacceptance_specific_app> Gapacceptance_specific_apps
        {
            get { return LoadChildren(ref _Gapacceptance_specific_apps, Entity.Gapacceptance_specific_apps, e => new Gapacceptance_specific_app(e)); }
        }

        public IEnumerable<Gapacceptance_specific_app> SortedGapacceptance_specific_apps
        {
            get { return Gapacceptance_specific_apps.OrderBy(g => g.Type).ToList(); }
        }

        private HashSet<Twoway_signcontrol_adj_geometry_control> _Twoway_signcontrol_adj_geometry_controls;

        public HashSet<Twoway_signcontrol_adj_geometry_control> Twoway_signcontrol_adj_geometry_controls
        {
            get { return LoadChildren(ref _Twoway_signcontrol_adj_geometry_controls, Entity.Twoway_signcontrol_adj_geometry_controls, e => new Twoway_signcontrol_adj_geometry_control(e)); }
        }

        private HashSet<Twoway_signcontrol_adj_major_num_lane> _Twoway_signcontrol_adj_major_num_lanes;

        public HashSet<Twoway_signcontrol_adj_major_num_lane> Twoway_signcontrol_adj_major_num_lanes
        {
            get { return LoadChildren(ref _Twoway_signcontrol_adj_major_num_lanes, Entity.Twoway_signcontrol_adj_major_num_lanes, e => new Twoway_signcontrol_adj_major_num_lane(e)); }
        }

        public IEnumerable<Twoway_signcontrol_adj_geometry_control> SortedTwowaySigControlAdjGeoControls
        {
            get { return Twoway_signcontrol_adj_geometry_controls.OrderBy(t => t.Type).ToList(); }
        }

        private IEnumerable<Twoway_signcontrol_adj_major_num_lane> NumLanes(int turn)
        {
            return Twoway_signcontrol_adj_major_num_lanes.Where(t => t.Movement_type == turn).OrderBy(t => t.Major_num_lane).ToList();
        }

        /// <summary>
        /// The adjustments for the number of lanes of the major road, and for the minor road's left,
        /// through and right movements.
        /// </summary>
        public IEnumerable<Twoway_signcontrol_adj_major_num_lane> SortedTwowaySigControlAdjNumLanes_Major => NumLanes(0);
        public IEnumerable<Twoway_signcontrol_adj_major_num_lane> SortedTwowaySigControlAdjNumLanes_MinorLeft => NumLanes(1);
        public IEnumerable<Twoway_signcontrol_adj_major_num_lane> SortedTwowaySigControlAdjNumLanes_MinorThrough => NumLanes(2);
        public IEnumerable<Twoway_signcontrol_adj_major_num_lane> SortedTwowaySigControlAdjNumLanes_MinorRight => NumLanes(3);

        #endregion

        #region Units

        private bool IsMetric
        {
            get { return Units == 0; }
        }

        public string stringDistanceUnit
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_M" : "unitstring_Ft"); }
        }

        public string stringDistanceUnitWord
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_Metres" : "unitstring_Feet") ?? stringDistanceUnit; }
        }

        public string stringSpeedUnit
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_Km_H" : "unitstring_Mph"); }
        }

        public string stringFuelPerHourUnit
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_L_H" : "unitstring_Gal_H"); }
        }

        /// <summary>
        /// "95% Back of Queue", with the percentile of the site's model settings.
        /// </summary>
        public string stringPercentBackOfQueue
        {
            get { return string.Format("{0}% Back of Queue", ModelSetting.Percentile_queue); }
        }

        public string stringOrganisationName
        {
            get { return string.IsNullOrEmpty(Modified_by_company) ? Created_by_company : Modified_by_company; }
        }

        /// <summary>
        /// The title of an approach (movement) display by its number, with "Network" before it for
        /// the network's displays.
        /// </summary>
        public string GetApproachDisplayTitle(int displayNumber, bool isNetwork)
        {
            string title = SIResourceManager.GetStringResource("stringMovementDisplayTitle_" + displayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)) ?? ("Display " + displayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return isNetwork ? "Network " + title : title;
        }

        private string DisplaySubtitle(string kind, int displayNumber)
        {
            string subtitle = SIResourceManager.GetStringResource(kind + displayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return string.IsNullOrEmpty(subtitle) ? Name : string.Format("{0} - {1}", Name, subtitle);
        }

        /// <summary>
        /// The subtitles of the movement, lane and trip table displays: the site's name and the
        /// display's description.
        /// </summary>
        public string GetMovementDisplayFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringMovementDisplaySubtitle_", displayNumber);

        public string GetLaneDisplayFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringLaneDisplaySubtitle_", displayNumber);

        public string GetTriptableFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringTripTableSubtitle_", displayNumber);

        /// <summary>
        /// The unit of a numeric data item, by the item's resource name, in the site's units.
        /// </summary>
        public string GetNumericDataItemsUnitsString(string itemName)
        {
            string suffix = IsMetric ? "_units_SI" : "_units_US";
            return SIResourceManager.GetStringResource(itemName + suffix) ?? SIResourceManager.GetStringResource(itemName + "_units");
        }

        #endregion
    }
}
