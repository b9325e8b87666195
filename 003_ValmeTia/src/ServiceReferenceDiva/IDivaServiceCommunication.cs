#pragma warning disable 1591

namespace ValmeTia.ServiceReferenceDiva {
    
    
    /// <summary>
    /// Cette classe a été générée automatiquement par le projet de génération ou par l'utilitaire SvcUtil.exe du Kit de développement logiciel (SDK).
    /// Pour corriger une erreur, supprimez la classe actuelle et exécutez la génération pour ajouter ce service web avec référence.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReferenceDiva.IDivaServiceCommunication")]
    public interface IDivaServiceCommunication {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AuthentificationClientWCF", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AuthentificationClientWCFResponse")]
        bool AuthentificationClientWCF(string nomClient);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AuthentificationClientWCF", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AuthentificationClientWCFResponse")]
        System.Threading.Tasks.Task<bool> AuthentificationClientWCFAsync(string nomClient);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AfficheMessage", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AfficheMessageResponse")]
        bool AfficheMessage(int noLigne, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AfficheMessage", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AfficheMessageResponse")]
        System.Threading.Tasks.Task<bool> AfficheMessageAsync(int noLigne, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureMessageAffiche", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureMessageAfficheResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureMessageAffiche n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureMessageAfficheResponse LectureMessageAffiche(ValmeTia.ServiceReferenceDiva.LectureMessageAfficheRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureMessageAffiche", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureMessageAfficheResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureMessageAfficheResponse> LectureMessageAfficheAsync(ValmeTia.ServiceReferenceDiva.LectureMessageAfficheRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/EffaceBadge", ReplyAction="http://tempuri.org/IDivaServiceCommunication/EffaceBadgeResponse")]
        bool EffaceBadge();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/EffaceBadge", ReplyAction="http://tempuri.org/IDivaServiceCommunication/EffaceBadgeResponse")]
        System.Threading.Tasks.Task<bool> EffaceBadgeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureBadge", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureBadgeResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureBadge n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureBadgeResponse LectureBadge(ValmeTia.ServiceReferenceDiva.LectureBadgeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureBadge", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureBadgeResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureBadgeResponse> LectureBadgeAsync(ValmeTia.ServiceReferenceDiva.LectureBadgeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionTexte", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionTexteResponse")]
        bool ImpressionTexte(string texte, bool finLigne);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionTexte", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionTexteResponse")]
        System.Threading.Tasks.Task<bool> ImpressionTexteAsync(string texte, bool finLigne);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionTableau", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionTableauResponse")]
        bool ImpressionTableau(byte[] tableau, int longueur);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionTableau", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionTableauResponse")]
        System.Threading.Tasks.Task<bool> ImpressionTableauAsync(byte[] tableau, int longueur);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionSautLigne", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionSautLigneResponse")]
        bool ImpressionSautLigne(int nbLignes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionSautLigne", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionSautLigneResponse")]
        System.Threading.Tasks.Task<bool> ImpressionSautLigneAsync(int nbLignes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionDecoupePapier", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionDecoupePapierResponse")]
        bool ImpressionDecoupePapier(bool partielle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/ImpressionDecoupePapier", ReplyAction="http://tempuri.org/IDivaServiceCommunication/ImpressionDecoupePapierResponse")]
        System.Threading.Tasks.Task<bool> ImpressionDecoupePapierAsync(bool partielle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AnnuleSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AnnuleSaisieResponse")]
        bool AnnuleSaisie();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/AnnuleSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/AnnuleSaisieResponse")]
        System.Threading.Tasks.Task<bool> AnnuleSaisieAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieResponse")]
        bool LanceSaisie(bool numerique, int nbCaracteresMax);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieResponse")]
        System.Threading.Tasks.Task<bool> LanceSaisieAsync(bool numerique, int nbCaracteresMax);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisieListe", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieListeResponse")]
        bool LanceSaisieListe(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisieListe", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieListeResponse")]
        System.Threading.Tasks.Task<bool> LanceSaisieListeAsync(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisieBoutons", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieBoutonsResponse")]
        bool LanceSaisieBoutons(ValmeTia.ServiceReferenceDiva.DataListeBoutonImage liste);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LanceSaisieBoutons", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LanceSaisieBoutonsResponse")]
        System.Threading.Tasks.Task<bool> LanceSaisieBoutonsAsync(ValmeTia.ServiceReferenceDiva.DataListeBoutonImage liste);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieEnCours", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieEnCoursResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureEtatSaisieEnCours n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureEtatSaisieEnCoursResponse LectureEtatSaisieEnCours(ValmeTia.ServiceReferenceDiva.LectureEtatSaisieEnCoursRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieEnCours", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieEnCoursResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureEtatSaisieEnCoursResponse> LectureEtatSaisieEnCoursAsync(ValmeTia.ServiceReferenceDiva.LectureEtatSaisieEnCoursRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureEtatSaisie n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureEtatSaisieResponse LectureEtatSaisie(ValmeTia.ServiceReferenceDiva.LectureEtatSaisieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureEtatSaisieResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureEtatSaisieResponse> LectureEtatSaisieAsync(ValmeTia.ServiceReferenceDiva.LectureEtatSaisieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureTouche", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureToucheResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureTouche n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureToucheResponse LectureTouche(ValmeTia.ServiceReferenceDiva.LectureToucheRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureTouche", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureToucheResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureToucheResponse> LectureToucheAsync(ValmeTia.ServiceReferenceDiva.LectureToucheRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/TestLiaison", ReplyAction="http://tempuri.org/IDivaServiceCommunication/TestLiaisonResponse")]
        bool TestLiaison();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/TestLiaison", ReplyAction="http://tempuri.org/IDivaServiceCommunication/TestLiaisonResponse")]
        System.Threading.Tasks.Task<bool> TestLiaisonAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureCaptureEcran", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureCaptureEcranResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureCaptureEcran n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureCaptureEcranResponse LectureCaptureEcran(ValmeTia.ServiceReferenceDiva.LectureCaptureEcranRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureCaptureEcran", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureCaptureEcranResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureCaptureEcranResponse> LectureCaptureEcranAsync(ValmeTia.ServiceReferenceDiva.LectureCaptureEcranRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureDefautImprimante", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureDefautImprimanteResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureDefautImprimante n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureDefautImprimanteResponse LectureDefautImprimante(ValmeTia.ServiceReferenceDiva.LectureDefautImprimanteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureDefautImprimante", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureDefautImprimanteResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureDefautImprimanteResponse> LectureDefautImprimanteAsync(ValmeTia.ServiceReferenceDiva.LectureDefautImprimanteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/EcritureRelaisSortie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/EcritureRelaisSortieResponse")]
        bool EcritureRelaisSortie(int noRelais, bool actif);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/EcritureRelaisSortie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/EcritureRelaisSortieResponse")]
        System.Threading.Tasks.Task<bool> EcritureRelaisSortieAsync(int noRelais, bool actif);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureRelaisSortie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureRelaisSortieResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureRelaisSortie n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureRelaisSortieResponse LectureRelaisSortie(ValmeTia.ServiceReferenceDiva.LectureRelaisSortieRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureRelaisSortie", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureRelaisSortieResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureRelaisSortieResponse> LectureRelaisSortieAsync(ValmeTia.ServiceReferenceDiva.LectureRelaisSortieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureRelaisEntree", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureRelaisEntreeResponse")]
        // CODEGEN : Génération d'un contrat de message, car l'opération LectureRelaisEntree n'est pas RPC et ne prend en charge pas la classification.
        ValmeTia.ServiceReferenceDiva.LectureRelaisEntreeResponse LectureRelaisEntree(ValmeTia.ServiceReferenceDiva.LectureRelaisEntreeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDivaServiceCommunication/LectureRelaisEntree", ReplyAction="http://tempuri.org/IDivaServiceCommunication/LectureRelaisEntreeResponse")]
        System.Threading.Tasks.Task<ValmeTia.ServiceReferenceDiva.LectureRelaisEntreeResponse> LectureRelaisEntreeAsync(ValmeTia.ServiceReferenceDiva.LectureRelaisEntreeRequest request);
    }
}

#pragma warning restore 1591
