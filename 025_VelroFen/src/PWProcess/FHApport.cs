#pragma warning disable 1591

namespace VelroFen.PWProcess {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FHApport", Namespace="http://schemas.datacontract.org/2004/07/EvbeRel.Work")]
    [System.SerializableAttribute()]
    public partial class FHApport : VelroFen.PWProcess.FHMouvement {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateHeureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FHApportDetail[] FHApportDetailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FHRadioactivite FHRadioactiviteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> FHRadioactivite_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateHeure {
            get {
                return this.DateHeureField;
            }
            set {
                if ((this.DateHeureField.Equals(value) != true)) {
                    this.DateHeureField = value;
                    this.RaisePropertyChanged("DateHeure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FHApportDetail[] FHApportDetail {
            get {
                return this.FHApportDetailField;
            }
            set {
                if ((object.ReferenceEquals(this.FHApportDetailField, value) != true)) {
                    this.FHApportDetailField = value;
                    this.RaisePropertyChanged("FHApportDetail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FHRadioactivite FHRadioactivite {
            get {
                return this.FHRadioactiviteField;
            }
            set {
                if ((object.ReferenceEquals(this.FHRadioactiviteField, value) != true)) {
                    this.FHRadioactiviteField = value;
                    this.RaisePropertyChanged("FHRadioactivite");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> FHRadioactivite_Id {
            get {
                return this.FHRadioactivite_IdField;
            }
            set {
                if ((this.FHRadioactivite_IdField.Equals(value) != true)) {
                    this.FHRadioactivite_IdField = value;
                    this.RaisePropertyChanged("FHRadioactivite_Id");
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
    }
}

#pragma warning restore 1591
