namespace PW.ServiceProcess {
    using System;
    
    
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="PW.ServiceProcess.IVelvaVoServiceCommunication, Power-Weight")]
public interface IVelvaVoServiceCommunication
{
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIHorsServiceRes" +
        "ponse")]
    bool CameraLAPIHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIHorsServiceRes" +
        "ponse")]
    System.Threading.Tasks.Task<bool> CameraLAPIHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPILecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPILectureRespo" +
        "nse")]
    PW.ServiceProcess.CameraLAPILectureResponse CameraLAPILecture(PW.ServiceProcess.CameraLAPILectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPILecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPILectureRespo" +
        "nse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.CameraLAPILectureResponse> CameraLAPILectureAsync(PW.ServiceProcess.CameraLAPILectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIInitImmatriculation" +
        "EnAttente", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIInitImmatric" +
        "ulationEnAttenteResponse")]
    bool CameraLAPIInitImmatriculationEnAttente(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIInitImmatriculation" +
        "EnAttente", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPIInitImmatric" +
        "ulationEnAttenteResponse")]
    System.Threading.Tasks.Task<bool> CameraLAPIInitImmatriculationEnAttenteAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationClientWCF", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/Authentificati" +
        "onClientWCFResponse")]
    bool AuthentificationClientWCF(string nomClient);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationClientWCF", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/Authentificati" +
        "onClientWCFResponse")]
    System.Threading.Tasks.Task<bool> AuthentificationClientWCFAsync(string nomClient);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationParametres", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
        "metresResponse")]
    bool InitialisationParametres();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationParametres", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
        "metresResponse")]
    System.Threading.Tasks.Task<bool> InitialisationParametresAsync();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/RedemarrerService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/RedemarrerServiceRespons" +
        "e")]
    bool RedemarrerService();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/RedemarrerService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/RedemarrerServiceRespons" +
        "e")]
    System.Threading.Tasks.Task<bool> RedemarrerServiceAsync();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoids", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoidsRe" +
        "sponse")]
    PW.ServiceProcess.ResultatPesage PesageAvecSaisiePoids(EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoids", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoidsRe" +
        "sponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPesage> PesageAvecSaisiePoidsAsync(EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PrisePoidsImmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PrisePoidsImmobiliteRe" +
        "sponse")]
    PW.ServiceProcess.ResultatPrisePoidsImmobilite PrisePoidsImmobilite(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PrisePoidsImmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PrisePoidsImmobiliteRe" +
        "sponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPrisePoidsImmobilite> PrisePoidsImmobiliteAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ExisteNouvellePesee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ExisteNouvellePeseeRespon" +
        "se")]
    bool ExisteNouvellePesee();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ExisteNouvellePesee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ExisteNouvellePeseeRespon" +
        "se")]
    System.Threading.Tasks.Task<bool> ExisteNouvellePeseeAsync();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/EcriturePeseeRNDTS", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/EcriturePeseeRNDTSResponse" +
        "")]
    bool EcriturePeseeRNDTS(System.Guid peseeId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/EcriturePeseeRNDTS", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/EcriturePeseeRNDTSResponse" +
        "")]
    System.Threading.Tasks.Task<bool> EcriturePeseeRNDTSAsync(System.Guid peseeId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/SendQRCode", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/SendQRCodeResponse")]
    string SendQRCode(string code);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/SendQRCode", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/SendQRCodeResponse")]
    System.Threading.Tasks.Task<string> SendQRCodeAsync(string code);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServiceResponse" +
        "")]
    bool PontHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServiceResponse" +
        "")]
    System.Threading.Tasks.Task<bool> PontHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontReservationRespons" +
        "e")]
    PW.ServiceProcess.PontReservationResponse PontReservation(PW.ServiceProcess.PontReservationRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontReservationRespons" +
        "e")]
    System.Threading.Tasks.Task<PW.ServiceProcess.PontReservationResponse> PontReservationAsync(PW.ServiceProcess.PontReservationRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservationRespon" +
        "se")]
    bool PontFinReservation(int Id, int IdReservation);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservationRespon" +
        "se")]
    System.Threading.Tasks.Task<bool> PontFinReservationAsync(int Id, int IdReservation);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontLectureResponse")]
    PW.ServiceProcess.PontLectureResponse PontLecture(PW.ServiceProcess.PontLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontLectureResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.PontLectureResponse> PontLectureAsync(PW.ServiceProcess.PontLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontPesage", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontPesageResponse" +
        "")]
    PW.ServiceProcess.ResultatPesage PontPesage(int Id, System.Nullable<int> Borne_Id, EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontPesage", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontPesageResponse" +
        "")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPesage> PontPesageAsync(int Id, System.Nullable<int> Borne_Id, EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontImpression", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressionRespons" +
        "e")]
    bool PontImpression(int Id, System.Guid FHMouvement_Id, PW.ServiceProcess.DataImpression Impression);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontImpression", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressionRespons" +
        "e")]
    System.Threading.Tasks.Task<bool> PontImpressionAsync(int Id, System.Guid FHMouvement_Id, PW.ServiceProcess.DataImpression Impression);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontActionResponse" +
        "")]
    bool PontAction(int Id, PW.ServiceProcess.DataAction Action);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontActionResponse" +
        "")]
    System.Threading.Tasks.Task<bool> PontActionAsync(int Id, PW.ServiceProcess.DataAction Action);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsServiceRe" +
        "sponse")]
    bool PointAccesHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsServiceRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> PointAccesHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReservatio" +
        "nResponse")]
    PW.ServiceProcess.PointAccesReservationResponse PointAccesReservation(PW.ServiceProcess.PointAccesReservationRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReservatio" +
        "nResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.PointAccesReservationResponse> PointAccesReservationAsync(PW.ServiceProcess.PointAccesReservationRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinReservati" +
        "onResponse")]
    bool PointAccesFinReservation(int Id, int IdReservation);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinReservation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinReservati" +
        "onResponse")]
    System.Threading.Tasks.Task<bool> PointAccesFinReservationAsync(int Id, int IdReservation);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectureResp" +
        "onse")]
    PW.ServiceProcess.PointAccesLectureResponse PointAccesLecture(PW.ServiceProcess.PointAccesLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectureResp" +
        "onse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.PointAccesLectureResponse> PointAccesLectureAsync(PW.ServiceProcess.PointAccesLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActionResp" +
        "onse")]
    bool PointAccesAction(int Id, PW.ServiceProcess.DataAction Action);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActionResp" +
        "onse")]
    System.Threading.Tasks.Task<bool> PointAccesActionAsync(int Id, PW.ServiceProcess.DataAction Action);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestLiais" +
        "onResponse")]
    PW.ServiceProcess.IndicateurTestLiaisonResponse IndicateurTestLiaison(PW.ServiceProcess.IndicateurTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestLiais" +
        "onResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurTestLiaisonResponse> IndicateurTestLiaisonAsync(PW.ServiceProcess.IndicateurTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRespons" +
        "e")]
    PW.ServiceProcess.IndicateurLectureResponse IndicateurLecture(PW.ServiceProcess.IndicateurLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRespons" +
        "e")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureResponse> IndicateurLectureAsync(PW.ServiceProcess.IndicateurLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseAZero", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseAZeroRes" +
        "ponse")]
    bool IndicateurMiseAZero(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseAZero", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseAZeroRes" +
        "ponse")]
    System.Threading.Tasks.Task<bool> IndicateurMiseAZeroAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsVolee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsVoleeRe" +
        "sponse")]
    PW.ServiceProcess.IndicateurPoidsVoleeResponse IndicateurPoidsVolee(PW.ServiceProcess.IndicateurPoidsVoleeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsVolee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsVoleeRe" +
        "sponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurPoidsVoleeResponse> IndicateurPoidsVoleeAsync(PW.ServiceProcess.IndicateurPoidsVoleeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsImmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsImmobi" +
        "liteResponse")]
    PW.ServiceProcess.IndicateurPoidsImmobiliteResponse IndicateurPoidsImmobilite(PW.ServiceProcess.IndicateurPoidsImmobiliteRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsImmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsImmobi" +
        "liteResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurPoidsImmobiliteResponse> IndicateurPoidsImmobiliteAsync(PW.ServiceProcess.IndicateurPoidsImmobiliteRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSemiAuto", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSemiAuto" +
        "Response")]
    bool IndicateurTareSemiAuto(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSemiAuto", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSemiAuto" +
        "Response")]
    System.Threading.Tasks.Task<bool> IndicateurTareSemiAutoAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareManuelle", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareManuelle" +
        "Response")]
    bool IndicateurTareManuelle(int Id, decimal Tare);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareManuelle", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareManuelle" +
        "Response")]
    System.Threading.Tasks.Task<bool> IndicateurTareManuelleAsync(int Id, decimal Tare);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacementTare", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacementT" +
        "areResponse")]
    bool IndicateurEffacementTare(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacementTare", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacementT" +
        "areResponse")]
    System.Threading.Tasks.Task<bool> IndicateurEffacementTareAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureSeuil" +
        "BasResponse")]
    bool IndicateurEcritureSeuilBas(int Id, decimal SeuilBas);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureSeuil" +
        "BasResponse")]
    System.Threading.Tasks.Task<bool> IndicateurEcritureSeuilBasAsync(int Id, decimal SeuilBas);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureSeuilBas" +
        "Response")]
    PW.ServiceProcess.IndicateurLectureSeuilBasResponse IndicateurLectureSeuilBas(PW.ServiceProcess.IndicateurLectureSeuilBasRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureSeuilBas" +
        "Response")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureSeuilBasResponse> IndicateurLectureSeuilBasAsync(PW.ServiceProcess.IndicateurLectureSeuilBasRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureDateHeure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureDateH" +
        "eureResponse")]
    bool IndicateurEcritureDateHeure(int Id, System.DateTime DateHeure);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureDateHeure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureDateH" +
        "eureResponse")]
    System.Threading.Tasks.Task<bool> IndicateurEcritureDateHeureAsync(int Id, System.DateTime DateHeure);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisEntr" +
        "ee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisEntree" +
        "Response")]
    PW.ServiceProcess.IndicateurLectureRelaisEntreeResponse IndicateurLectureRelaisEntree(PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisEntr" +
        "ee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisEntree" +
        "Response")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureRelaisEntreeResponse> IndicateurLectureRelaisEntreeAsync(PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisSort" +
        "ie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisSorti" +
        "eResponse")]
    PW.ServiceProcess.IndicateurLectureRelaisSortieResponse IndicateurLectureRelaisSortie(PW.ServiceProcess.IndicateurLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisSort" +
        "ie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureRelaisSorti" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureRelaisSortieResponse> IndicateurLectureRelaisSortieAsync(PW.ServiceProcess.IndicateurLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureRelaisSortie" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureRelaisSortieRe" +
        "sponse")]
    bool IndicateurEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureRelaisSortie" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritureRelaisSortieRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> IndicateurEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEcriturePoidsBr" +
        "ut", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEcriturePoidsBru" +
        "tResponse")]
    bool IndicateurDemoEcriturePoidsBrut(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEcriturePoidsBr" +
        "ut", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEcriturePoidsBru" +
        "tResponse")]
    System.Threading.Tasks.Task<bool> IndicateurDemoEcriturePoidsBrutAsync(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatBarriere" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatBarriereRes" +
        "ponse")]
    PW.ServiceProcess.IndicateurLectureEtatBarriereResponse IndicateurLectureEtatBarriere(PW.ServiceProcess.IndicateurLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatBarriere" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatBarriereRes" +
        "ponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatBarriereResponse> IndicateurLectureEtatBarriereAsync(PW.ServiceProcess.IndicateurLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuEntr" +
        "ee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuEntre" +
        "eResponse")]
    PW.ServiceProcess.IndicateurLectureEtatFeuEntreeResponse IndicateurLectureEtatFeuEntree(PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuEntr" +
        "ee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuEntre" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatFeuEntreeResponse> IndicateurLectureEtatFeuEntreeAsync(PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuSort" +
        "ie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuSorti" +
        "eResponse")]
    PW.ServiceProcess.IndicateurLectureEtatFeuSortieResponse IndicateurLectureEtatFeuSortie(PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuSort" +
        "ie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectureEtatFeuSorti" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatFeuSortieResponse> IndicateurLectureEtatFeuSortieAsync(PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurOuvertureBarrier" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurOuvertureBarriereRes" +
        "ponse")]
    bool IndicateurOuvertureBarriere(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurOuvertureBarrier" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurOuvertureBarriereRes" +
        "ponse")]
    System.Threading.Tasks.Task<bool> IndicateurOuvertureBarriereAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuEntreeVe" +
        "rtResponse")]
    bool IndicateurFeuEntreeVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuEntreeVe" +
        "rtResponse")]
    System.Threading.Tasks.Task<bool> IndicateurFeuEntreeVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuSortieVe" +
        "rtResponse")]
    bool IndicateurFeuSortieVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurFeuSortieVe" +
        "rtResponse")]
    System.Threading.Tasks.Task<bool> IndicateurFeuSortieVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaisonResp" +
        "onse")]
    PW.ServiceProcess.BorneTestLiaisonResponse BorneTestLiaison(PW.ServiceProcess.BorneTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaisonResp" +
        "onse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneTestLiaisonResponse> BorneTestLiaisonAsync(PW.ServiceProcess.BorneTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServiceRespo" +
        "nse")]
    bool BorneHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServiceRespo" +
        "nse")]
    System.Threading.Tasks.Task<bool> BorneHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRespons" +
        "e")]
    PW.ServiceProcess.BorneLectureResponse BorneLecture(PW.ServiceProcess.BorneLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRespons" +
        "e")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureResponse> BorneLectureAsync(PW.ServiceProcess.BorneLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionString", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionStri" +
        "ngResponse")]
    bool BorneImpressionString(int Id, string texte, bool finLigne);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionString", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionStri" +
        "ngResponse")]
    System.Threading.Tasks.Task<bool> BorneImpressionStringAsync(int Id, string texte, bool finLigne);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionByteArray", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionByte" +
        "ArrayResponse")]
    bool BorneImpressionByteArray(int Id, byte[] tableau, int longueur);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionByteArray", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionByte" +
        "ArrayResponse")]
    System.Threading.Tasks.Task<bool> BorneImpressionByteArrayAsync(int Id, byte[] tableau, int longueur);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSautLigne", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSaut" +
        "LigneResponse")]
    bool BorneImpressionSautLigne(int Id, int nbLignes);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSautLigne", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSaut" +
        "LigneResponse")]
    System.Threading.Tasks.Task<bool> BorneImpressionSautLigneAsync(int Id, int nbLignes);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDecoupePapi" +
        "er", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDecoupePapier" +
        "Response")]
    bool BorneImpressionDecoupePapier(int Id, bool partielle);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDecoupePapi" +
        "er", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDecoupePapier" +
        "Response")]
    System.Threading.Tasks.Task<bool> BorneImpressionDecoupePapierAsync(int Id, bool partielle);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisEntre" +
        "eResponse")]
    PW.ServiceProcess.BorneLectureRelaisEntreeResponse BorneLectureRelaisEntree(PW.ServiceProcess.BorneLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisEntre" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureRelaisEntreeResponse> BorneLectureRelaisEntreeAsync(PW.ServiceProcess.BorneLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisSorti" +
        "eResponse")]
    PW.ServiceProcess.BorneLectureRelaisSortieResponse BorneLectureRelaisSortie(PW.ServiceProcess.BorneLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRelaisSorti" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureRelaisSortieResponse> BorneLectureRelaisSortieAsync(PW.ServiceProcess.BorneLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRelaisSor" +
        "tieResponse")]
    bool BorneEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRelaisSor" +
        "tieResponse")]
    System.Threading.Tasks.Task<bool> BorneEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatBarrier" +
        "eResponse")]
    PW.ServiceProcess.BorneLectureEtatBarriereResponse BorneLectureEtatBarriere(PW.ServiceProcess.BorneLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatBarrier" +
        "eResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatBarriereResponse> BorneLectureEtatBarriereAsync(PW.ServiceProcess.BorneLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuEntree" +
        "Response")]
    PW.ServiceProcess.BorneLectureEtatFeuEntreeResponse BorneLectureEtatFeuEntree(PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuEntree" +
        "Response")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatFeuEntreeResponse> BorneLectureEtatFeuEntreeAsync(PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuSortie" +
        "Response")]
    PW.ServiceProcess.BorneLectureEtatFeuSortieResponse BorneLectureEtatFeuSortie(PW.ServiceProcess.BorneLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureEtatFeuSortie" +
        "Response")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatFeuSortieResponse> BorneLectureEtatFeuSortieAsync(PW.ServiceProcess.BorneLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereRe" +
        "sponse")]
    bool BorneOuvertureBarriere(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> BorneOuvertureBarriereAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereEntreeRe" +
        "sponse")]
    bool BorneOuvertureBarriereEntree(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneOuvertureBarriereEntreeRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> BorneOuvertureBarriereEntreeAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuEntreeVertRespons" +
        "e")]
    bool BorneFeuEntreeVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuEntreeVertRespons" +
        "e")]
    System.Threading.Tasks.Task<bool> BorneFeuEntreeVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuSortieVertRespon" +
        "se")]
    bool BorneFeuSortieVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneFeuSortieVertRespon" +
        "se")]
    System.Threading.Tasks.Task<bool> BorneFeuSortieVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteTestL" +
        "iaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteTest" +
        "LiaisonResponse")]
    PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonResponse DetecteurRadioactiviteTestLiaison(PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteTestL" +
        "iaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteTest" +
        "LiaisonResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonResponse> DetecteurRadioactiviteTestLiaisonAsync(PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteHors" +
        "Service", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteHors" +
        "ServiceResponse")]
    bool DetecteurRadioactiviteHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteHors" +
        "Service", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteHors" +
        "ServiceResponse")]
    System.Threading.Tasks.Task<bool> DetecteurRadioactiviteHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectu" +
        "re", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectureR" +
        "esponse")]
    PW.ServiceProcess.DetecteurRadioactiviteLectureResponse DetecteurRadioactiviteLecture(PW.ServiceProcess.DetecteurRadioactiviteLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectu" +
        "re", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectureR" +
        "esponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteLectureResponse> DetecteurRadioactiviteLectureAsync(PW.ServiceProcess.DetecteurRadioactiviteLectureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteAcqui" +
        "ttementAlarme", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteAcqui" +
        "ttementAlarmeResponse")]
    bool DetecteurRadioactiviteAcquittementAlarme(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteAcqui" +
        "ttementAlarme", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteAcqui" +
        "ttementAlarmeResponse")]
    System.Threading.Tasks.Task<bool> DetecteurRadioactiviteAcquittementAlarmeAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectu" +
        "reMesure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectureM" +
        "esureResponse")]
    PW.ServiceProcess.DetecteurRadioactiviteLectureMesureResponse DetecteurRadioactiviteLectureMesure(PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectu" +
        "reMesure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioactiviteLectureM" +
        "esureResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteLectureMesureResponse> DetecteurRadioactiviteLectureMesureAsync(PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereTestLiaisonResp" +
        "onse")]
    PW.ServiceProcess.BarriereTestLiaisonResponse BarriereTestLiaison(PW.ServiceProcess.BarriereTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereTestLiaisonResp" +
        "onse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BarriereTestLiaisonResponse> BarriereTestLiaisonAsync(PW.ServiceProcess.BarriereTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereHorsServiceRespo" +
        "nse")]
    bool BarriereHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereHorsServiceRespo" +
        "nse")]
    System.Threading.Tasks.Task<bool> BarriereHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLecturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLecturePositio" +
        "nResponse")]
    PW.ServiceProcess.BarriereLecturePositionResponse BarriereLecturePosition(PW.ServiceProcess.BarriereLecturePositionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLecturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLecturePositio" +
        "nResponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BarriereLecturePositionResponse> BarriereLecturePositionAsync(PW.ServiceProcess.BarriereLecturePositionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereEcriturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereEcriturePositio" +
        "nResponse")]
    bool BarriereEcriturePosition(int Id, int position);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereEcriturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereEcriturePositio" +
        "nResponse")]
    System.Threading.Tasks.Task<bool> BarriereEcriturePositionAsync(int Id, int position);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLectureEtat", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLectureEtatResp" +
        "onse")]
    PW.ServiceProcess.BarriereLectureEtatResponse BarriereLectureEtat(PW.ServiceProcess.BarriereLectureEtatRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLectureEtat", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereLectureEtatResp" +
        "onse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.BarriereLectureEtatResponse> BarriereLectureEtatAsync(PW.ServiceProcess.BarriereLectureEtatRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereOuverture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereOuvertureRespon" +
        "se")]
    bool BarriereOuverture(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BarriereOuverture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BarriereOuvertureRespon" +
        "se")]
    System.Threading.Tasks.Task<bool> BarriereOuvertureAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESTestLiaisonRes" +
        "ponse")]
    PW.ServiceProcess.ModuleESTestLiaisonResponse ModuleESTestLiaison(PW.ServiceProcess.ModuleESTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESTestLiaisonRes" +
        "ponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESTestLiaisonResponse> ModuleESTestLiaisonAsync(PW.ServiceProcess.ModuleESTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESHorsServiceRe" +
        "sponse")]
    bool ModuleESHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESHorsServiceRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> ModuleESHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLecturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLecturePositionR" +
        "esponse")]
    PW.ServiceProcess.ModuleESLecturePositionResponse ModuleESLecturePosition(PW.ServiceProcess.ModuleESLecturePositionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLecturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLecturePositionR" +
        "esponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLecturePositionResponse> ModuleESLecturePositionAsync(PW.ServiceProcess.ModuleESLecturePositionRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcriturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcriturePositio" +
        "nResponse")]
    bool ModuleESEcriturePosition(int Id, int position);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcriturePosition", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcriturePositio" +
        "nResponse")]
    System.Threading.Tasks.Task<bool> ModuleESEcriturePositionAsync(int Id, int position);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatBarrier" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatBarriereRespo" +
        "nse")]
    PW.ServiceProcess.ModuleESLectureEtatBarriereResponse ModuleESLectureEtatBarriere(PW.ServiceProcess.ModuleESLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatBarrier" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatBarriereRespo" +
        "nse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatBarriereResponse> ModuleESLectureEtatBarriereAsync(PW.ServiceProcess.ModuleESLectureEtatBarriereRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuEntreeR" +
        "esponse")]
    PW.ServiceProcess.ModuleESLectureEtatFeuEntreeResponse ModuleESLectureEtatFeuEntree(PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuEntreeR" +
        "esponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatFeuEntreeResponse> ModuleESLectureEtatFeuEntreeAsync(PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuSorti" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuSortieR" +
        "esponse")]
    PW.ServiceProcess.ModuleESLectureEtatFeuSortieResponse ModuleESLectureEtatFeuSortie(PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuSorti" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureEtatFeuSortieR" +
        "esponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatFeuSortieResponse> ModuleESLectureEtatFeuSortieAsync(PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESOuvertureBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESOuvertureBarrie" +
        "reResponse")]
    bool ModuleESOuvertureBarriere(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESOuvertureBarriere", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESOuvertureBarrie" +
        "reResponse")]
    System.Threading.Tasks.Task<bool> ModuleESOuvertureBarriereAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuEntreeVertRe" +
        "sponse")]
    bool ModuleESFeuEntreeVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuEntreeVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuEntreeVertRe" +
        "sponse")]
    System.Threading.Tasks.Task<bool> ModuleESFeuEntreeVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuSortieVertR" +
        "esponse")]
    bool ModuleESFeuSortieVert(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuSortieVert", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESFeuSortieVertR" +
        "esponse")]
    System.Threading.Tasks.Task<bool> ModuleESFeuSortieVertAsync(int Id);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisEntreeRes" +
        "ponse")]
    PW.ServiceProcess.ModuleESLectureRelaisEntreeResponse ModuleESLectureRelaisEntree(PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisEntre" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisEntreeRes" +
        "ponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureRelaisEntreeResponse> ModuleESLectureRelaisEntreeAsync(PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisSorti" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisSortieRes" +
        "ponse")]
    PW.ServiceProcess.ModuleESLectureRelaisSortieResponse ModuleESLectureRelaisSortie(PW.ServiceProcess.ModuleESLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisSorti" +
        "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESLectureRelaisSortieRes" +
        "ponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureRelaisSortieResponse> ModuleESLectureRelaisSortieAsync(PW.ServiceProcess.ModuleESLectureRelaisSortieRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcritureRelaisSortie" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcritureRelaisSortieRes" +
        "ponse")]
    bool ModuleESEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcritureRelaisSortie" +
        "", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/ModuleESEcritureRelaisSortieRes" +
        "ponse")]
    System.Threading.Tasks.Task<bool> ModuleESEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDTestLiaisonResp" +
        "onse")]
    PW.ServiceProcess.TagRFIDTestLiaisonResponse TagRFIDTestLiaison(PW.ServiceProcess.TagRFIDTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDTestLiaisonResp" +
        "onse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.TagRFIDTestLiaisonResponse> TagRFIDTestLiaisonAsync(PW.ServiceProcess.TagRFIDTestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDHorsServiceResp" +
        "onse")]
    bool TagRFIDHorsService(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/TagRFIDHorsServiceResp" +
        "onse")]
    System.Threading.Tasks.Task<bool> TagRFIDHorsServiceAsync(int Id, bool HorsService);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPITestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPITestLiaisonR" +
        "esponse")]
    PW.ServiceProcess.CameraLAPITestLiaisonResponse CameraLAPITestLiaison(PW.ServiceProcess.CameraLAPITestLiaisonRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPITestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/CameraLAPITestLiaisonR" +
        "esponse")]
    System.Threading.Tasks.Task<PW.ServiceProcess.CameraLAPITestLiaisonResponse> CameraLAPITestLiaisonAsync(PW.ServiceProcess.CameraLAPITestLiaisonRequest request);
}
}
