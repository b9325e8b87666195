using EvbeRel.Work;
using VelvaVo.Donnees;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace VelvaVo.WCF
{
    [ServiceContract]
    public interface IVelvaVoServiceCommunication
    {
        /// <summary>
        /// Authentifie un client WCF
        /// </summary>
        /// <returns>Vrai si l'authentification s'est bien passée</returns>
        [OperationContract]
        bool AuthentificationClientWCF(string nomClient);
        /// <summary>
        /// Initalise l'ensemble des paramètres
        /// </summary>
        [OperationContract]
        bool InitialisationParametres();
        /// <summary>
        /// Redémarre le service Power-Weight
        /// </summary>
        [OperationContract]
        bool RedemarrerService();
        /// <summary>
        /// Gestion du pesage lorsque l'utilisateur rentre la deuxième pesée
        /// </summary>
        /// <param name="FHPesees">Les pesées en cours</param>
        /// <param name="PAActivite_Id">Id de l'activité</param>
        /// <param name="Impressions">Liste des impressions</param>
        /// <param name="Actions">Liste des actions</param>
        [OperationContract]
        ResultatPesage PesageAvecSaisiePoids(FHPesees FHPesees, string PAActivite_Id, List<DataImpression> Impressions, List<DataAction> Actions);
        /// <summary>
        /// Effectue une prise de poids avec immobilité sur un indicateur
        /// </summary>
        [OperationContract]
        ResultatPrisePoidsImmobilite PrisePoidsImmobilite(int Id);
        /// <summary>
        /// Indique si une pesée vient d'être faite sur un indicateur permanent sur ce service
        /// </summary>
        [OperationContract]
        bool ExisteNouvellePesee();
        /// <summary>
        /// Ecriture d'une pesée en RNDTS
        /// </summary>
        [OperationContract]
        bool EcriturePeseeRNDTS(Guid peseeId);
        /// <summary>
        /// Envoi un code QRCode vers les afficheurs
        /// </summary>
        [OperationContract]
        string SendQRCode(string code);

        /// <summary>
        /// Le pont tombe HS de force sans attendre la fin du pesage
        /// </summary>
        [OperationContract]
        bool PontHorsService(int Id, bool HorsService);
        /// <summary>
        /// Réserve un accès au pont pour un pesage séquentiel
        /// </summary>
        /// <param name="Duree">Durée de la réservation</param>
        [OperationContract]
        bool PontReservation(int Id, TimeSpan Duree, ref int IdReservation);
        /// <summary>
        /// Gère la fin de la réservation du pont
        /// </summary>
        [OperationContract]
        bool PontFinReservation(int Id, int IdReservation);
        /// <summary>
        /// Effectue une lecture de la plateforme
        /// </summary>
        [OperationContract]
        bool PontLecture(int Id, ref DataPont DataPont);
        /// <summary>
        /// Gestion de l'arrivée sur pont
        /// </summary>
        [OperationContract]
        ResultatPesage PontPesage(int Id, int? Borne_Id, FHPesees FHPesees, string PAActivite_Id, List<DataImpression> Impressions, List<DataAction> Actions);
        /// <summary>
        /// Envoi une commande d'impression sur le pont
        /// </summary>
        [OperationContract]
        bool PontImpression(int Id, Guid FHMouvement_Id, DataImpression Impression);
        /// <summary>
        /// Téléverse une action sur le pont
        /// </summary>
        [OperationContract]
        bool PontAction(int Id, DataAction Action);

        /// <summary>
        /// Le point d'accès tombe HS de force sans attendre autres choses
        /// </summary>
        [OperationContract]
        bool PointAccesHorsService(int Id, bool HorsService);
        /// <summary>
        /// Réserve un accès à un point d'accès
        /// </summary>
        /// <param name="Duree">Durée de la réservation</param>
        [OperationContract]
        bool PointAccesReservation(int Id, TimeSpan Duree, ref int IdReservation);
        /// <summary>
        /// Gère la fin de la réservation d'un point d'accès
        /// </summary>
        [OperationContract]
        bool PointAccesFinReservation(int Id, int IdReservation);
        /// <summary>
        /// Effectue une lecture du point d'accès
        /// </summary>
        [OperationContract]
        bool PointAccesLecture(int Id, ref DataPointAcces DataPointAcces);
        /// <summary>
        /// Téléverse une action sur les peripheriques du point d'accès
        /// </summary>
        [OperationContract]
        bool PointAccesAction(int Id, DataAction Action);

        /// <summary>
        /// Effectue un test de liaison avec un indicateur
        /// </summary>
        /// <param name="ErreurCommunication">Erreur de communication</param>
        /// <returns>Résultat du test de liaison avec l'indicateur</returns>
        [OperationContract]
        bool IndicateurTestLiaison(int Id, ref bool ErreurCommunication);
        /// <summary>
        /// Effectue la lecture d'un indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurLecture(int Id, ref DataIndicateur DataIndicateur);
        /// <summary>
        /// Effectue la mise à zéro de l'indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurMiseAZero(int Id);
        /// <summary>
        /// Effectue la lecture d'un indicateur avec poids affiché
        /// </summary>
        [OperationContract]
        bool IndicateurPoidsVolee(int Id, ref DataIndicateur DataIndicateur);
        /// <summary>
        /// Effectue la lecture d'immobilité d'un indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurPoidsImmobilite(int Id, ref DataIndicateur DataIndicateur);
        /// <summary>
        /// Effectue la tare semi-automatique de l'indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurTareSemiAuto(int Id);
        /// <summary>
        /// Effectue la tare manuelle de l'indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurTareManuelle(int Id, decimal Tare);
        /// <summary>
        /// Effectue l'effacement de la tare de l'indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurEffacementTare(int Id);
        /// <summary>
        /// Envoi une consigne d'écriture du seuil bas
        /// </summary>
        [OperationContract]
        bool IndicateurEcritureSeuilBas(int Id, decimal SeuilBas);
        /// <summary>
        /// Effectue la lecture du seuil bas de la balances
        /// </summary>
        [OperationContract]
        bool IndicateurLectureSeuilBas(int Id, ref decimal SeuilBas);
        /// <summary>
        /// Effectue l'écriture de la date et l'heure sur l'indicateur
        /// </summary>
        [OperationContract]
        bool IndicateurEcritureDateHeure(int Id, DateTime DateHeure);
        /// <summary>
        /// Effectue la lecture d'un relais d'entrée donné
        /// </summary>
        [OperationContract]
        bool IndicateurLectureRelaisEntree(int Id, int NoRelais, ref bool Actif);
        /// <summary>
        /// Effectue la lecture d'un relais de sortie donné
        /// </summary>
        [OperationContract]
        bool IndicateurLectureRelaisSortie(int Id, int NoRelais, ref bool Actif);
        /// <summary>
        /// Effectue l'écriture d'un relais de sortie donné
        /// </summary>
        [OperationContract]
        bool IndicateurEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
        /// <summary>
        /// Ecrit un poids de replacement pour un indicateur de mode démonstration
        /// </summary>
        [OperationContract]
        bool IndicateurDemoEcriturePoidsBrut(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon);
        /// <summary>
        /// Effectue la lecture de l'état d'une barrière
        /// </summary>
        [OperationContract]
        bool IndicateurLectureEtatBarriere(int Id, ref int etat);
        /// <summary>
        /// Effectue la lecture de l'état du feu d'entrée
        /// </summary>
        [OperationContract]
        bool IndicateurLectureEtatFeuEntree(int Id, ref int etat);
        /// <summary>
        /// Effectue lla lecture de l'état du feu de sortie
        /// </summary>
        [OperationContract]
        bool IndicateurLectureEtatFeuSortie(int Id, ref int etat);
        /// <summary>
        /// Effectue l'ouverture de la barrière
        /// </summary>
        [OperationContract]
        bool IndicateurOuvertureBarriere(int Id);
        /// <summary>
        /// Effectue la mise a vert du feu d'entrée
        /// </summary>
        [OperationContract]
        bool IndicateurFeuEntreeVert(int Id);
        /// <summary>
        /// Effectue la mise a vert du feu de sortie
        /// </summary>
        [OperationContract]
        bool IndicateurFeuSortieVert(int Id);

        /// <summary>
        /// Effectue un test de liaison avec une borne
        /// </summary>
        /// <param name="ErreurCommunication">Erreur de communication</param>
        /// <returns>Résultat du test de liaison avec la borne</returns>
        [OperationContract]
        bool BorneTestLiaison(int Id, ref bool ErreurCommunication);
        /// <summary>
        /// Envoi une consigne de désactivation de la borne pour ne plus accepter d'étiquette
        /// </summary>
        [OperationContract]
        bool BorneHorsService(int Id, bool HorsService);
        /// <summary>
        /// Effectue une lecture de la borne
        /// </summary>
        [OperationContract]
        bool BorneLecture(int Id, ref DataBorne DataBorne);
        /// <summary>
        /// Envoi une string à imprimer sur la borne
        /// </summary>
        [OperationContract]
        bool BorneImpressionString(int Id, string texte, bool finLigne = false);
        /// <summary>
        /// Envoi un tableau de byte à imprimer sur la borne
        /// </summary>
        [OperationContract]
        bool BorneImpressionByteArray(int Id, byte[] tableau, int longueur);
        /// <summary>
        /// Effectue un saut de ligne de n lignes
        /// </summary>
        [OperationContract]
        bool BorneImpressionSautLigne(int Id, int nbLignes);
        /// <summary>
        /// Effectue une coupe sur la largeur de la fiche
        /// </summary>
        [OperationContract]
        bool BorneImpressionDecoupePapier(int Id, bool partielle = false);
        /// <summary>
        /// Effectue la lecture d'un relais d'entrée donné
        /// </summary>
        [OperationContract]
        bool BorneLectureRelaisEntree(int Id, int NoRelais, ref bool Actif);
        /// <summary>
        /// Effectue la lecture d'un relais de sortie donné
        /// </summary>
        [OperationContract]
        bool BorneLectureRelaisSortie(int Id, int NoRelais, ref bool Actif);
        /// <summary>
        /// Effectue l'écriture d'un relais de sortie donné
        /// </summary>
        [OperationContract]
        bool BorneEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
        /// <summary>
        /// Effectue la lecture de l'état d'une barrière
        /// </summary>
        [OperationContract]
        bool BorneLectureEtatBarriere(int Id, ref int etat);
        /// <summary>
        /// Effectue la lecture de l'état du feu d'entrée
        /// </summary>
        [OperationContract]
        bool BorneLectureEtatFeuEntree(int Id, ref int etat);
        /// <summary>
        /// Effectue lla lecture de l'état du feu de sortie
        /// </summary>
        [OperationContract]
        bool BorneLectureEtatFeuSortie(int Id, ref int etat);
        /// <summary>
        /// Effectue l'ouverture de la barrière
        /// </summary>
        [OperationContract]
        bool BorneOuvertureBarriere(int Id);
        /// <summary>
        /// Effectue l'ouverture de la barrière d'entrée
        /// </summary>
        [OperationContract]
        bool BorneOuvertureBarriereEntree(int Id);
        /// <summary>
        /// Effectue la mise a vert du feu d'entrée
        /// </summary>
        [OperationContract]
        bool BorneFeuEntreeVert(int Id);
        /// <summary>
        /// Effectue la mise a vert du feu de sortie
        /// </summary>
        [OperationContract]
        bool BorneFeuSortieVert(int Id);

        [OperationContract]
        bool DetecteurRadioactiviteTestLiaison(int Id, ref bool ErreurCommunication);
        [OperationContract]
        bool DetecteurRadioactiviteHorsService(int Id, bool HorsService);
        [OperationContract]
        bool DetecteurRadioactiviteLecture(int Id, ref DataDetecteurRadioactivite DataDetecteurRadioactivite);
        [OperationContract]
        bool DetecteurRadioactiviteAcquittementAlarme(int Id);
        [OperationContract]
        bool DetecteurRadioactiviteLectureMesure(int Id, ref DataDetecteurRadioactivite DataDetecteurRadioactivite);

        [OperationContract]
        bool BarriereTestLiaison(int Id, ref bool ErreurCommunication);
        [OperationContract]
        bool BarriereHorsService(int Id, bool HorsService);
        [OperationContract]
        bool BarriereLecturePosition(int Id, ref int position);
        [OperationContract]
        bool BarriereEcriturePosition(int Id, int position);
        [OperationContract]
        bool BarriereLectureEtat(int Id, ref int etat);
        [OperationContract]
        bool BarriereOuverture(int Id);

        [OperationContract]
        bool ModuleESTestLiaison(int Id, ref bool ErreurCommunication);
        [OperationContract]
        bool ModuleESHorsService(int Id, bool HorsService);
        [OperationContract]
        bool ModuleESLecturePosition(int Id, ref int position);
        [OperationContract]
        bool ModuleESEcriturePosition(int Id, int position);
        [OperationContract]
        bool ModuleESLectureEtatBarriere(int Id, ref int etat);
        [OperationContract]
        bool ModuleESLectureEtatFeuEntree(int Id, ref int etat);
        [OperationContract]
        bool ModuleESLectureEtatFeuSortie(int Id, ref int etat);
        [OperationContract]
        bool ModuleESOuvertureBarriere(int Id);
        [OperationContract]
        bool ModuleESFeuEntreeVert(int Id);
        [OperationContract]
        bool ModuleESFeuSortieVert(int Id);
        [OperationContract]
        bool ModuleESLectureRelaisEntree(int Id, int NoRelais, ref bool Actif);
        [OperationContract]
        bool ModuleESLectureRelaisSortie(int Id, int NoRelais, ref bool Actif);
        [OperationContract]
        bool ModuleESEcritureRelaisSortie(int Id, int NoRelais, bool Actif);

        [OperationContract]
        bool TagRFIDTestLiaison(int Id, ref bool ErreurCommunication);
        [OperationContract]
        bool TagRFIDHorsService(int Id, bool HorsService);

        [OperationContract]
        bool CameraLAPITestLiaison(int Id, ref bool ErreurCommunication);
        [OperationContract]
        bool CameraLAPIHorsService(int Id, bool HorsService);
        [OperationContract]
        bool CameraLAPILecture(int Id, ref DataCameraLAPI DataCameraLAPI);
        [OperationContract]
        bool CameraLAPIInitImmatriculationEnAttente(int Id);
    }
}
