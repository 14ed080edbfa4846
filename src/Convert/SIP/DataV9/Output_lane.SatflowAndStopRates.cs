using System;
using System.Data.Common;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Extended Properties 

        [DataMember]
        public float Satflow_basic
        {
            get
            {
                return Entity.Satflow_basic;
            }
            set
            {
                if (Entity.Satflow_basic != value)
                {
                    this.SendPropertyChanging();
                    Entity.Satflow_basic = value;
                    this.SendPropertyChanged("Satflow_basic");
                }
            }
        }

        [DataMember]
        public float Satflow_scats
        {
            get
            {
                return Entity.Satflow_scats;
            }
            set
            {
                if (Entity.Satflow_scats != value)
                {
                    this.SendPropertyChanging();
                    Entity.Satflow_scats = value;
                    this.SendPropertyChanged("Satflow_scats");
                }
            }
        }

        [DataMember]
        public float Satflow_scats_mf
        {
            get
            {
                return Entity.Satflow_scats_mf;
            }
            set
            {
                if (Entity.Satflow_scats_mf != value)
                {
                    this.SendPropertyChanging();
                    Entity.Satflow_scats_mf = value;
                    this.SendPropertyChanged("Satflow_scats_mf");
                }
            }
        }

        [DataMember]
        public bool Shortlane_flow_moved
        {
            get
            {
                return Entity.Shortlane_flow_moved;
            }
            set
            {
                if (Entity.Shortlane_flow_moved != value)
                {
                    this.SendPropertyChanging();
                    Entity.Shortlane_flow_moved = value;
                    this.SendPropertyChanged("Shortlane_flow_moved");
                }
            }
        }

        [DataMember]
        public float Stoprate_1
        {
            get
            {
                return Entity.Stoprate_1;
            }
            set
            {
                if (Entity.Stoprate_1 != value)
                {
                    this.SendPropertyChanging();
                    Entity.Stoprate_1 = value;
                    this.SendPropertyChanged("Stoprate_1");
                }
            }
        }

        [DataMember]
        public float Stoprate_2
        {
            get
            {
                return Entity.Stoprate_2;
            }
            set
            {
                if (Entity.Stoprate_2 != value)
                {
                    this.SendPropertyChanging();
                    Entity.Stoprate_2 = value;
                    this.SendPropertyChanged("Stoprate_2");
                }
            }
        }

        [DataMember]
        public float Stoprate_geo
        {
            get
            {
                return Entity.Stoprate_geo;
            }
            set
            {
                if (Entity.Stoprate_geo != value)
                {
                    this.SendPropertyChanging();
                    Entity.Stoprate_geo = value;
                    this.SendPropertyChanged("Stoprate_geo");
                }
            }
        }

        [DataMember]
        public float Stoprate_overall
        {
            get
            {
                return Entity.Stoprate_overall;
            }
            set
            {
                if (Entity.Stoprate_overall != value)
                {
                    this.SendPropertyChanging();
                    Entity.Stoprate_overall = value;
                    this.SendPropertyChanged("Stoprate_overall");
                }
            }
        }

        [DataMember]
        public float Stoprate_qmovup
        {
            get
            {
                return Entity.Stoprate_qmovup;
            }
            set
            {
                if (Entity.Stoprate_qmovup != value)
                {
                    this.SendPropertyChanging();
                    Entity.Stoprate_qmovup = value;
                    this.SendPropertyChanged("Stoprate_qmovup");
                }
            }
        }

        [DataMember]
        public bool T2_reduced
        {
            get
            {
                return Entity.T2_reduced;
            }
            set
            {
                if (Entity.T2_reduced != value)
                {
                    this.SendPropertyChanging();
                    Entity.T2_reduced = value;
                    this.SendPropertyChanged("T2_reduced");
                }
            }
        }

        [DataMember]
        public int Underutil_flag
        {
            get
            {
                return Entity.Underutil_flag;
            }
            set
            {
                if (Entity.Underutil_flag != value)
                {
                    this.SendPropertyChanging();
                    Entity.Underutil_flag = value;
                    this.SendPropertyChanged("Underutil_flag");
                }
            }
        }

        [DataMember]
        public float Util_factor
        {
            get
            {
                return Entity.Util_factor;
            }
            set
            {
                if (Entity.Util_factor != value)
                {
                    this.SendPropertyChanging();
                    Entity.Util_factor = value;
                    this.SendPropertyChanged("Util_factor");
                }
            }
        }

        [DataMember]
        public int Level_of_service
        {
            get
            {
                return Entity.Level_of_service;
            }
            set
            {
                if (Entity.Level_of_service != value)
                {
                    this.SendPropertyChanging();
                    Entity.Level_of_service = value;
                    this.SendPropertyChanged("Level_of_service");
                }
            }
        }

        [DataMember]
        public bool Capacity_shortlane_affected
        {
            get
            {
                return Entity.Capacity_shortlane_affected;
            }
            set
            {
                if (Entity.Capacity_shortlane_affected != value)
                {
                    this.SendPropertyChanging();
                    Entity.Capacity_shortlane_affected = value;
                    this.SendPropertyChanged("Capacity_shortlane_affected");
                }
            }
        }

        [DataMember]
        public int X1_flag
        {
            get
            {
                return Entity.X1_flag;
            }
            set
            {
                if (Entity.X1_flag != value)
                {
                    this.SendPropertyChanging();
                    Entity.X1_flag = value;
                    this.SendPropertyChanged("X1_flag");
                }
            }
        }

        [DataMember]
        public float Deg_satn
        {
            get
            {
                return Entity.Deg_satn;
            }
            set
            {
                if (Entity.Deg_satn != value)
                {
                    this.SendPropertyChanging();
                    Entity.Deg_satn = value;
                    this.SendPropertyChanged("Deg_satn");
                }
            }
        }

        [DataMember]
        public float Delay_acc_dec_dn
        {
            get
            {
                return Entity.Delay_acc_dec_dn;
            }
            set
            {
                if (Entity.Delay_acc_dec_dn != value)
                {
                    this.SendPropertyChanging();
                    Entity.Delay_acc_dec_dn = value;
                    this.SendPropertyChanged("Delay_acc_dec_dn");
                }
            }
        }

        #endregion
    }
}
