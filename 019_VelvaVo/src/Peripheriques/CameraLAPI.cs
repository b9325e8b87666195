/*
 * Wraps a plate-reading camera. The constructor copies the operating mode, image folder, recording
 * flag, passage point and direction from PMCameraLAPI. For type 0 over an Ethernet link, it builds
 * a VegaTattile driver from that link's address, port and timeout. LecturePlaques then reads the
 * plates held by the driver, which requires RalroTix to be a LAPI. In Demo licence mode none of
 * this is set, so LecturePlaques returns an empty list.
 */
using EvbeNex;
using RALVALIN_LAPI;
using NorreVel;
using EvbeRel.Work;
using VelvaVo.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaVo.Peripheriques
{
    public class CameraLAPI : Peripherique
    {
        #region Propriete

        public int ModeFonctionnement { get; protected set; }

        public int? Borne_Id { get; protected set; }

        public string DossierImage { get; protected set; } = "";

        public bool EnregistrementImage { get; protected set; }

        /// <summary>
        /// An id of -1 with an empty designation means no passage point is configured.
        /// </summary>
        public int PMPointPassage_Id { get; protected set; } = -1;

        public string PMPointPassage_Designation { get; protected set; } = "";

        public int SensPassage { get; protected set; }

        private string _ImmatriculationEnAttente;
        public string ImmatriculationEnAttente
        {
            get { return _ImmatriculationEnAttente; }
            set { _ImmatriculationEnAttente = value; }
        }

        #endregion Propriete

        #region Constructeur

        public CameraLAPI(PMCameraLAPI PMCameraLAPI)
            : base(PMCameraLAPI.Id,PMCameraLAPI.Designation, PMCameraLAPI.Actif)
        {
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMCameraLAPI.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMCameraLAPI.PMLiaison.Id);
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;

                this.ModeFonctionnement = PMCameraLAPI.ModeFonctionnement;
                if (PMCameraLAPI.PMBorne != null)
                {
                    Borne_Id = PMCameraLAPI.PMBorne.Id;
                }
                this.DossierImage = PMCameraLAPI.DossierImage;
                this.EnregistrementImage = PMCameraLAPI.EnregistrementImage;
                if (PMCameraLAPI.PMPointPassage != null)
                {
                    PMPointPassage_Id = PMCameraLAPI.PMPointPassage.Id;
                    PMPointPassage_Designation = PMCameraLAPI.PMPointPassage.Designation;
                }

                // A null direction leaves SensPassage at 0.
                if (PMCameraLAPI.SensPassage != null)
                    SensPassage = PMCameraLAPI.SensPassage.Value;

                if (PMCameraLAPI.Type == 0)
                {
                    // With no link, or a link that is not Ethernet, RalroTix stays unassigned,
                    // because the driver needs an IP address, a TCP port and a timeout.
                    if (this.Liaison != null && this.Liaison.NorreVel is Ethernet)
                    {
                        // The local address setting is passed only when it is longer than 6
                        // characters. Shorter strings, including an empty one, select the
                        // constructor overload without it.
                        if (Settings.Default.AdresseIPLocalLapi.Length>6)
                        {
                            RalroTix = new VegaTattile(Id, Designation, Actif, ModeFonctionnement, (((Ethernet)this.Liaison.NorreVel).adresseIP), (((Ethernet)this.Liaison.NorreVel).portTCP), (((Ethernet)this.Liaison.NorreVel).timeout), Settings.Default.AdresseIPLocalLapi);
                        }
                        else
                        {
                            RalroTix = new VegaTattile(Id, Designation, Actif, ModeFonctionnement, (((Ethernet)this.Liaison.NorreVel).adresseIP), (((Ethernet)this.Liaison.NorreVel).portTCP), (((Ethernet)this.Liaison.NorreVel).timeout));
                        }
                    }
                }
            }
        }

        #endregion Constructeur

        #region Methode(s)

        /// <summary>
        /// Returns each stored plate as (Immatriculation, empty string), in the driver's
        /// enumeration order. It returns an empty list when the driver is not a LAPI or holds no
        /// plates. When effaceLesPlaques is true, the driver's plates are cleared after copying, so
        /// the same plates are not returned again.
        /// </summary>
        public List<Tuple<string, string>> LecturePlaques(bool effaceLesPlaques)
        {
            List<Tuple<string, string>> lstPlaques = new List<Tuple<string, string>>();
            if (RalroTix is LAPI && ((LAPI)RalroTix).Count() > 0)
            {
                foreach (Plaque Plaque in ((LAPI)RalroTix).ToList())
                {
                    lstPlaques.Add(new Tuple<string, string>(Plaque.Immatriculation, ""));
                }
                if (effaceLesPlaques)
                    ((LAPI)RalroTix).Clear();
            }
            return lstPlaques;
        }

        #endregion Methode(s)
    }
}
