using System;
using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.ServiceProcess;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Détail d'un bon de livraison : la pièce, la pesée et l'apport qu'elle reprend ;
    /// contrôle du PTAC du véhicule par une prise de poids sur le pont de la pesée
    /// </summary>
    public class FUniDetV_BLViewModel : FUniDetFHPeseesViewModel
    {
        public FHPiece FHPiece { get; private set; }
        public FHApport FHApport { get; private set; }
        public FHPesees FHPeseesBL { get; private set; }

        public FUniDetV_BLViewModel(DetailActions action, FHPiece fHPiece, FHPesees fHPesees, FHApport fHApport, BasicFrame parent)
            : base(action, fHPesees, parent)
        {
            FHPiece = fHPiece;
            FHPeseesBL = fHPesees;
            FHApport = fHApport;
        }

        /// <summary>
        /// PTAC du véhicule de la pesée (null : pas de contrôle)
        /// </summary>
        public decimal? PTAC
        {
            get
            {
                string vehiculeId = FHPeseesBL?.FGVehicule_Id;
                if (string.IsNullOrEmpty(vehiculeId))
                    return null;
                return Repo<workEntities, FGVehicule>.findElement(w => w.Id == vehiculeId)?.PTAC;
            }
        }

        /// <summary>
        /// Poids stable pris sur le pont de la pesée par le service de pesage (VelvaVo) : son numéro DSD et le poids
        /// </summary>
        public bool PrisePoidsImmobilite(ref int? prisePoidsId, ref decimal? quantiteVehicule)
        {
            if (FHPeseesBL?.PMPointPassage1_Id == null)
                return false;
            try
            {
                VelvaVoServiceCommunicationClient client = new VelvaVoServiceCommunicationClient(PW.Properties.Settings.Default.TypeConnexionService);
                client.AuthentificationClientWCF("adm");
                ResultatPrisePoidsImmobilite resultat = client.PrisePoidsImmobilite(FHPeseesBL.PMPointPassage1_Id.Value);
                if (resultat == null || !resultat.PesageImmobilite)
                    return false;
                prisePoidsId = resultat.NoDSD;
                quantiteVehicule = resultat.Poids;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
