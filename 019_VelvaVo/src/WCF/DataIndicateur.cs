/*
 * Builds a serializable snapshot of a weighing indicator. The constructor copies the live gross,
 * tare and net readings, the status flags, the unit and the last recorded weighing from the
 * wrapped device. When the device can read axles, it turns each axle's percentage into a
 * DataEssieux entry measured against a reference total weight. Missing or unexpected devices leave
 * the defaults.
 */
using VelvaVo.Peripheriques;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class DataIndicateur
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public int NbDecimal;
        [DataMember]
        public decimal Brut;
        [DataMember]
        public decimal Tare;
        [DataMember]
        public decimal Net;
        [DataMember]
        public bool Immobilite;
        [DataMember]
        public bool Surcharge;
        [DataMember]
        public bool Detarage;
        [DataMember]
        public bool ZeroCorrect;
        [DataMember]
        public bool AffichageBrut;
        [DataMember]
        public bool ErreurReference;
        [DataMember]
        public decimal PeseeBrut;
        [DataMember]
        public decimal PeseeTare;
        [DataMember]
        public decimal PeseeNet;
        [DataMember]
        public ElroVex.Indicateur.UnitePoids UnitePoids = ElroVex.Indicateur.UnitePoids.kilogramme;
        [DataMember]
        public DateTime PeseeDateHeure = new DateTime(0L);
        [DataMember]
        public int PeseeNoDSD = -1;
        [DataMember]
        public List<DataEssieux> Essieux = new List<DataEssieux>();

        public DataIndicateur(Indicateur Indicateur)
        {
            if (Indicateur != null && Indicateur.RalroTix != null)
            {
                ElroVex.Indicateur indicateur = Indicateur.RalroTix as ElroVex.Indicateur;
                if (indicateur != null)
                {
                    Type = indicateur.GetType().ToString();
                    ErreurCommunication = indicateur.ErreurCommunication;
                    NbDecimal = indicateur.nbDecimal;
                    UnitePoids = indicateur.unitePoids;
                    Brut = indicateur.brut;
                    Tare = indicateur.tare;
                    Net = indicateur.net;
                    Immobilite = indicateur.immobilite;
                    Surcharge = indicateur.surcharge;
                    Detarage = indicateur.detarage;
                    ZeroCorrect = indicateur.zeroCorrect;
                    AffichageBrut = indicateur.affichageBrut;
                    ErreurReference = indicateur.erreurReference;
                    PeseeBrut = indicateur.pBrut;
                    PeseeTare = indicateur.pTare;
                    PeseeNet = indicateur.pNet;
                    PeseeDateHeure = indicateur.pDateHeure;
                    PeseeNoDSD = indicateur.noDSD;

                    // Any exception while building the axle list is swallowed so the rest of the
                    // snapshot is still returned; the list may then be empty or partly filled.
                    try
                    {
                        if (indicateur.FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureEssieux))
                        {
                            // The reference total is the recorded weighing's gross when both it
                            // and its number are positive, else the live gross. For example, a
                            // live 12000 with a recorded 38000 and number 15 gives 38000, while
                            // number -1 falls back to 12000.
                            decimal poidsTotal = Brut;
                            if (PeseeBrut > 0 && PeseeNoDSD > 0)
                            {
                                poidsTotal = PeseeBrut;
                            }

                            Essieux = new List<DataEssieux>();
                            if (indicateur.essieux != null)
                            {
                                // Each tuple gives the axle number, then its share of the total in
                                // percent.
                                foreach (Tuple<int, decimal> essieu in indicateur.essieux)
                                {
                                    Essieux.Add(new DataEssieux(essieu.Item1, essieu.Item2, poidsTotal));
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public DataIndicateur()
        {
        }
    }

    [DataContract]
    public class DataEssieux
    {
        [DataMember]
        public int Numero { get; private set; }
        [DataMember]
        public decimal Pourcentage { get; private set; }
        /// <summary>
        /// Weight is derived on each read and never stored: 25 percent of 38000 gives 9500, and a
        /// total of zero or less gives 0. The empty setter lets the member take part in the
        /// contract while discarding any received value.
        /// </summary>
        [DataMember]
        public decimal Poids
        {
            get
            {
                if (PoidsTotal > 0)
                {
                    return Pourcentage * PoidsTotal / 100;
                }
                return 0;
            }
            private set { }
        }
        [DataMember]
        public decimal PoidsTotal { get; set; }

        public DataEssieux()
        {
            // -1 marks an axle with no number.
            Numero = -1;
            Pourcentage = 0;
        }

        public DataEssieux(int numero, decimal pourcentage)
        {
            Numero = numero;
            Pourcentage = pourcentage;
        }

        public DataEssieux(int numero, decimal pourcentage, decimal poidsTotal)
        {
            Numero = numero;
            Pourcentage = pourcentage;
            PoidsTotal = poidsTotal;
        }
    }
}
