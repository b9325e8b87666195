namespace VelroFen.PWProcess {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PWProcess.IVelvaVoServiceCommunication")]
    public interface IVelvaVoServiceCommunication {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationCl" +
            "ientWCF", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationCl" +
            "ientWCFResponse")]
        bool AuthentificationClientWCF(string nomClient);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationCl" +
            "ientWCF", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/AuthentificationCl" +
            "ientWCFResponse")]
        System.Threading.Tasks.Task<bool> AuthentificationClientWCFAsync(string nomClient);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
            "metres", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
            "metresResponse")]
        bool InitialisationParametres();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
            "metres", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/InitialisationPara" +
            "metresResponse")]
        System.Threading.Tasks.Task<bool> InitialisationParametresAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoi" +
            "ds", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoi" +
            "dsResponse")]
        VelroFen.PWProcess.ResultatPesage PesageAvecSaisiePoids(VelroFen.PWProcess.FHPesees FHPesees, string PAActivite_Id, VelroFen.PWProcess.DataImpression[] Impressions, VelroFen.PWProcess.DataAction[] Actions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoi" +
            "ds", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PesageAvecSaisiePoi" +
            "dsResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.ResultatPesage> PesageAvecSaisiePoidsAsync(VelroFen.PWProcess.FHPesees FHPesees, string PAActivite_Id, VelroFen.PWProcess.DataImpression[] Impressions, VelroFen.PWProcess.DataAction[] Actions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServi" +
            "ce", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServi" +
            "ceResponse")]
        bool PontHorsService(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServi" +
            "ce", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontHorsServi" +
            "ceResponse")]
        System.Threading.Tasks.Task<bool> PontHorsServiceAsync(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontReservatio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontReservatio" +
            "nResponse")]
        VelroFen.PWProcess.PontReservationResponse PontReservation(VelroFen.PWProcess.PontReservationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontReservatio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontReservatio" +
            "nResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.PontReservationResponse> PontReservationAsync(VelroFen.PWProcess.PontReservationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservat" +
            "ion", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservat" +
            "ionResponse")]
        bool PontFinReservation(int Id, int IdReservation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservat" +
            "ion", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontFinReservat" +
            "ionResponse")]
        System.Threading.Tasks.Task<bool> PontFinReservationAsync(int Id, int IdReservation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontLectureResponse" +
            "")]
        VelroFen.PWProcess.PontLectureResponse PontLecture(VelroFen.PWProcess.PontLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontLectureResponse" +
            "")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.PontLectureResponse> PontLectureAsync(VelroFen.PWProcess.PontLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontPesage", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontPesageResponse" +
            "")]
        VelroFen.PWProcess.ResultatPesage PontPesage(int Id, VelroFen.PWProcess.FHPesees FHPesees, string PAActivite_Id, VelroFen.PWProcess.DataImpression[] Impressions, VelroFen.PWProcess.DataAction[] Actions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontPesage", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontPesageResponse" +
            "")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.ResultatPesage> PontPesageAsync(int Id, VelroFen.PWProcess.FHPesees FHPesees, string PAActivite_Id, VelroFen.PWProcess.DataImpression[] Impressions, VelroFen.PWProcess.DataAction[] Actions);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressio" +
            "nResponse")]
        bool PontImpression(int Id, int FHMouvement_Id, VelroFen.PWProcess.DataImpression Impression);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontImpressio" +
            "nResponse")]
        System.Threading.Tasks.Task<bool> PontImpressionAsync(int Id, int FHMouvement_Id, VelroFen.PWProcess.DataImpression Impression);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontActionResponse" +
            "")]
        bool PontAction(int Id, VelroFen.PWProcess.DataAction Action);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PontAction", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PontActionResponse" +
            "")]
        System.Threading.Tasks.Task<bool> PontActionAsync(int Id, VelroFen.PWProcess.DataAction Action);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsS" +
            "ervice", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsS" +
            "erviceResponse")]
        bool PointAccesHorsService(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsS" +
            "ervice", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesHorsS" +
            "erviceResponse")]
        System.Threading.Tasks.Task<bool> PointAccesHorsServiceAsync(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReserva" +
            "tion", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReserva" +
            "tionResponse")]
        VelroFen.PWProcess.PointAccesReservationResponse PointAccesReservation(VelroFen.PWProcess.PointAccesReservationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReserva" +
            "tion", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesReserva" +
            "tionResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.PointAccesReservationResponse> PointAccesReservationAsync(VelroFen.PWProcess.PointAccesReservationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinRes" +
            "ervation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinRes" +
            "ervationResponse")]
        bool PointAccesFinReservation(int Id, int IdReservation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinRes" +
            "ervation", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesFinRes" +
            "ervationResponse")]
        System.Threading.Tasks.Task<bool> PointAccesFinReservationAsync(int Id, int IdReservation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectu" +
            "re", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectu" +
            "reResponse")]
        VelroFen.PWProcess.PointAccesLectureResponse PointAccesLecture(VelroFen.PWProcess.PointAccesLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectu" +
            "re", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesLectu" +
            "reResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.PointAccesLectureResponse> PointAccesLectureAsync(VelroFen.PWProcess.PointAccesLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActio" +
            "nResponse")]
        bool PointAccesAction(int Id, VelroFen.PWProcess.DataAction Action);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActio" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/PointAccesActio" +
            "nResponse")]
        System.Threading.Tasks.Task<bool> PointAccesActionAsync(int Id, VelroFen.PWProcess.DataAction Action);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestL" +
            "iaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestL" +
            "iaisonResponse")]
        VelroFen.PWProcess.IndicateurTestLiaisonResponse IndicateurTestLiaison(VelroFen.PWProcess.IndicateurTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestL" +
            "iaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTestL" +
            "iaisonResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurTestLiaisonResponse> IndicateurTestLiaisonAsync(VelroFen.PWProcess.IndicateurTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eResponse")]
        VelroFen.PWProcess.IndicateurLectureResponse IndicateurLecture(VelroFen.PWProcess.IndicateurLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurLectureResponse> IndicateurLectureAsync(VelroFen.PWProcess.IndicateurLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseA" +
            "Zero", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseA" +
            "ZeroResponse")]
        bool IndicateurMiseAZero(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseA" +
            "Zero", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurMiseA" +
            "ZeroResponse")]
        System.Threading.Tasks.Task<bool> IndicateurMiseAZeroAsync(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsV" +
            "olee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsV" +
            "oleeResponse")]
        VelroFen.PWProcess.IndicateurPoidsVoleeResponse IndicateurPoidsVolee(VelroFen.PWProcess.IndicateurPoidsVoleeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsV" +
            "olee", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsV" +
            "oleeResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurPoidsVoleeResponse> IndicateurPoidsVoleeAsync(VelroFen.PWProcess.IndicateurPoidsVoleeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsI" +
            "mmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsI" +
            "mmobiliteResponse")]
        VelroFen.PWProcess.IndicateurPoidsImmobiliteResponse IndicateurPoidsImmobilite(VelroFen.PWProcess.IndicateurPoidsImmobiliteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsI" +
            "mmobilite", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurPoidsI" +
            "mmobiliteResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurPoidsImmobiliteResponse> IndicateurPoidsImmobiliteAsync(VelroFen.PWProcess.IndicateurPoidsImmobiliteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSe" +
            "miAuto", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSe" +
            "miAutoResponse")]
        bool IndicateurTareSemiAuto(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSe" +
            "miAuto", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareSe" +
            "miAutoResponse")]
        System.Threading.Tasks.Task<bool> IndicateurTareSemiAutoAsync(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareMa" +
            "nuelle", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareMa" +
            "nuelleResponse")]
        bool IndicateurTareManuelle(int Id, decimal Tare);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareMa" +
            "nuelle", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurTareMa" +
            "nuelleResponse")]
        System.Threading.Tasks.Task<bool> IndicateurTareManuelleAsync(int Id, decimal Tare);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacem" +
            "entTare", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacem" +
            "entTareResponse")]
        bool IndicateurEffacementTare(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacem" +
            "entTare", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEffacem" +
            "entTareResponse")]
        System.Threading.Tasks.Task<bool> IndicateurEffacementTareAsync(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reSeuilBasResponse")]
        bool IndicateurEcritureSeuilBas(int Id, decimal SeuilBas);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reSeuilBasResponse")]
        System.Threading.Tasks.Task<bool> IndicateurEcritureSeuilBasAsync(int Id, decimal SeuilBas);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eSeuilBasResponse")]
        VelroFen.PWProcess.IndicateurLectureSeuilBasResponse IndicateurLectureSeuilBas(VelroFen.PWProcess.IndicateurLectureSeuilBasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eSeuilBas", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eSeuilBasResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurLectureSeuilBasResponse> IndicateurLectureSeuilBasAsync(VelroFen.PWProcess.IndicateurLectureSeuilBasRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reDateHeure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reDateHeureResponse")]
        bool IndicateurEcritureDateHeure(int Id, System.DateTime DateHeure);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reDateHeure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reDateHeureResponse")]
        System.Threading.Tasks.Task<bool> IndicateurEcritureDateHeureAsync(int Id, System.DateTime DateHeure);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisEntreeResponse")]
        VelroFen.PWProcess.IndicateurLectureRelaisEntreeResponse IndicateurLectureRelaisEntree(VelroFen.PWProcess.IndicateurLectureRelaisEntreeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisEntreeResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurLectureRelaisEntreeResponse> IndicateurLectureRelaisEntreeAsync(VelroFen.PWProcess.IndicateurLectureRelaisEntreeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisSortieResponse")]
        VelroFen.PWProcess.IndicateurLectureRelaisSortieResponse IndicateurLectureRelaisSortie(VelroFen.PWProcess.IndicateurLectureRelaisSortieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurLectur" +
            "eRelaisSortieResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.IndicateurLectureRelaisSortieResponse> IndicateurLectureRelaisSortieAsync(VelroFen.PWProcess.IndicateurLectureRelaisSortieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reRelaisSortieResponse")]
        bool IndicateurEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reRelaisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurEcritu" +
            "reRelaisSortieResponse")]
        System.Threading.Tasks.Task<bool> IndicateurEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEc" +
            "riturePoidsBrut", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEc" +
            "riturePoidsBrutResponse")]
        bool IndicateurDemoEcriturePoidsBrut(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEc" +
            "riturePoidsBrut", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/IndicateurDemoEc" +
            "riturePoidsBrutResponse")]
        System.Threading.Tasks.Task<bool> IndicateurDemoEcriturePoidsBrutAsync(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaiso" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaiso" +
            "nResponse")]
        VelroFen.PWProcess.BorneTestLiaisonResponse BorneTestLiaison(VelroFen.PWProcess.BorneTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaiso" +
            "n", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneTestLiaiso" +
            "nResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.BorneTestLiaisonResponse> BorneTestLiaisonAsync(VelroFen.PWProcess.BorneTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServic" +
            "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServic" +
            "eResponse")]
        bool BorneHorsService(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServic" +
            "e", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneHorsServic" +
            "eResponse")]
        System.Threading.Tasks.Task<bool> BorneHorsServiceAsync(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRes" +
            "ponse")]
        VelroFen.PWProcess.BorneLectureResponse BorneLecture(VelroFen.PWProcess.BorneLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRes" +
            "ponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.BorneLectureResponse> BorneLectureAsync(VelroFen.PWProcess.BorneLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSt" +
            "ring", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSt" +
            "ringResponse")]
        bool BorneImpressionString(int Id, string texte, bool finLigne);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSt" +
            "ring", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSt" +
            "ringResponse")]
        System.Threading.Tasks.Task<bool> BorneImpressionStringAsync(int Id, string texte, bool finLigne);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionBy" +
            "teArray", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionBy" +
            "teArrayResponse")]
        bool BorneImpressionByteArray(int Id, byte[] tableau, int longueur);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionBy" +
            "teArray", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionBy" +
            "teArrayResponse")]
        System.Threading.Tasks.Task<bool> BorneImpressionByteArrayAsync(int Id, byte[] tableau, int longueur);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSa" +
            "utLigne", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSa" +
            "utLigneResponse")]
        bool BorneImpressionSautLigne(int Id, int nbLignes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSa" +
            "utLigne", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionSa" +
            "utLigneResponse")]
        System.Threading.Tasks.Task<bool> BorneImpressionSautLigneAsync(int Id, int nbLignes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDe" +
            "coupePapier", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDe" +
            "coupePapierResponse")]
        bool BorneImpressionDecoupePapier(int Id, bool partielle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDe" +
            "coupePapier", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneImpressionDe" +
            "coupePapierResponse")]
        System.Threading.Tasks.Task<bool> BorneImpressionDecoupePapierAsync(int Id, bool partielle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isEntreeResponse")]
        VelroFen.PWProcess.BorneLectureRelaisEntreeResponse BorneLectureRelaisEntree(VelroFen.PWProcess.BorneLectureRelaisEntreeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isEntree", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isEntreeResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.BorneLectureRelaisEntreeResponse> BorneLectureRelaisEntreeAsync(VelroFen.PWProcess.BorneLectureRelaisEntreeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isSortieResponse")]
        VelroFen.PWProcess.BorneLectureRelaisSortieResponse BorneLectureRelaisSortie(VelroFen.PWProcess.BorneLectureRelaisSortieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneLectureRela" +
            "isSortieResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.BorneLectureRelaisSortieResponse> BorneLectureRelaisSortieAsync(VelroFen.PWProcess.BorneLectureRelaisSortieRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRel" +
            "aisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRel" +
            "aisSortieResponse")]
        bool BorneEcritureRelaisSortie(int Id, int NoRelais, bool Actif);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRel" +
            "aisSortie", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/BorneEcritureRel" +
            "aisSortieResponse")]
        System.Threading.Tasks.Task<bool> BorneEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteTestLiaisonResponse")]
        VelroFen.PWProcess.DetecteurRadioactiviteTestLiaisonResponse DetecteurRadioactiviteTestLiaison(VelroFen.PWProcess.DetecteurRadioactiviteTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteTestLiaison", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteTestLiaisonResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.DetecteurRadioactiviteTestLiaisonResponse> DetecteurRadioactiviteTestLiaisonAsync(VelroFen.PWProcess.DetecteurRadioactiviteTestLiaisonRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteHorsServiceResponse")]
        bool DetecteurRadioactiviteHorsService(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteHorsService", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteHorsServiceResponse")]
        System.Threading.Tasks.Task<bool> DetecteurRadioactiviteHorsServiceAsync(int Id, bool HorsService);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureResponse")]
        VelroFen.PWProcess.DetecteurRadioactiviteLectureResponse DetecteurRadioactiviteLecture(VelroFen.PWProcess.DetecteurRadioactiviteLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLecture", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.DetecteurRadioactiviteLectureResponse> DetecteurRadioactiviteLectureAsync(VelroFen.PWProcess.DetecteurRadioactiviteLectureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteAcquittementAlarme", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteAcquittementAlarmeResponse")]
        bool DetecteurRadioactiviteAcquittementAlarme(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteAcquittementAlarme", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteAcquittementAlarmeResponse")]
        System.Threading.Tasks.Task<bool> DetecteurRadioactiviteAcquittementAlarmeAsync(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureMesure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureMesureResponse")]
        VelroFen.PWProcess.DetecteurRadioactiviteLectureMesureResponse DetecteurRadioactiviteLectureMesure(VelroFen.PWProcess.DetecteurRadioactiviteLectureMesureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureMesure", ReplyAction="http://tempuri.org/IVelvaVoServiceCommunication/DetecteurRadioac" +
            "tiviteLectureMesureResponse")]
        System.Threading.Tasks.Task<VelroFen.PWProcess.DetecteurRadioactiviteLectureMesureResponse> DetecteurRadioactiviteLectureMesureAsync(VelroFen.PWProcess.DetecteurRadioactiviteLectureMesureRequest request);
    }
}
