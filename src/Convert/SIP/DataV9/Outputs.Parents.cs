namespace AlroVex.SI.Convert.SIP.DataV9
{
    // The parent links of the V9 outputs that the parents' child loads set: each keeps the wrapper
    // sets and the record sets of old and new parent in step, as the Outputset links do.

    public partial class Output_analysis_design_life
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_analysis_design_lifes.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_analysis_design_lifes.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_analysis_design_lifes.RemoveWhere(o => o.Entity == Entity);
                    value.Output_analysis_design_lifes.Add(this);
                    if (!value.Entity.Output_analysis_design_lifes.Contains(Entity))
                        value.Entity.Output_analysis_design_lifes.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }
    }

    public partial class Output_analysis_flow_scale
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_analysis_flow_scales.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_analysis_flow_scales.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_analysis_flow_scales.RemoveWhere(o => o.Entity == Entity);
                    value.Output_analysis_flow_scales.Add(this);
                    if (!value.Entity.Output_analysis_flow_scales.Contains(Entity))
                        value.Entity.Output_analysis_flow_scales.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }
    }

    public partial class Output_analysis_sensitivity
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_analysis_sensitivities.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_analysis_sensitivities.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_analysis_sensitivities.RemoveWhere(o => o.Entity == Entity);
                    value.Output_analysis_sensitivities.Add(this);
                    if (!value.Entity.Output_analysis_sensitivities.Contains(Entity))
                        value.Entity.Output_analysis_sensitivities.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }
    }

    public partial class Output_graph_tuple
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_graph_tuples.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_graph_tuples.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_graph_tuples.RemoveWhere(o => o.Entity == Entity);
                    value.Output_graph_tuples.Add(this);
                    if (!value.Entity.Output_graph_tuples.Contains(Entity))
                        value.Entity.Output_graph_tuples.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }
    }

    public partial class Output_leg
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_legs.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_legs.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_legs.RemoveWhere(o => o.Entity == Entity);
                    value.Output_legs.Add(this);
                    if (!value.Entity.Output_legs.Contains(Entity))
                        value.Entity.Output_legs.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_legs.Remove(Entity);
                    _Period = null;
                    previousValue.Output_legs.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_legs.RemoveWhere(o => o.Entity == Entity);
                    value.Output_legs.Add(this);
                    if (!value.Entity.Output_legs.Contains(Entity))
                        value.Entity.Output_legs.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_leg_person
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_leg_persons.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_leg_persons.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_leg_persons.RemoveWhere(o => o.Entity == Entity);
                    value.Output_leg_persons.Add(this);
                    if (!value.Entity.Output_leg_persons.Contains(Entity))
                        value.Entity.Output_leg_persons.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_leg_persons.Remove(Entity);
                    _Period = null;
                    previousValue.Output_leg_persons.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_leg_persons.RemoveWhere(o => o.Entity == Entity);
                    value.Output_leg_persons.Add(this);
                    if (!value.Entity.Output_leg_persons.Contains(Entity))
                        value.Entity.Output_leg_persons.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_movement_ped
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_peds.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_movement_peds.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_movement_peds.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_peds.Add(this);
                    if (!value.Entity.Output_movement_peds.Contains(Entity))
                        value.Entity.Output_movement_peds.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_peds.Remove(Entity);
                    _Period = null;
                    previousValue.Output_movement_peds.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_movement_peds.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_peds.Add(this);
                    if (!value.Entity.Output_movement_peds.Contains(Entity))
                        value.Entity.Output_movement_peds.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_movement_person_od
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_person_ods.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_movement_person_ods.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_movement_person_ods.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_person_ods.Add(this);
                    if (!value.Entity.Output_movement_person_ods.Contains(Entity))
                        value.Entity.Output_movement_person_ods.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_person_ods.Remove(Entity);
                    _Period = null;
                    previousValue.Output_movement_person_ods.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_movement_person_ods.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_person_ods.Add(this);
                    if (!value.Entity.Output_movement_person_ods.Contains(Entity))
                        value.Entity.Output_movement_person_ods.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_movement_vehicle_od
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_vehicle_ods.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_movement_vehicle_ods.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_movement_vehicle_ods.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_vehicle_ods.Add(this);
                    if (!value.Entity.Output_movement_vehicle_ods.Contains(Entity))
                        value.Entity.Output_movement_vehicle_ods.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_movement_vehicle_ods.Remove(Entity);
                    _Period = null;
                    previousValue.Output_movement_vehicle_ods.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_movement_vehicle_ods.RemoveWhere(o => o.Entity == Entity);
                    value.Output_movement_vehicle_ods.Add(this);
                    if (!value.Entity.Output_movement_vehicle_ods.Contains(Entity))
                        value.Entity.Output_movement_vehicle_ods.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_phase_mov_timing_path
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_phase_mov_timing_paths.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_phase_mov_timing_paths.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_phase_mov_timing_paths.RemoveWhere(o => o.Entity == Entity);
                    value.Output_phase_mov_timing_paths.Add(this);
                    if (!value.Entity.Output_phase_mov_timing_paths.Contains(Entity))
                        value.Entity.Output_phase_mov_timing_paths.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_phase_mov_timing_paths.Remove(Entity);
                    _Period = null;
                    previousValue.Output_phase_mov_timing_paths.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_phase_mov_timing_paths.RemoveWhere(o => o.Entity == Entity);
                    value.Output_phase_mov_timing_paths.Add(this);
                    if (!value.Entity.Output_phase_mov_timing_paths.Contains(Entity))
                        value.Entity.Output_phase_mov_timing_paths.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_sequence
    {
        private Analysis _Analysis;

        /// <summary>
        /// The analysis the output belongs to; setting it moves the output and its record between the
        /// analysiss' sets.
        /// </summary>
        public Analysis Analysis
        {
            get => _Analysis;
            set
            {
                if (_Analysis == value)
                    return;
                SendPropertyChanging();
                Analysis previousValue = _Analysis;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_sequences.Remove(Entity);
                    _Analysis = null;
                    previousValue.Output_sequences.Remove(this);
                }
                _Analysis = value;
                if (value != null)
                {
                    value.Output_sequences.RemoveWhere(o => o.Entity == Entity);
                    value.Output_sequences.Add(this);
                    if (!value.Entity.Output_sequences.Contains(Entity))
                        value.Entity.Output_sequences.Add(Entity);
                }
                SendPropertyChanged("Analysis");
            }
        }

        private Period _Period;

        /// <summary>
        /// The period the output belongs to; setting it moves the output and its record between the
        /// periods' sets.
        /// </summary>
        public Period Period
        {
            get => _Period;
            set
            {
                if (_Period == value)
                    return;
                SendPropertyChanging();
                Period previousValue = _Period;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_sequences.Remove(Entity);
                    _Period = null;
                    previousValue.Output_sequences.Remove(this);
                }
                _Period = value;
                if (value != null)
                {
                    value.Output_sequences.RemoveWhere(o => o.Entity == Entity);
                    value.Output_sequences.Add(this);
                    if (!value.Entity.Output_sequences.Contains(Entity))
                        value.Entity.Output_sequences.Add(Entity);
                }
                SendPropertyChanged("Period");
            }
        }
    }

    public partial class Output_site_meteredroundabout
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_meteredroundabouts.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_meteredroundabouts.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_meteredroundabouts.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_meteredroundabouts.Add(this);
                    if (!value.Entity.Output_site_meteredroundabouts.Contains(Entity))
                        value.Entity.Output_site_meteredroundabouts.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_pedestrian
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_pedestrians.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_pedestrians.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_pedestrians.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_pedestrians.Add(this);
                    if (!value.Entity.Output_site_pedestrians.Contains(Entity))
                        value.Entity.Output_site_pedestrians.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_pedestrian_annual
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_pedestrian_annuals.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_pedestrian_annuals.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_pedestrian_annuals.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_pedestrian_annuals.Add(this);
                    if (!value.Entity.Output_site_pedestrian_annuals.Contains(Entity))
                        value.Entity.Output_site_pedestrian_annuals.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_person
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_persons.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_persons.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_persons.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_persons.Add(this);
                    if (!value.Entity.Output_site_persons.Contains(Entity))
                        value.Entity.Output_site_persons.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_person_annual
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_person_annuals.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_person_annuals.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_person_annuals.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_person_annuals.Add(this);
                    if (!value.Entity.Output_site_person_annuals.Contains(Entity))
                        value.Entity.Output_site_person_annuals.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_route
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_routes.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_routes.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_routes.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_routes.Add(this);
                    if (!value.Entity.Output_site_routes.Contains(Entity))
                        value.Entity.Output_site_routes.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_vehicle
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_vehicles.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_vehicles.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_vehicles.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_vehicles.Add(this);
                    if (!value.Entity.Output_site_vehicles.Contains(Entity))
                        value.Entity.Output_site_vehicles.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }

    public partial class Output_site_vehicle_annual
    {
        private Site _Site;

        /// <summary>
        /// The site the output belongs to; setting it moves the output and its record between the
        /// sites' sets.
        /// </summary>
        public Site Site
        {
            get => _Site;
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                Site previousValue = _Site;
                if (previousValue != null)
                {
                    previousValue.Entity.Output_site_vehicle_annuals.Remove(Entity);
                    _Site = null;
                    previousValue.Output_site_vehicle_annuals.Remove(this);
                }
                _Site = value;
                if (value != null)
                {
                    value.Output_site_vehicle_annuals.RemoveWhere(o => o.Entity == Entity);
                    value.Output_site_vehicle_annuals.Add(this);
                    if (!value.Entity.Output_site_vehicle_annuals.Contains(Entity))
                        value.Entity.Output_site_vehicle_annuals.Add(Entity);
                }
                SendPropertyChanged("Site");
            }
        }
    }
}
