namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using AlroVex.SI.Resources;
    using AlroVex.SI.Entities.ProjectDB;
    
    
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Created_by_source_app_type {
            get {
                return Entity.Created_by_source_app_type;
            }
            set {
                if ((Entity.Created_by_source_app_type != value)) {
                    this.SendPropertyChanging();
                    Entity.Created_by_source_app_type = value;
                    this.SendPropertyChanged("Created_by_source_app_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.String Modified_date_string {
            get {
                return Entity.Modified_date_string;
            }
            set {
                if ((Entity.Modified_date_string != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_date_string = value;
                    this.SendPropertyChanged("Modified_date_string");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Modified_by {
            get {
                return Entity.Modified_by;
            }
            set {
                if ((Entity.Modified_by != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by = value;
                    this.SendPropertyChanged("Modified_by");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.String Modified_by_company {
            get {
                return Entity.Modified_by_company;
            }
            set {
                if ((Entity.Modified_by_company != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_company = value;
                    this.SendPropertyChanged("Modified_by_company");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.String Modified_version {
            get {
                return Entity.Modified_version;
            }
            set {
                if ((Entity.Modified_version != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_version = value;
                    this.SendPropertyChanged("Modified_version");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_license_ID {
            get {
                return Entity.Modified_by_license_ID;
            }
            set {
                if ((Entity.Modified_by_license_ID != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_license_ID = value;
                    this.SendPropertyChanged("Modified_by_license_ID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_license_category {
            get {
                return Entity.Modified_by_license_category;
            }
            set {
                if ((Entity.Modified_by_license_category != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_license_category = value;
                    this.SendPropertyChanged("Modified_by_license_category");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_license_type {
            get {
                return Entity.Modified_by_license_type;
            }
            set {
                if ((Entity.Modified_by_license_type != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_license_type = value;
                    this.SendPropertyChanged("Modified_by_license_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_license_expiry_type {
            get {
                return Entity.Modified_by_license_expiry_type;
            }
            set {
                if ((Entity.Modified_by_license_expiry_type != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_license_expiry_type = value;
                    this.SendPropertyChanged("Modified_by_license_expiry_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_license_level {
            get {
                return Entity.Modified_by_license_level;
            }
            set {
                if ((Entity.Modified_by_license_level != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_license_level = value;
                    this.SendPropertyChanged("Modified_by_license_level");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Modified_by_source_app_type {
            get {
                return Entity.Modified_by_source_app_type;
            }
            set {
                if ((Entity.Modified_by_source_app_type != value)) {
                    this.SendPropertyChanging();
                    Entity.Modified_by_source_app_type = value;
                    this.SendPropertyChanged("Modified_by_source_app_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Spare_int_1 {
            get {
                return Entity.Spare_int_1;
            }
            set {
                if ((Entity.Spare_int_1 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_int_1 = value;
                    this.SendPropertyChanged("Spare_int_1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Spare_int_2 {
            get {
                return Entity.Spare_int_2;
            }
            set {
                if ((Entity.Spare_int_2 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_int_2 = value;
                    this.SendPropertyChanged("Spare_int_2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Spare_int_3 {
            get {
                return Entity.Spare_int_3;
            }
            set {
                if ((Entity.Spare_int_3 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_int_3 = value;
                    this.SendPropertyChanged("Spare_int_3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Spare_int_4 {
            get {
                return Entity.Spare_int_4;
            }
            set {
                if ((Entity.Spare_int_4 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_int_4 = value;
                    this.SendPropertyChanged("Spare_int_4");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Int32 Spare_int_5 {
            get {
                return Entity.Spare_int_5;
            }
            set {
                if ((Entity.Spare_int_5 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_int_5 = value;
                    this.SendPropertyChanged("Spare_int_5");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Single Spare_real_1 {
            get {
                return Entity.Spare_real_1;
            }
            set {
                if ((Entity.Spare_real_1 != value)) {
                    this.SendPropertyChanging();
                    Entity.Spare_real_1 = value;
                    this.SendPropertyChanged("Spare_real_1");
                }
            }
        }
    }
}
