using System;
using System.Collections.Generic;

namespace VelvaVo.WCF.Datas
{
    /// <summary>
    /// Classe de données à retourner au WCF Client
    /// </summary>
    public class DataTagRFID
    {
        /// <summary>
        /// Type de lecteur TagRFID
        /// </summary>
        public string Type;
        /// <summary>
        /// Erreur de communication avec TagRFID
        /// </summary>
        public bool ErreurCommunication;
        /// <summary>
        /// Le lecteur TagRFID est hors service
        /// </summary>
        public bool HorsService;
        /// <summary>
        /// Tag en attente de traitement
        /// </summary>
        public string TagEnAttente = "";
        /// <summary>
        /// Liste des derniers TagRFID lus
        /// </summary>
        public List<DataDernieresLecturesTagRFID> DerniersTags = new List<DataDernieresLecturesTagRFID>();

        /// <summary>
        /// Constructeur par défaut de DataTagRFID
        /// </summary>
        public DataTagRFID()
        {

        }

        /// <summary>
        /// Constructeur gérant les propriétés de TagRFID
        /// </summary>
        /// <param name="tagRFID">Lecteur TagRFID</param>
        public DataTagRFID(VelvaVo.Peripheriques.TagRFID tagRFID)
        {
            if (tagRFID == null)
            {
                return;
            }
            if (tagRFID.RalroTix == null)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Classe de données à retourner au WCF Client
    /// </summary>
    public class DataDernieresLecturesTagRFID
    {
        /// <summary>
        /// Tag Id
        /// </summary>
        public string Tag { get; private set; }
        /// <summary>
        /// Date heure première lecture
        /// </summary>
        public DateTime DateHeurePremiereLecture { get; private set; }
        /// <summary>
        /// Date heure dernière lecture
        /// </summary>
        public DateTime DateHeureDerniereLecture { get; private set; }
        /// <summary>
        /// Nb dernière lecture
        /// </summary>
        public int NbLectures { get; private set; }

        /// <summary>
        /// Constructeur par défaut de DataDernieresLecturesTagRFID
        /// </summary>
        public DataDernieresLecturesTagRFID()
        {
            Tag = "";
            DateHeurePremiereLecture = DateTime.MinValue;
            DateHeureDerniereLecture = DateTime.MinValue;
            NbLectures = 0;
        }

        /// <summary>
        /// Constructeur gérant les propriétés d'une lecture TagRFID
        /// </summary>
        /// <param name="tag">Tag Id</param>
        /// <param name="dateHeurePre">Date heure première lecture</param>
        /// <param name="dateHeureDer">Date heure dernière lecture</param>
        /// <param name="nbLectures">Nombre de lectures</param>
        public DataDernieresLecturesTagRFID(string tag, DateTime dateHeurePre, DateTime dateHeureDer, int nbLectures)
        {
            Tag = tag;
            DateHeurePremiereLecture = dateHeurePre;
            DateHeureDerniereLecture = dateHeureDer;
            NbLectures = nbLectures;
        }
    }
}
