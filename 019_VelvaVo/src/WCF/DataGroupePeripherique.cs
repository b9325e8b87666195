/*
 * Builds a serializable summary of a peripheral group, shared by a weighbridge contract and an
 * access point contract that add no fields of their own. The base constructor copies the
 * identifier and designation, folds the out-of-service state into the active flag, and records the
 * current process step as text.
 */
using VelvaVo.GroupesPeripheriques;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public abstract class DataGroupePeripherique
    {
        [DataMember]
        public int Id;
        [DataMember]
        public bool Actif;
        [DataMember]
        public string Designation = "";
        [DataMember]
        public string EtapeEnCours = "";

        public DataGroupePeripherique(GroupePeripherique GroupePeripherique)
        {
            if (GroupePeripherique != null)
            {
                Id = GroupePeripherique.Id;
                Designation = GroupePeripherique.Designation;
                // A group reports active only when it is enabled and not out of service.
                Actif = GroupePeripherique.Actif && !GroupePeripherique.getHorsService();
                // Without a general process or a current step, EtapeEnCours stays empty.
                if (GroupePeripherique.AMKProcessGeneral != null && GroupePeripherique.AMKProcessGeneral.EtapeEnCours != null)
                {
                    EtapeEnCours = GroupePeripherique.AMKProcessGeneral.EtapeEnCours.ToString();
                }
            }
        }

        public DataGroupePeripherique()
        {
        }
    }

    [DataContract]
    public class DataPont : DataGroupePeripherique
    {
        public DataPont(GroupePeripherique GroupePeripherique)
            : base(GroupePeripherique)
        {
        }

        public DataPont()
        {
        }
    }

    [DataContract]
    public class DataPointAcces : DataGroupePeripherique
    {
        public DataPointAcces(GroupePeripherique GroupePeripherique)
            : base(GroupePeripherique)
        {
        }

        public DataPointAcces()
        {
        }
    }
}
