/*
 * Builds an RFID reader peripheral from its configuration. Outside demo mode it fetches the shared
 * link, records the optional Borne_Id and passage point, and creates a driver for type codes 0 and
 * 2 with station 0; in demo mode only the base fields are set.
 */
using System;
using System.Xml.Serialization;

namespace VelvaVo.Peripheriques
{
    public class TagRFID : Peripherique
    {
        private string _tagRFIDEnAttente;
        
        /// <summary>
        /// Plain storage with no checks; nothing in this class reads or writes it.
        /// </summary>
        public string tagRFIDEnAttente
        {
            get
            {
                return this._tagRFIDEnAttente;
            }
            set
            {
                this._tagRFIDEnAttente = value;
            }
        }

        public int? Borne_Id { get; protected set; }

        /// <summary>
        /// -1 and an empty name mean no passage point is configured, or demo mode.
        /// </summary>
        public int PMPointPassage_Id { get; protected set; } = -1;

        public string PMPointPassage_Designation { get; protected set; } = "";

        public TagRFID(EvbeRel.Work.PMTagRFID PMTagRFID) : base(PMTagRFID.Id, PMTagRFID.Designation, PMTagRFID.Actif)
        {
            if ((EvbeRel.API.PWLicenceApi.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMTagRFID.PMLiaison != null)
                    Liaison = GestionLiaisons.getLiaison(PMTagRFID.PMLiaison.Id);

                NorreVel.Liaison NorreVel = null;
                if (Liaison != null)
                    NorreVel = Liaison.NorreVel;

                if (PMTagRFID.PMBorne != null)
                    Borne_Id = PMTagRFID.PMBorne.Id;

                if( PMTagRFID.PMPointPassage != null )
                {
                    PMPointPassage_Id           = PMTagRFID.PMPointPassage.Id;
                    PMPointPassage_Designation  = PMTagRFID.PMPointPassage.Designation;
                }

                // Type codes other than 0 and 2, including 1, create no driver and leave RalroTix
                // null.
                switch (PMTagRFID.Type)
                {
                    case 0: // TagMasterXT
                        {
                            RalroTix = new BelriRen.TagMasterXT_1(PMTagRFID.Id, PMTagRFID.Designation, NorreVel, 0, PMTagRFID.Actif);
                        }
                        break;

                    case 2: // Cardin
                        {
                            RalroTix = new BelriRen.CardinRCQ449W00(PMTagRFID.Id, PMTagRFID.Designation, NorreVel, 0, PMTagRFID.Actif);
                        }
                        break;
                }
            }
        }
    }
}
