namespace ValmeTia.ServiceReferenceDiva {

    /// <summary>
    /// Liste des boutons (libellé, image) transmise à la borne Diva pour une saisie par boutons
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DataListeBoutonImage", Namespace="http://schemas.datacontract.org/2004/07/DivaService")]
    public class DataListeBoutonImage {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Tuple<string, byte[]>[] ListeBoutonImage { get; set; }
    }
}
