namespace VelroFen.PWProcess {
    using System.Runtime.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FHPesees", Namespace="http://schemas.datacontract.org/2004/07/EvbeRel.Work")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FHPesees : FHMouvement {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DSD1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DSD2Field;
        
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
        private string PMIndicateur1_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMIndicateur1_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMIndicateur2_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMIndicateur2_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPont1_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPont1_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PMPont2_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PMPont2_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> Poids1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> Poids2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> PoidsBrutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> PoidsNetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> PoidsNormeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> PoidsTareField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DSD1 {
            get {
                return this.DSD1Field;
            }
            set {
                if ((this.DSD1Field.Equals(value) != true)) {
                    this.DSD1Field = value;
                    this.RaisePropertyChanged("DSD1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DSD2 {
            get {
                return this.DSD2Field;
            }
            set {
                if ((this.DSD2Field.Equals(value) != true)) {
                    this.DSD2Field = value;
                    this.RaisePropertyChanged("DSD2");
                }
            }
        }
        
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
        public string PMIndicateur1_Designation {
            get {
                return this.PMIndicateur1_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMIndicateur1_DesignationField, value) != true)) {
                    this.PMIndicateur1_DesignationField = value;
                    this.RaisePropertyChanged("PMIndicateur1_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMIndicateur1_Id {
            get {
                return this.PMIndicateur1_IdField;
            }
            set {
                if ((this.PMIndicateur1_IdField.Equals(value) != true)) {
                    this.PMIndicateur1_IdField = value;
                    this.RaisePropertyChanged("PMIndicateur1_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PMIndicateur2_Designation {
            get {
                return this.PMIndicateur2_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMIndicateur2_DesignationField, value) != true)) {
                    this.PMIndicateur2_DesignationField = value;
                    this.RaisePropertyChanged("PMIndicateur2_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PMIndicateur2_Id {
            get {
                return this.PMIndicateur2_IdField;
            }
            set {
                if ((this.PMIndicateur2_IdField.Equals(value) != true)) {
                    this.PMIndicateur2_IdField = value;
                    this.RaisePropertyChanged("PMIndicateur2_Id");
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
        public string PMPont2_Designation {
            get {
                return this.PMPont2_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.PMPont2_DesignationField, value) != true)) {
                    this.PMPont2_DesignationField = value;
                    this.RaisePropertyChanged("PMPont2_Designation");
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
        public System.Nullable<decimal> Poids1 {
            get {
                return this.Poids1Field;
            }
            set {
                if ((this.Poids1Field.Equals(value) != true)) {
                    this.Poids1Field = value;
                    this.RaisePropertyChanged("Poids1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> Poids2 {
            get {
                return this.Poids2Field;
            }
            set {
                if ((this.Poids2Field.Equals(value) != true)) {
                    this.Poids2Field = value;
                    this.RaisePropertyChanged("Poids2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> PoidsBrut {
            get {
                return this.PoidsBrutField;
            }
            set {
                if ((this.PoidsBrutField.Equals(value) != true)) {
                    this.PoidsBrutField = value;
                    this.RaisePropertyChanged("PoidsBrut");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> PoidsNet {
            get {
                return this.PoidsNetField;
            }
            set {
                if ((this.PoidsNetField.Equals(value) != true)) {
                    this.PoidsNetField = value;
                    this.RaisePropertyChanged("PoidsNet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> PoidsNorme {
            get {
                return this.PoidsNormeField;
            }
            set {
                if ((this.PoidsNormeField.Equals(value) != true)) {
                    this.PoidsNormeField = value;
                    this.RaisePropertyChanged("PoidsNorme");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> PoidsTare {
            get {
                return this.PoidsTareField;
            }
            set {
                if ((this.PoidsTareField.Equals(value) != true)) {
                    this.PoidsTareField = value;
                    this.RaisePropertyChanged("PoidsTare");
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
