/*
 * Defines serializable print and action requests. Each print constructor fills every property for
 * one of two targets, and the private setters keep values fixed after construction except through
 * the serializer.
 */
using System;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class DataImpression
    {
        [DataMember]
        public int Type { get; private set; }
        [DataMember]
        public int TypeImprimante { get; private set; }
        [DataMember]
        public int TypeImpression { get; private set; }
        [DataMember]
        public string Imprimante { get; private set; }
        [DataMember]
        public bool EditionParametrable { get; private set; }
        [DataMember]
        public int NbEdition { get; private set; }
        [DataMember]
        public int PMBorne_Id { get; private set; }
        [DataMember]
        public Guid pAActiviteImpression_Id { get; private set; }

        /// <summary>
        /// For printing on a terminal: TypeImprimante is 1, the terminal id is kept, the printer
        /// name is empty and TypeImpression is 0.
        /// </summary>
        public DataImpression(int Type, int PMBorne_Id, int NbEdition, bool EditionParametrable)
        {
            this.Type = Type;
            this.TypeImprimante = 1;
            this.TypeImpression = 0;
            this.Imprimante = "";
            this.EditionParametrable = EditionParametrable;
            this.NbEdition = NbEdition;
            this.PMBorne_Id = PMBorne_Id;
            // Neither constructor links an activity, so this identifier is Guid.Empty in both
            // cases.
            this.pAActiviteImpression_Id = Guid.Empty;
        }

        /// <summary>
        /// For a named printer: TypeImprimante is 0 with the given printer and print type, and
        /// PMBorne_Id is 0 since no terminal is involved.
        /// </summary>
        public DataImpression(int Type, string Imprimante, int TypeImpression, int NbEdition, bool EditionParametrable)
        {
            this.Type = Type;
            this.TypeImprimante = 0;
            this.TypeImpression = TypeImpression;
            this.Imprimante = Imprimante;
            this.EditionParametrable = EditionParametrable;
            this.NbEdition = NbEdition;
            this.PMBorne_Id = 0;
            this.pAActiviteImpression_Id = Guid.Empty;
        }
    }

    [DataContract]
    public class DataAction
    {
        [DataMember]
        public int Type { get; private set; }

        public DataAction(int Type)
        {
            this.Type = Type;
        }
    }
}
