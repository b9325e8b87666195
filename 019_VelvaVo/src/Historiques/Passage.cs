/*
 * Abstract base for passages with two points, each holding a date, a point of passage, a terminal,
 * a radioactivity reading and a plate-recognition capture. Subclasses decide in the abstract
 * setters which slot an id goes to, and only subclasses can write these properties.
 */
using EvbeRel.Work;
using System;

namespace VelvaVo.Historiques
{
    abstract public class Passage : Mouvement
    {
        /// <summary>
        /// Both setters return true when the id was stored and false on failure, so callers can
        /// check the result.
        /// </summary>
        abstract public bool setRadioactivite(Guid FHRadioactiviteId);
        abstract public bool setReconnaissancePlaque(Guid FHCameraLAPIId);

        #region PointPassage1

        /// <summary>
        /// Slot 1 holds the first passage and slot 2 the second; Acces writes slot 2 only for an
        /// exit.
        /// </summary>
        public DateTime? DateHeure1 { get; protected set; }
        public Int32? PMPointPassage1_Id { get; protected set; }
        public String PMPointPassage1_Designation { get; protected set; }

        public Int32? PMBorne1_Id { get; protected set; }
        public String PMBorne1_Designation { get; protected set; }

        public DateTime? DateHeure2 { get; protected set; }
        public Int32? PMPointPassage2_Id { get; protected set; }
        public String PMPointPassage2_Designation { get; protected set; }

        public Int32? PMBorne2_Id { get; protected set; }
        public String PMBorne2_Designation { get; protected set; }

        public Guid? FHRadioactivite1_Id { get; protected set; }
        public Guid? FHRadioactivite2_Id { get; protected set; }

        public Guid? FHCameraLAPI1_Id { get; protected set; }
        public Guid? FHCameraLAPI2_Id { get; protected set; }
        #endregion PointPassage1

        public bool IdentificationParCameraLAPI { get; set; }
        public int SensPassageCameraLAPI { get; set; }

        public String Z_Utilisateur1_Id { get; protected set; }
        public String Z_Utilisateur2_Id { get; protected set; }

        public Passage()
        {

        }
        /// <summary>
        /// The badge or vehicle goes straight to Mouvement; these constructors set no passage
        /// field.
        /// </summary>
        public Passage(FGBadge FGBadge) : base (FGBadge)
        {
        }
        public Passage(FGVehicule FGVehicule) : base(FGVehicule)
        {
        }
    }
}
