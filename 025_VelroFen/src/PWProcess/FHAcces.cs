#pragma warning disable 1591

namespace VelroFen.PWProcess {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FHAcces", Namespace="http://schemas.datacontract.org/2004/07/EvbeRel.Work")]
    [System.SerializableAttribute()]
    public partial class FHAcces : VelroFen.PWProcess.FHMouvement {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateHeure1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateHeure2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FHRadioactivite FHRadioactivite1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FHRadioactivite FHRadioactivite2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMBorne1_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMBorne1_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMBorne2_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMBorne2_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPointAcces1_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPointAcces1_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPointAcces2_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPointAcces2_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPont1_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPont1_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPont2_Designation1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPont2_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateHeure1 {
            get {
                return this.DateHeure1Field;
            }
            set {
                if ((this.DateHeure1Field.Equals(value) != true)) {
                    this.DateHeure1Field = value;
                    this.RaisePropertyChanged("DateHeure1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateHeure2 {
            get {
                return this.DateHeure2Field;
            }
            set {
                if ((this.DateHeure2Field.Equals(value) != true)) {
                    this.DateHeure2Field = value;
                    this.RaisePropertyChanged("DateHeure2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FHRadioactivite FHRadioactivite1 {
            get {
                return this.FHRadioactivite1Field;
            }
            set {
                if ((object.ReferenceEquals(this.FHRadioactivite1Field, value) != true)) {
                    this.FHRadioactivite1Field = value;
                    this.RaisePropertyChanged("FHRadioactivite1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FHRadioactivite FHRadioactivite2 {
            get {
                return this.FHRadioactivite2Field;
            }
            set {
                if ((object.ReferenceEquals(this.FHRadioactivite2Field, value) != true)) {
                    this.FHRadioactivite2Field = value;
                    this.RaisePropertyChanged("FHRadioactivite2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Numero {
            get {
                return this.NumeroField;
            }
            set {
                if ((this.NumeroField.Equals(value) != true)) {
                    this.NumeroField = value;
                    this.RaisePropertyChanged("Numero");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMBorne1_Designation {
            get {
                return this.PMBorne1_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMBorne1_DesignationField, value) != true)) {
                    this.PMBorne1_DesignationField = value;
                    this.RaisePropertyChanged("PMBorne1_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMBorne1_Id {
            get {
                return this.PMBorne1_IdField;
            }
            set {
                if ((this.PMBorne1_IdField.Equals(value) != true)) {
                    this.PMBorne1_IdField = value;
                    this.RaisePropertyChanged("PMBorne1_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMBorne2_Designation {
            get {
                return this.PMBorne2_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMBorne2_DesignationField, value) != true)) {
                    this.PMBorne2_DesignationField = value;
                    this.RaisePropertyChanged("PMBorne2_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMBorne2_Id {
            get {
                return this.PMBorne2_IdField;
            }
            set {
                if ((this.PMBorne2_IdField.Equals(value) != true)) {
                    this.PMBorne2_IdField = value;
                    this.RaisePropertyChanged("PMBorne2_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMPointAcces1_Designation {
            get {
                return this.PMPointAcces1_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMPointAcces1_DesignationField, value) != true)) {
                    this.PMPointAcces1_DesignationField = value;
                    this.RaisePropertyChanged("PMPointAcces1_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMPointAcces1_Id {
            get {
                return this.PMPointAcces1_IdField;
            }
            set {
                if ((this.PMPointAcces1_IdField.Equals(value) != true)) {
                    this.PMPointAcces1_IdField = value;
                    this.RaisePropertyChanged("PMPointAcces1_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMPointAcces2_Designation {
            get {
                return this.PMPointAcces2_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMPointAcces2_DesignationField, value) != true)) {
                    this.PMPointAcces2_DesignationField = value;
                    this.RaisePropertyChanged("PMPointAcces2_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMPointAcces2_Id {
            get {
                return this.PMPointAcces2_IdField;
            }
            set {
                if ((this.PMPointAcces2_IdField.Equals(value) != true)) {
                    this.PMPointAcces2_IdField = value;
                    this.RaisePropertyChanged("PMPointAcces2_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMPont1_Designation {
            get {
                return this.PMPont1_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMPont1_DesignationField, value) != true)) {
                    this.PMPont1_DesignationField = value;
                    this.RaisePropertyChanged("PMPont1_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMPont1_Id {
            get {
                return this.PMPont1_IdField;
            }
            set {
                if ((this.PMPont1_IdField.Equals(value) != true)) {
                    this.PMPont1_IdField = value;
                    this.RaisePropertyChanged("PMPont1_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMPont2_Designation1 {
            get {
                return this.PMPont2_Designation1Field;
            }
            set {
                if ((object.ReferenceEquals(this.PMPont2_Designation1Field, value) != true)) {
                    this.PMPont2_Designation1Field = value;
                    this.RaisePropertyChanged("PMPont2_Designation1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMPont2_Id {
            get {
                return this.PMPont2_IdField;
            }
            set {
                if ((this.PMPont2_IdField.Equals(value) != true)) {
                    this.PMPont2_IdField = value;
                    this.RaisePropertyChanged("PMPont2_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
    }
}

#pragma warning restore 1591
