#pragma warning disable 1591

namespace PW.ServiceProcess {
    
    
    /// <summary>
    /// This class implements the <see cref="T:System.ServiceModelClientBase`1"/> class and the service contract interface generated from the WCF service contract.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class VelvaVoServiceCommunicationClient : System.ServiceModel.ClientBase<IVelvaVoServiceCommunication>, IVelvaVoServiceCommunication {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VelvaVoServiceCommunicationClient"/> class.
        /// </summary>
        public VelvaVoServiceCommunicationClient() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VelvaVoServiceCommunicationClient"/> class.
        /// </summary>
        public VelvaVoServiceCommunicationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VelvaVoServiceCommunicationClient"/> class.
        /// </summary>
        public VelvaVoServiceCommunicationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VelvaVoServiceCommunicationClient"/> class.
        /// </summary>
        public VelvaVoServiceCommunicationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VelvaVoServiceCommunicationClient"/> class.
        /// </summary>
        public VelvaVoServiceCommunicationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Sends the device Id and the HorsService flag to the service and returns the service's
        /// bool unchanged. No local check is made on Id, so an unknown or negative Id still makes a
        /// network round trip, and the service decides what false means. Like every blocking member
        /// here, it waits on base.Channel until a reply or a WCF exception arrives.
        /// </summary>
        public bool CameraLAPIHorsService(int Id, bool HorsService) {
            return base.Channel.CameraLAPIHorsService(Id, HorsService);
        }
        
        /// <summary>
        /// Returns the channel's Task directly, without await or continuation. A communication
        /// error reaches the caller when the Task is awaited or observed, not inside this method.
        /// </summary>
        public System.Threading.Tasks.Task<bool> CameraLAPIHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.CameraLAPIHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Message-contract form of the camera read, implemented explicitly so it only appears
        /// through the interface. EditorBrowsable Advanced hides it from normal IntelliSense lists,
        /// which steers callers toward the ref-based overload below. The Request object goes to the
        /// channel as it is, and the Response object comes back as the channel returns it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.CameraLAPILectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.CameraLAPILecture(PW.ServiceProcess.CameraLAPILectureRequest request) {
            return base.Channel.CameraLAPILecture(request);
        }
        
        /// <summary>
        /// Wraps the message-contract call so callers can pass a DataCameraLAPI by ref instead of
        /// building a Request. The current value of DataCameraLAPI is sent, and the caller's
        /// variable is then replaced by the value carried in the Response. The bool result comes
        /// from a separate Response field, so a false result and a replaced DataCameraLAPI can come
        /// back together. If the channel call throws, the method stops before the copy-back, and
        /// the caller's variable keeps the reference it had before.
        /// </summary>
        public bool CameraLAPILecture(int Id, ref PW.ServiceProcess.DataCameraLAPI DataCameraLAPI) {
            // A fresh Request per call keeps concurrent calls from sharing message objects.
            PW.ServiceProcess.CameraLAPILectureRequest inValue = new PW.ServiceProcess.CameraLAPILectureRequest();
            inValue.Id = Id;
            // The incoming value is part of the outgoing message, so anything already set on
            // DataCameraLAPI is sent to the service and not only filled in on return.
            inValue.DataCameraLAPI = DataCameraLAPI;
            // The cast to the interface is needed to reach the explicit member above. No public
            // overload takes a Request, so a plain call by that name would not find it.
            PW.ServiceProcess.CameraLAPILectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).CameraLAPILecture(inValue);
            // Overwrites the caller's reference with whatever the Response holds, which may be a
            // different object from the one passed in, or null if the Response field is null.
            DataCameraLAPI = retVal.DataCameraLAPI;
            return retVal.CameraLAPILectureResult;
        }
        
        /// <summary>
        /// Only the Request/Response shape exists in async form, because a ref argument could not
        /// be filled in once the Task completes. Callers read DataCameraLAPI and
        /// CameraLAPILectureResult from the completed Response themselves.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.CameraLAPILectureResponse> CameraLAPILectureAsync(PW.ServiceProcess.CameraLAPILectureRequest request) {
            return base.Channel.CameraLAPILectureAsync(request);
        }
        
        /// <summary>
        /// Forwards only the Id. The bool result is whatever the service returns; nothing about the
        /// operation is kept on this client.
        /// </summary>
        public bool CameraLAPIInitImmatriculationEnAttente(int Id) {
            return base.Channel.CameraLAPIInitImmatriculationEnAttente(Id);
        }
        
        public System.Threading.Tasks.Task<bool> CameraLAPIInitImmatriculationEnAttenteAsync(int Id) {
            return base.Channel.CameraLAPIInitImmatriculationEnAttenteAsync(Id);
        }
        
        /// <summary>
        /// Passes nomClient to the service unchanged. No null or empty check is made here, so such
        /// a value is serialized and sent as it is. The client does not keep the result, so later
        /// calls on this instance carry no state from it.
        /// </summary>
        public bool AuthentificationClientWCF(string nomClient) {
            return base.Channel.AuthentificationClientWCF(nomClient);
        }
        
        public System.Threading.Tasks.Task<bool> AuthentificationClientWCFAsync(string nomClient) {
            return base.Channel.AuthentificationClientWCFAsync(nomClient);
        }
        
        /// <summary>
        /// Takes no arguments and returns the service's bool. The outcome depends only on the
        /// server side.
        /// </summary>
        public bool InitialisationParametres() {
            return base.Channel.InitialisationParametres();
        }
        
        public System.Threading.Tasks.Task<bool> InitialisationParametresAsync() {
            return base.Channel.InitialisationParametresAsync();
        }
        
        /// <summary>
        /// Sends a call with no arguments and blocks until the service replies. If the reply never
        /// arrives, the caller gets the channel's timeout exception rather than a bool.
        /// </summary>
        public bool RedemarrerService() {
            return base.Channel.RedemarrerService();
        }
        
        public System.Threading.Tasks.Task<bool> RedemarrerServiceAsync() {
            return base.Channel.RedemarrerServiceAsync();
        }
        
        /// <summary>
        /// Hands FHPesees, the activity id string and both arrays to the channel without changing
        /// them. Empty arrays, null arrays and a null PAActivite_Id are not filtered here. The
        /// returned ResultatPesage is the deserialized reply object.
        /// </summary>
        public PW.ServiceProcess.ResultatPesage PesageAvecSaisiePoids(EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions) {
            return base.Channel.PesageAvecSaisiePoids(FHPesees, PAActivite_Id, Impressions, Actions);
        }
        
        /// <summary>
        /// Same arguments as the blocking form. The ResultatPesage is available only when the
        /// returned Task completes.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPesage> PesageAvecSaisiePoidsAsync(EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions) {
            return base.Channel.PesageAvecSaisiePoidsAsync(FHPesees, PAActivite_Id, Impressions, Actions);
        }
        
        /// <summary>
        /// Returns the service's ResultatPrisePoidsImmobilite for the given Id. Whatever the result
        /// type holds, including any failure details, is read by the caller; this method adds
        /// nothing to it.
        /// </summary>
        public PW.ServiceProcess.ResultatPrisePoidsImmobilite PrisePoidsImmobilite(int Id) {
            return base.Channel.PrisePoidsImmobilite(Id);
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPrisePoidsImmobilite> PrisePoidsImmobiliteAsync(int Id) {
            return base.Channel.PrisePoidsImmobiliteAsync(Id);
        }
        
        /// <summary>
        /// A call with no arguments that returns the service's bool. The client keeps no flag of
        /// its own, so each call asks the service again.
        /// </summary>
        public bool ExisteNouvellePesee() {
            return base.Channel.ExisteNouvellePesee();
        }
        
        public System.Threading.Tasks.Task<bool> ExisteNouvellePeseeAsync() {
            return base.Channel.ExisteNouvellePeseeAsync();
        }
        
        /// <summary>
        /// The Guid is sent as is. Guid.Empty is not rejected locally and still reaches the
        /// service.
        /// </summary>
        public bool EcriturePeseeRNDTS(System.Guid peseeId) {
            return base.Channel.EcriturePeseeRNDTS(peseeId);
        }
        
        public System.Threading.Tasks.Task<bool> EcriturePeseeRNDTSAsync(System.Guid peseeId) {
            return base.Channel.EcriturePeseeRNDTSAsync(peseeId);
        }
        
        /// <summary>
        /// Returns the service's string reply unchanged. Depending on what the service sends, it
        /// may be null or empty, so callers should handle both.
        /// </summary>
        public string SendQRCode(string code) {
            return base.Channel.SendQRCode(code);
        }
        
        public System.Threading.Tasks.Task<string> SendQRCodeAsync(string code) {
            return base.Channel.SendQRCodeAsync(code);
        }
        
        /// <summary>
        /// Same shape as the other HorsService calls: Id and flag out, bool back, no local state.
        /// </summary>
        public bool PontHorsService(int Id, bool HorsService) {
            return base.Channel.PontHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> PontHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.PontHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit message-contract member for the reservation. It exists so the public overload
        /// below can expose IdReservation as a ref argument while the wire format stays a single
        /// Request/Response pair.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.PontReservationResponse PW.ServiceProcess.IVelvaVoServiceCommunication.PontReservation(PW.ServiceProcess.PontReservationRequest request) {
            return base.Channel.PontReservation(request);
        }
        
        /// <summary>
        /// IdReservation is both sent and received. Example: a caller passes Id 3, a Duree of
        /// 00:05:00 and IdReservation 0. The Request carries all three. If the Response holds
        /// IdReservation 42 and PontReservationResult true, the caller's variable becomes 42 and
        /// true is returned. If the service answers false, IdReservation is still overwritten with
        /// whatever the Response carries.
        /// </summary>
        public bool PontReservation(int Id, System.TimeSpan Duree, ref int IdReservation) {
            PW.ServiceProcess.PontReservationRequest inValue = new PW.ServiceProcess.PontReservationRequest();
            inValue.Id = Id;
            inValue.Duree = Duree;
            // The caller's current IdReservation goes out with the request, so a value left over
            // from an earlier call is sent along and not cleared first.
            inValue.IdReservation = IdReservation;
            // Goes through the interface cast to reach the explicit member. That member is the
            // only place the channel is touched for this operation.
            PW.ServiceProcess.PontReservationResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).PontReservation(inValue);
            // The copy-back happens only after a normal reply. An exception from the channel
            // leaves the caller's IdReservation unchanged.
            IdReservation = retVal.IdReservation;
            return retVal.PontReservationResult;
        }
        
        /// <summary>
        /// The async form returns the whole Response, so the new IdReservation is read from its
        /// IdReservation field, not from a ref argument.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.PontReservationResponse> PontReservationAsync(PW.ServiceProcess.PontReservationRequest request) {
            return base.Channel.PontReservationAsync(request);
        }
        
        /// <summary>
        /// Sends both ids exactly as given. This client does not remember reservation ids, so the
        /// caller must keep the value it wants to pass here.
        /// </summary>
        public bool PontFinReservation(int Id, int IdReservation) {
            return base.Channel.PontFinReservation(Id, IdReservation);
        }
        
        public System.Threading.Tasks.Task<bool> PontFinReservationAsync(int Id, int IdReservation) {
            return base.Channel.PontFinReservationAsync(Id, IdReservation);
        }
        
        /// <summary>
        /// Explicit message-contract member for reading a Pont. It is reached from the ref overload
        /// below through an interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.PontLectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.PontLecture(PW.ServiceProcess.PontLectureRequest request) {
            return base.Channel.PontLecture(request);
        }
        
        /// <summary>
        /// Sends the caller's DataPont along with Id, then replaces the caller's reference with the
        /// DataPont in the Response. Example: passing a null DataPont still sends a request, and on
        /// a normal reply the variable holds whatever object the service returned. The return value
        /// is the separate PontLectureResult flag.
        /// </summary>
        public bool PontLecture(int Id, ref PW.ServiceProcess.DataPont DataPont) {
            PW.ServiceProcess.PontLectureRequest inValue = new PW.ServiceProcess.PontLectureRequest();
            inValue.Id = Id;
            inValue.DataPont = DataPont;
            PW.ServiceProcess.PontLectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).PontLecture(inValue);
            DataPont = retVal.DataPont;
            return retVal.PontLectureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.PontLectureResponse> PontLectureAsync(PW.ServiceProcess.PontLectureRequest request) {
            return base.Channel.PontLectureAsync(request);
        }
        
        /// <summary>
        /// Borne_Id is a nullable int, so null is a valid value that is passed on as null. Every
        /// other argument is also forwarded untouched, and the ResultatPesage comes straight from
        /// the reply.
        /// </summary>
        public PW.ServiceProcess.ResultatPesage PontPesage(int Id, System.Nullable<int> Borne_Id, EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions) {
            return base.Channel.PontPesage(Id, Borne_Id, FHPesees, PAActivite_Id, Impressions, Actions);
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ResultatPesage> PontPesageAsync(int Id, System.Nullable<int> Borne_Id, EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, PW.ServiceProcess.DataImpression[] Impressions, PW.ServiceProcess.DataAction[] Actions) {
            return base.Channel.PontPesageAsync(Id, Borne_Id, FHPesees, PAActivite_Id, Impressions, Actions);
        }
        
        /// <summary>
        /// Sends the Id, the FHMouvement_Id Guid and one DataImpression, and returns the service's
        /// bool. No local check that the Guid is non-empty or that Impression is non-null.
        /// </summary>
        public bool PontImpression(int Id, System.Guid FHMouvement_Id, PW.ServiceProcess.DataImpression Impression) {
            return base.Channel.PontImpression(Id, FHMouvement_Id, Impression);
        }
        
        public System.Threading.Tasks.Task<bool> PontImpressionAsync(int Id, System.Guid FHMouvement_Id, PW.ServiceProcess.DataImpression Impression) {
            return base.Channel.PontImpressionAsync(Id, FHMouvement_Id, Impression);
        }
        
        /// <summary>
        /// Forwards a single DataAction for the given Id. The meaning of the returned bool is set
        /// by the service.
        /// </summary>
        public bool PontAction(int Id, PW.ServiceProcess.DataAction Action) {
            return base.Channel.PontAction(Id, Action);
        }
        
        public System.Threading.Tasks.Task<bool> PontActionAsync(int Id, PW.ServiceProcess.DataAction Action) {
            return base.Channel.PontActionAsync(Id, Action);
        }
        
        /// <summary>
        /// Id plus flag, bool back. Like the other HorsService calls, nothing is cached on the
        /// client.
        /// </summary>
        public bool PointAccesHorsService(int Id, bool HorsService) {
            return base.Channel.PointAccesHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> PointAccesHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.PointAccesHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Message-contract member behind PointAccesReservation. It is hidden from normal browsing
        /// so callers use the ref overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.PointAccesReservationResponse PW.ServiceProcess.IVelvaVoServiceCommunication.PointAccesReservation(PW.ServiceProcess.PointAccesReservationRequest request) {
            return base.Channel.PointAccesReservation(request);
        }
        
        /// <summary>
        /// Same round trip as PontReservation but against the PointAcces operation. Id, Duree and
        /// the caller's IdReservation are sent, and IdReservation is overwritten from the Response
        /// before the result flag is returned. Example: passing IdReservation 7 and receiving 0
        /// leaves the variable at 0, even if PointAccesReservationResult is true.
        /// </summary>
        public bool PointAccesReservation(int Id, System.TimeSpan Duree, ref int IdReservation) {
            PW.ServiceProcess.PointAccesReservationRequest inValue = new PW.ServiceProcess.PointAccesReservationRequest();
            inValue.Id = Id;
            inValue.Duree = Duree;
            inValue.IdReservation = IdReservation;
            // Cast to the interface to call the explicit member. This is the only line that talks
            // to the channel.
            PW.ServiceProcess.PointAccesReservationResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).PointAccesReservation(inValue);
            IdReservation = retVal.IdReservation;
            return retVal.PointAccesReservationResult;
        }
        
        /// <summary>
        /// Request/Response async form. The new IdReservation has to be read from the returned
        /// Response.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.PointAccesReservationResponse> PointAccesReservationAsync(PW.ServiceProcess.PointAccesReservationRequest request) {
            return base.Channel.PointAccesReservationAsync(request);
        }
        
        /// <summary>
        /// Both ids pass through unchanged. Any matching of this IdReservation with an earlier
        /// reservation happens on the service side.
        /// </summary>
        public bool PointAccesFinReservation(int Id, int IdReservation) {
            return base.Channel.PointAccesFinReservation(Id, IdReservation);
        }
        
        public System.Threading.Tasks.Task<bool> PointAccesFinReservationAsync(int Id, int IdReservation) {
            return base.Channel.PointAccesFinReservationAsync(Id, IdReservation);
        }
        
        /// <summary>
        /// Explicit member taking the PointAcces Request. Its Response carries both the data and
        /// the result flag.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.PointAccesLectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.PointAccesLecture(PW.ServiceProcess.PointAccesLectureRequest request) {
            return base.Channel.PointAccesLecture(request);
        }
        
        /// <summary>
        /// DataPointAcces travels in both directions: the caller's object is sent, and the
        /// reference in the Response replaces it. The caller's variable is reassigned only after a
        /// normal reply.
        /// </summary>
        public bool PointAccesLecture(int Id, ref PW.ServiceProcess.DataPointAcces DataPointAcces) {
            PW.ServiceProcess.PointAccesLectureRequest inValue = new PW.ServiceProcess.PointAccesLectureRequest();
            inValue.Id = Id;
            inValue.DataPointAcces = DataPointAcces;
            PW.ServiceProcess.PointAccesLectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).PointAccesLecture(inValue);
            DataPointAcces = retVal.DataPointAcces;
            return retVal.PointAccesLectureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.PointAccesLectureResponse> PointAccesLectureAsync(PW.ServiceProcess.PointAccesLectureRequest request) {
            return base.Channel.PointAccesLectureAsync(request);
        }
        
        /// <summary>
        /// Forwards one DataAction for the PointAcces Id and returns the service's bool.
        /// </summary>
        public bool PointAccesAction(int Id, PW.ServiceProcess.DataAction Action) {
            return base.Channel.PointAccesAction(Id, Action);
        }
        
        public System.Threading.Tasks.Task<bool> PointAccesActionAsync(int Id, PW.ServiceProcess.DataAction Action) {
            return base.Channel.PointAccesActionAsync(Id, Action);
        }
        
        /// <summary>
        /// Message-contract member for the link test on an Indicateur. Its Response has two
        /// booleans, which the overload below splits into a return value and a ref argument.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurTestLiaison(PW.ServiceProcess.IndicateurTestLiaisonRequest request) {
            return base.Channel.IndicateurTestLiaison(request);
        }
        
        /// <summary>
        /// Returns IndicateurTestLiaisonResult and sets ErreurCommunication from the Response.
        /// These are two independent values, so callers must check both. Example: a reply with
        /// result true and ErreurCommunication true returns true and sets the caller's flag to
        /// true. The incoming ErreurCommunication value is also sent, so a stale true from a
        /// previous call goes out in the request.
        /// </summary>
        public bool IndicateurTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.IndicateurTestLiaisonRequest inValue = new PW.ServiceProcess.IndicateurTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            // The interface cast selects the explicit member; without it no overload with a
            // Request parameter is in scope.
            PW.ServiceProcess.IndicateurTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.IndicateurTestLiaisonResult;
        }
        
        /// <summary>
        /// The async link test returns the Response. ErreurCommunication and
        /// IndicateurTestLiaisonResult are read from its fields.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurTestLiaisonResponse> IndicateurTestLiaisonAsync(PW.ServiceProcess.IndicateurTestLiaisonRequest request) {
            return base.Channel.IndicateurTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Explicit member for the Indicateur read, shared in shape with IndicateurPoidsVolee and
        /// IndicateurPoidsImmobilite below. All three exchange a DataIndicateur.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLecture(PW.ServiceProcess.IndicateurLectureRequest request) {
            return base.Channel.IndicateurLecture(request);
        }
        
        /// <summary>
        /// Sends the caller's DataIndicateur and replaces it with the one in the Response. Because
        /// the same DataIndicateur type is used by the PoidsVolee and PoidsImmobilite reads, a
        /// caller can pass one variable through several of these calls; each call overwrites it
        /// with that call's reply.
        /// </summary>
        public bool IndicateurLecture(int Id, ref PW.ServiceProcess.DataIndicateur DataIndicateur) {
            PW.ServiceProcess.IndicateurLectureRequest inValue = new PW.ServiceProcess.IndicateurLectureRequest();
            inValue.Id = Id;
            inValue.DataIndicateur = DataIndicateur;
            PW.ServiceProcess.IndicateurLectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLecture(inValue);
            DataIndicateur = retVal.DataIndicateur;
            return retVal.IndicateurLectureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureResponse> IndicateurLectureAsync(PW.ServiceProcess.IndicateurLectureRequest request) {
            return base.Channel.IndicateurLectureAsync(request);
        }
        
        /// <summary>
        /// Sends only the Id. Any change to the indicator happens on the service side; the client
        /// returns the bool it is given.
        /// </summary>
        public bool IndicateurMiseAZero(int Id) {
            return base.Channel.IndicateurMiseAZero(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurMiseAZeroAsync(int Id) {
            return base.Channel.IndicateurMiseAZeroAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for the PoidsVolee read. It takes and returns a message object holding a
        /// DataIndicateur.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurPoidsVoleeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurPoidsVolee(PW.ServiceProcess.IndicateurPoidsVoleeRequest request) {
            return base.Channel.IndicateurPoidsVolee(request);
        }
        
        /// <summary>
        /// Same copy-in and copy-out pattern as IndicateurLecture, but on the PoidsVolee operation.
        /// The DataIndicateur passed in is sent, the Response's DataIndicateur replaces it, and the
        /// separate result flag is returned.
        /// </summary>
        public bool IndicateurPoidsVolee(int Id, ref PW.ServiceProcess.DataIndicateur DataIndicateur) {
            PW.ServiceProcess.IndicateurPoidsVoleeRequest inValue = new PW.ServiceProcess.IndicateurPoidsVoleeRequest();
            inValue.Id = Id;
            inValue.DataIndicateur = DataIndicateur;
            PW.ServiceProcess.IndicateurPoidsVoleeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurPoidsVolee(inValue);
            DataIndicateur = retVal.DataIndicateur;
            return retVal.IndicateurPoidsVoleeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurPoidsVoleeResponse> IndicateurPoidsVoleeAsync(PW.ServiceProcess.IndicateurPoidsVoleeRequest request) {
            return base.Channel.IndicateurPoidsVoleeAsync(request);
        }
        
        /// <summary>
        /// Explicit member for the PoidsImmobilite read. It is the path used by the ref overload
        /// below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurPoidsImmobiliteResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurPoidsImmobilite(PW.ServiceProcess.IndicateurPoidsImmobiliteRequest request) {
            return base.Channel.IndicateurPoidsImmobilite(request);
        }
        
        /// <summary>
        /// Sends Id and the current DataIndicateur, then reassigns DataIndicateur from the
        /// Response. If the channel throws, the caller keeps its original reference.
        /// </summary>
        public bool IndicateurPoidsImmobilite(int Id, ref PW.ServiceProcess.DataIndicateur DataIndicateur) {
            PW.ServiceProcess.IndicateurPoidsImmobiliteRequest inValue = new PW.ServiceProcess.IndicateurPoidsImmobiliteRequest();
            inValue.Id = Id;
            inValue.DataIndicateur = DataIndicateur;
            PW.ServiceProcess.IndicateurPoidsImmobiliteResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurPoidsImmobilite(inValue);
            DataIndicateur = retVal.DataIndicateur;
            return retVal.IndicateurPoidsImmobiliteResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurPoidsImmobiliteResponse> IndicateurPoidsImmobiliteAsync(PW.ServiceProcess.IndicateurPoidsImmobiliteRequest request) {
            return base.Channel.IndicateurPoidsImmobiliteAsync(request);
        }
        
        /// <summary>
        /// Only the Id is sent. Whether a tare is taken is decided by the service, and this method
        /// returns its answer.
        /// </summary>
        public bool IndicateurTareSemiAuto(int Id) {
            return base.Channel.IndicateurTareSemiAuto(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurTareSemiAutoAsync(int Id) {
            return base.Channel.IndicateurTareSemiAutoAsync(Id);
        }
        
        /// <summary>
        /// The Tare decimal is sent with its full precision. No range or sign check is made here,
        /// so zero and negative values reach the service.
        /// </summary>
        public bool IndicateurTareManuelle(int Id, decimal Tare) {
            return base.Channel.IndicateurTareManuelle(Id, Tare);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurTareManuelleAsync(int Id, decimal Tare) {
            return base.Channel.IndicateurTareManuelleAsync(Id, Tare);
        }
        
        /// <summary>
        /// Id only, bool back. The client keeps no record of the tare before or after.
        /// </summary>
        public bool IndicateurEffacementTare(int Id) {
            return base.Channel.IndicateurEffacementTare(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurEffacementTareAsync(int Id) {
            return base.Channel.IndicateurEffacementTareAsync(Id);
        }
        
        /// <summary>
        /// Sends SeuilBas as given. This method does not compare it with a value read through
        /// IndicateurLectureSeuilBas.
        /// </summary>
        public bool IndicateurEcritureSeuilBas(int Id, decimal SeuilBas) {
            return base.Channel.IndicateurEcritureSeuilBas(Id, SeuilBas);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurEcritureSeuilBasAsync(int Id, decimal SeuilBas) {
            return base.Channel.IndicateurEcritureSeuilBasAsync(Id, SeuilBas);
        }
        
        /// <summary>
        /// Explicit member for reading SeuilBas. Its Request and Response both carry a SeuilBas
        /// decimal.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureSeuilBasResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureSeuilBas(PW.ServiceProcess.IndicateurLectureSeuilBasRequest request) {
            return base.Channel.IndicateurLectureSeuilBas(request);
        }
        
        /// <summary>
        /// SeuilBas is sent and then overwritten by the Response value. Example: passing 0m and
        /// receiving SeuilBas 150.5 with result true leaves the caller holding 150.5 and returns
        /// true. On a false result the variable is still replaced by whatever the Response holds.
        /// </summary>
        public bool IndicateurLectureSeuilBas(int Id, ref decimal SeuilBas) {
            PW.ServiceProcess.IndicateurLectureSeuilBasRequest inValue = new PW.ServiceProcess.IndicateurLectureSeuilBasRequest();
            inValue.Id = Id;
            inValue.SeuilBas = SeuilBas;
            PW.ServiceProcess.IndicateurLectureSeuilBasResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureSeuilBas(inValue);
            SeuilBas = retVal.SeuilBas;
            return retVal.IndicateurLectureSeuilBasResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureSeuilBasResponse> IndicateurLectureSeuilBasAsync(PW.ServiceProcess.IndicateurLectureSeuilBasRequest request) {
            return base.Channel.IndicateurLectureSeuilBasAsync(request);
        }
        
        /// <summary>
        /// Forwards the DateTime unchanged; this method does not convert it to local time or UTC.
        /// </summary>
        public bool IndicateurEcritureDateHeure(int Id, System.DateTime DateHeure) {
            return base.Channel.IndicateurEcritureDateHeure(Id, DateHeure);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurEcritureDateHeureAsync(int Id, System.DateTime DateHeure) {
            return base.Channel.IndicateurEcritureDateHeureAsync(Id, DateHeure);
        }
        
        /// <summary>
        /// Explicit member for reading an input relay. NoRelais is part of the Request, and Actif
        /// is part of both the Request and the Response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureRelaisEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureRelaisEntree(PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest request) {
            return base.Channel.IndicateurLectureRelaisEntree(request);
        }
        
        /// <summary>
        /// Sends Id, NoRelais and the caller's Actif, then sets Actif from the Response. Example:
        /// NoRelais 2 with Actif false; a reply with Actif true and result true sets the caller's
        /// flag to true and returns true. NoRelais is not range-checked locally.
        /// </summary>
        public bool IndicateurLectureRelaisEntree(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest inValue = new PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            // The cast reaches the explicit member. The Response it returns carries both the relay
            // state and the call result.
            PW.ServiceProcess.IndicateurLectureRelaisEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureRelaisEntree(inValue);
            Actif = retVal.Actif;
            return retVal.IndicateurLectureRelaisEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureRelaisEntreeResponse> IndicateurLectureRelaisEntreeAsync(PW.ServiceProcess.IndicateurLectureRelaisEntreeRequest request) {
            return base.Channel.IndicateurLectureRelaisEntreeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureRelaisSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureRelaisSortie(PW.ServiceProcess.IndicateurLectureRelaisSortieRequest request) {
            return base.Channel.IndicateurLectureRelaisSortie(request);
        }
        
        /// <summary>
        /// Output-relay read with the same shape as the input-relay read. The caller's Actif is
        /// sent and then replaced by the Response value.
        /// </summary>
        public bool IndicateurLectureRelaisSortie(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.IndicateurLectureRelaisSortieRequest inValue = new PW.ServiceProcess.IndicateurLectureRelaisSortieRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            PW.ServiceProcess.IndicateurLectureRelaisSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureRelaisSortie(inValue);
            Actif = retVal.Actif;
            return retVal.IndicateurLectureRelaisSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureRelaisSortieResponse> IndicateurLectureRelaisSortieAsync(PW.ServiceProcess.IndicateurLectureRelaisSortieRequest request) {
            return base.Channel.IndicateurLectureRelaisSortieAsync(request);
        }
        
        /// <summary>
        /// Sets an output relay: Id, NoRelais and Actif go out as given. This is the write
        /// counterpart of IndicateurLectureRelaisSortie, and nothing links the two calls on the
        /// client.
        /// </summary>
        public bool IndicateurEcritureRelaisSortie(int Id, int NoRelais, bool Actif) {
            return base.Channel.IndicateurEcritureRelaisSortie(Id, NoRelais, Actif);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif) {
            return base.Channel.IndicateurEcritureRelaisSortieAsync(Id, NoRelais, Actif);
        }
        
        /// <summary>
        /// Sends Poids, EcartAleatoire and Echelon unchanged to the service. Any randomization or
        /// step rounding is done remotely, so this method gives no local example of the result.
        /// </summary>
        public bool IndicateurDemoEcriturePoidsBrut(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon) {
            return base.Channel.IndicateurDemoEcriturePoidsBrut(Id, Poids, EcartAleatoire, Echelon);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurDemoEcriturePoidsBrutAsync(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon) {
            return base.Channel.IndicateurDemoEcriturePoidsBrutAsync(Id, Poids, EcartAleatoire, Echelon);
        }
        
        /// <summary>
        /// Explicit member for reading the barrier state on an Indicateur. The state travels as an
        /// int named etat.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureEtatBarriereResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureEtatBarriere(PW.ServiceProcess.IndicateurLectureEtatBarriereRequest request) {
            return base.Channel.IndicateurLectureEtatBarriere(request);
        }
        
        /// <summary>
        /// The caller's etat is sent and then replaced with the Response's etat. The int is passed
        /// on as received; this client gives it no meaning. The bool return is a separate result
        /// field.
        /// </summary>
        public bool IndicateurLectureEtatBarriere(int Id, ref int etat) {
            PW.ServiceProcess.IndicateurLectureEtatBarriereRequest inValue = new PW.ServiceProcess.IndicateurLectureEtatBarriereRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.IndicateurLectureEtatBarriereResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureEtatBarriere(inValue);
            etat = retVal.etat;
            return retVal.IndicateurLectureEtatBarriereResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatBarriereResponse> IndicateurLectureEtatBarriereAsync(PW.ServiceProcess.IndicateurLectureEtatBarriereRequest request) {
            return base.Channel.IndicateurLectureEtatBarriereAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureEtatFeuEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureEtatFeuEntree(PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest request) {
            return base.Channel.IndicateurLectureEtatFeuEntree(request);
        }
        
        /// <summary>
        /// Same int round trip as the barrier state, for the entry light. The caller's etat is
        /// overwritten after a normal reply.
        /// </summary>
        public bool IndicateurLectureEtatFeuEntree(int Id, ref int etat) {
            PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest inValue = new PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.IndicateurLectureEtatFeuEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureEtatFeuEntree(inValue);
            etat = retVal.etat;
            return retVal.IndicateurLectureEtatFeuEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatFeuEntreeResponse> IndicateurLectureEtatFeuEntreeAsync(PW.ServiceProcess.IndicateurLectureEtatFeuEntreeRequest request) {
            return base.Channel.IndicateurLectureEtatFeuEntreeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.IndicateurLectureEtatFeuSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.IndicateurLectureEtatFeuSortie(PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest request) {
            return base.Channel.IndicateurLectureEtatFeuSortie(request);
        }
        
        /// <summary>
        /// Same int round trip, for the exit light. If the channel throws, etat keeps the caller's
        /// original value.
        /// </summary>
        public bool IndicateurLectureEtatFeuSortie(int Id, ref int etat) {
            PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest inValue = new PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.IndicateurLectureEtatFeuSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).IndicateurLectureEtatFeuSortie(inValue);
            etat = retVal.etat;
            return retVal.IndicateurLectureEtatFeuSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.IndicateurLectureEtatFeuSortieResponse> IndicateurLectureEtatFeuSortieAsync(PW.ServiceProcess.IndicateurLectureEtatFeuSortieRequest request) {
            return base.Channel.IndicateurLectureEtatFeuSortieAsync(request);
        }
        
        /// <summary>
        /// Id only. Whether anything moves is up to the service; the method returns the service's
        /// bool.
        /// </summary>
        public bool IndicateurOuvertureBarriere(int Id) {
            return base.Channel.IndicateurOuvertureBarriere(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurOuvertureBarriereAsync(int Id) {
            return base.Channel.IndicateurOuvertureBarriereAsync(Id);
        }
        
        /// <summary>
        /// Sends the Id for the entry-light command and returns the service's answer without
        /// checking state.
        /// </summary>
        public bool IndicateurFeuEntreeVert(int Id) {
            return base.Channel.IndicateurFeuEntreeVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurFeuEntreeVertAsync(int Id) {
            return base.Channel.IndicateurFeuEntreeVertAsync(Id);
        }
        
        /// <summary>
        /// Exit-light counterpart of IndicateurFeuEntreeVert, with the same single-Id request.
        /// </summary>
        public bool IndicateurFeuSortieVert(int Id) {
            return base.Channel.IndicateurFeuSortieVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> IndicateurFeuSortieVertAsync(int Id) {
            return base.Channel.IndicateurFeuSortieVertAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for the Borne link test. Like the other TestLiaison members, its
        /// Response carries a result flag and an ErreurCommunication flag.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneTestLiaison(PW.ServiceProcess.BorneTestLiaisonRequest request) {
            return base.Channel.BorneTestLiaison(request);
        }
        
        /// <summary>
        /// Returns BorneTestLiaisonResult and sets ErreurCommunication, both taken from the same
        /// Response. A caller that reads only the return value misses the communication flag.
        /// </summary>
        public bool BorneTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.BorneTestLiaisonRequest inValue = new PW.ServiceProcess.BorneTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.BorneTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.BorneTestLiaisonResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneTestLiaisonResponse> BorneTestLiaisonAsync(PW.ServiceProcess.BorneTestLiaisonRequest request) {
            return base.Channel.BorneTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Id and flag go out for the Borne; the service's bool comes back.
        /// </summary>
        public bool BorneHorsService(int Id, bool HorsService) {
            return base.Channel.BorneHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> BorneHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.BorneHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit member for the Borne read, exchanging a DataBorne in both directions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLecture(PW.ServiceProcess.BorneLectureRequest request) {
            return base.Channel.BorneLecture(request);
        }
        
        /// <summary>
        /// Sends the caller's DataBorne and replaces it with the Response's DataBorne before
        /// returning BorneLectureResult.
        /// </summary>
        public bool BorneLecture(int Id, ref PW.ServiceProcess.DataBorne DataBorne) {
            PW.ServiceProcess.BorneLectureRequest inValue = new PW.ServiceProcess.BorneLectureRequest();
            inValue.Id = Id;
            inValue.DataBorne = DataBorne;
            PW.ServiceProcess.BorneLectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLecture(inValue);
            DataBorne = retVal.DataBorne;
            return retVal.BorneLectureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureResponse> BorneLectureAsync(PW.ServiceProcess.BorneLectureRequest request) {
            return base.Channel.BorneLectureAsync(request);
        }
        
        /// <summary>
        /// Sends texte and finLigne unchanged. Any line ending is added remotely, not appended
        /// here.
        /// </summary>
        public bool BorneImpressionString(int Id, string texte, bool finLigne) {
            return base.Channel.BorneImpressionString(Id, texte, finLigne);
        }
        
        public System.Threading.Tasks.Task<bool> BorneImpressionStringAsync(int Id, string texte, bool finLigne) {
            return base.Channel.BorneImpressionStringAsync(Id, texte, finLigne);
        }
        
        /// <summary>
        /// The byte array and longueur are forwarded as two separate values. This method does not
        /// compare longueur with tableau.Length, so the caller is responsible for keeping them
        /// consistent.
        /// </summary>
        public bool BorneImpressionByteArray(int Id, byte[] tableau, int longueur) {
            return base.Channel.BorneImpressionByteArray(Id, tableau, longueur);
        }
        
        public System.Threading.Tasks.Task<bool> BorneImpressionByteArrayAsync(int Id, byte[] tableau, int longueur) {
            return base.Channel.BorneImpressionByteArrayAsync(Id, tableau, longueur);
        }
        
        /// <summary>
        /// nbLignes is passed through without a range check, so zero or negative counts reach the
        /// service.
        /// </summary>
        public bool BorneImpressionSautLigne(int Id, int nbLignes) {
            return base.Channel.BorneImpressionSautLigne(Id, nbLignes);
        }
        
        public System.Threading.Tasks.Task<bool> BorneImpressionSautLigneAsync(int Id, int nbLignes) {
            return base.Channel.BorneImpressionSautLigneAsync(Id, nbLignes);
        }
        
        /// <summary>
        /// The partielle flag is forwarded as is; the service chooses how to cut based on it.
        /// </summary>
        public bool BorneImpressionDecoupePapier(int Id, bool partielle) {
            return base.Channel.BorneImpressionDecoupePapier(Id, partielle);
        }
        
        public System.Threading.Tasks.Task<bool> BorneImpressionDecoupePapierAsync(int Id, bool partielle) {
            return base.Channel.BorneImpressionDecoupePapierAsync(Id, partielle);
        }
        
        /// <summary>
        /// Explicit member for reading a Borne input relay, reached through the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureRelaisEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLectureRelaisEntree(PW.ServiceProcess.BorneLectureRelaisEntreeRequest request) {
            return base.Channel.BorneLectureRelaisEntree(request);
        }
        
        /// <summary>
        /// Same relay-read pattern as on the Indicateur: Id, NoRelais and the caller's Actif are
        /// sent, and Actif is replaced from the Response.
        /// </summary>
        public bool BorneLectureRelaisEntree(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.BorneLectureRelaisEntreeRequest inValue = new PW.ServiceProcess.BorneLectureRelaisEntreeRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            PW.ServiceProcess.BorneLectureRelaisEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLectureRelaisEntree(inValue);
            Actif = retVal.Actif;
            return retVal.BorneLectureRelaisEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureRelaisEntreeResponse> BorneLectureRelaisEntreeAsync(PW.ServiceProcess.BorneLectureRelaisEntreeRequest request) {
            return base.Channel.BorneLectureRelaisEntreeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureRelaisSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLectureRelaisSortie(PW.ServiceProcess.BorneLectureRelaisSortieRequest request) {
            return base.Channel.BorneLectureRelaisSortie(request);
        }
        
        /// <summary>
        /// Borne output-relay read. The caller's Actif is overwritten with the reply value,
        /// whatever the result flag says.
        /// </summary>
        public bool BorneLectureRelaisSortie(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.BorneLectureRelaisSortieRequest inValue = new PW.ServiceProcess.BorneLectureRelaisSortieRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            PW.ServiceProcess.BorneLectureRelaisSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLectureRelaisSortie(inValue);
            Actif = retVal.Actif;
            return retVal.BorneLectureRelaisSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureRelaisSortieResponse> BorneLectureRelaisSortieAsync(PW.ServiceProcess.BorneLectureRelaisSortieRequest request) {
            return base.Channel.BorneLectureRelaisSortieAsync(request);
        }
        
        /// <summary>
        /// Writes an output relay on the Borne with the given NoRelais and Actif, and returns the
        /// service's bool.
        /// </summary>
        public bool BorneEcritureRelaisSortie(int Id, int NoRelais, bool Actif) {
            return base.Channel.BorneEcritureRelaisSortie(Id, NoRelais, Actif);
        }
        
        public System.Threading.Tasks.Task<bool> BorneEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif) {
            return base.Channel.BorneEcritureRelaisSortieAsync(Id, NoRelais, Actif);
        }
        
        /// <summary>
        /// Explicit member for the Borne barrier state, carrying an int etat.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureEtatBarriereResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLectureEtatBarriere(PW.ServiceProcess.BorneLectureEtatBarriereRequest request) {
            return base.Channel.BorneLectureEtatBarriere(request);
        }
        
        /// <summary>
        /// etat goes out and comes back. The caller's variable holds the Response value after a
        /// normal reply, and the original value if the channel throws.
        /// </summary>
        public bool BorneLectureEtatBarriere(int Id, ref int etat) {
            PW.ServiceProcess.BorneLectureEtatBarriereRequest inValue = new PW.ServiceProcess.BorneLectureEtatBarriereRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.BorneLectureEtatBarriereResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLectureEtatBarriere(inValue);
            etat = retVal.etat;
            return retVal.BorneLectureEtatBarriereResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatBarriereResponse> BorneLectureEtatBarriereAsync(PW.ServiceProcess.BorneLectureEtatBarriereRequest request) {
            return base.Channel.BorneLectureEtatBarriereAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureEtatFeuEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLectureEtatFeuEntree(PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest request) {
            return base.Channel.BorneLectureEtatFeuEntree(request);
        }
        
        /// <summary>
        /// Entry-light state read on the Borne; same int copy-back as the barrier read.
        /// </summary>
        public bool BorneLectureEtatFeuEntree(int Id, ref int etat) {
            PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest inValue = new PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.BorneLectureEtatFeuEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLectureEtatFeuEntree(inValue);
            etat = retVal.etat;
            return retVal.BorneLectureEtatFeuEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatFeuEntreeResponse> BorneLectureEtatFeuEntreeAsync(PW.ServiceProcess.BorneLectureEtatFeuEntreeRequest request) {
            return base.Channel.BorneLectureEtatFeuEntreeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BorneLectureEtatFeuSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BorneLectureEtatFeuSortie(PW.ServiceProcess.BorneLectureEtatFeuSortieRequest request) {
            return base.Channel.BorneLectureEtatFeuSortie(request);
        }
        
        /// <summary>
        /// Exit-light state read on the Borne; etat is replaced from the Response before the result
        /// flag is returned.
        /// </summary>
        public bool BorneLectureEtatFeuSortie(int Id, ref int etat) {
            PW.ServiceProcess.BorneLectureEtatFeuSortieRequest inValue = new PW.ServiceProcess.BorneLectureEtatFeuSortieRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.BorneLectureEtatFeuSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BorneLectureEtatFeuSortie(inValue);
            etat = retVal.etat;
            return retVal.BorneLectureEtatFeuSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BorneLectureEtatFeuSortieResponse> BorneLectureEtatFeuSortieAsync(PW.ServiceProcess.BorneLectureEtatFeuSortieRequest request) {
            return base.Channel.BorneLectureEtatFeuSortieAsync(request);
        }
        
        /// <summary>
        /// Single-Id command; returns the service's bool.
        /// </summary>
        public bool BorneOuvertureBarriere(int Id) {
            return base.Channel.BorneOuvertureBarriere(Id);
        }
        
        public System.Threading.Tasks.Task<bool> BorneOuvertureBarriereAsync(int Id) {
            return base.Channel.BorneOuvertureBarriereAsync(Id);
        }
        
        /// <summary>
        /// A separate operation from BorneOuvertureBarriere with the same single-Id signature. The
        /// two reach different service operations even though the arguments look the same.
        /// </summary>
        public bool BorneOuvertureBarriereEntree(int Id) {
            return base.Channel.BorneOuvertureBarriereEntree(Id);
        }
        
        public System.Threading.Tasks.Task<bool> BorneOuvertureBarriereEntreeAsync(int Id) {
            return base.Channel.BorneOuvertureBarriereEntreeAsync(Id);
        }
        
        /// <summary>
        /// Entry-light command for the Borne; Id only.
        /// </summary>
        public bool BorneFeuEntreeVert(int Id) {
            return base.Channel.BorneFeuEntreeVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> BorneFeuEntreeVertAsync(int Id) {
            return base.Channel.BorneFeuEntreeVertAsync(Id);
        }
        
        /// <summary>
        /// Exit-light command for the Borne; Id only.
        /// </summary>
        public bool BorneFeuSortieVert(int Id) {
            return base.Channel.BorneFeuSortieVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> BorneFeuSortieVertAsync(int Id) {
            return base.Channel.BorneFeuSortieVertAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for the DetecteurRadioactivite link test, with the usual pair of result
        /// and ErreurCommunication flags.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.DetecteurRadioactiviteTestLiaison(PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest request) {
            return base.Channel.DetecteurRadioactiviteTestLiaison(request);
        }
        
        /// <summary>
        /// Splits the Response into a return value and the ErreurCommunication ref argument. The
        /// outgoing ErreurCommunication value is sent along and then overwritten.
        /// </summary>
        public bool DetecteurRadioactiviteTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest inValue = new PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).DetecteurRadioactiviteTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.DetecteurRadioactiviteTestLiaisonResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonResponse> DetecteurRadioactiviteTestLiaisonAsync(PW.ServiceProcess.DetecteurRadioactiviteTestLiaisonRequest request) {
            return base.Channel.DetecteurRadioactiviteTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Id and flag for the DetecteurRadioactivite; bool back.
        /// </summary>
        public bool DetecteurRadioactiviteHorsService(int Id, bool HorsService) {
            return base.Channel.DetecteurRadioactiviteHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> DetecteurRadioactiviteHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.DetecteurRadioactiviteHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit member for the detector read, exchanging a DataDetecteurRadioactivite.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.DetecteurRadioactiviteLectureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.DetecteurRadioactiviteLecture(PW.ServiceProcess.DetecteurRadioactiviteLectureRequest request) {
            return base.Channel.DetecteurRadioactiviteLecture(request);
        }
        
        /// <summary>
        /// The caller's DataDetecteurRadioactivite is sent and replaced by the Response's object.
        /// DetecteurRadioactiviteLectureMesure uses the same type, and each call overwrites the
        /// variable with its own reply.
        /// </summary>
        public bool DetecteurRadioactiviteLecture(int Id, ref PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite) {
            PW.ServiceProcess.DetecteurRadioactiviteLectureRequest inValue = new PW.ServiceProcess.DetecteurRadioactiviteLectureRequest();
            inValue.Id = Id;
            inValue.DataDetecteurRadioactivite = DataDetecteurRadioactivite;
            PW.ServiceProcess.DetecteurRadioactiviteLectureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).DetecteurRadioactiviteLecture(inValue);
            DataDetecteurRadioactivite = retVal.DataDetecteurRadioactivite;
            return retVal.DetecteurRadioactiviteLectureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteLectureResponse> DetecteurRadioactiviteLectureAsync(PW.ServiceProcess.DetecteurRadioactiviteLectureRequest request) {
            return base.Channel.DetecteurRadioactiviteLectureAsync(request);
        }
        
        /// <summary>
        /// Sends only the Id; returns the service's bool.
        /// </summary>
        public bool DetecteurRadioactiviteAcquittementAlarme(int Id) {
            return base.Channel.DetecteurRadioactiviteAcquittementAlarme(Id);
        }
        
        public System.Threading.Tasks.Task<bool> DetecteurRadioactiviteAcquittementAlarmeAsync(int Id) {
            return base.Channel.DetecteurRadioactiviteAcquittementAlarmeAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for the Mesure read, a separate operation that uses the same data type
        /// as DetecteurRadioactiviteLecture.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.DetecteurRadioactiviteLectureMesureResponse PW.ServiceProcess.IVelvaVoServiceCommunication.DetecteurRadioactiviteLectureMesure(PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest request) {
            return base.Channel.DetecteurRadioactiviteLectureMesure(request);
        }
        
        /// <summary>
        /// Same copy-in and copy-out of DataDetecteurRadioactivite, but through the Mesure
        /// operation. Callers that need the result of both reads should not assume one call fills
        /// what the other does.
        /// </summary>
        public bool DetecteurRadioactiviteLectureMesure(int Id, ref PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite) {
            PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest inValue = new PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest();
            inValue.Id = Id;
            inValue.DataDetecteurRadioactivite = DataDetecteurRadioactivite;
            PW.ServiceProcess.DetecteurRadioactiviteLectureMesureResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).DetecteurRadioactiviteLectureMesure(inValue);
            DataDetecteurRadioactivite = retVal.DataDetecteurRadioactivite;
            return retVal.DetecteurRadioactiviteLectureMesureResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.DetecteurRadioactiviteLectureMesureResponse> DetecteurRadioactiviteLectureMesureAsync(PW.ServiceProcess.DetecteurRadioactiviteLectureMesureRequest request) {
            return base.Channel.DetecteurRadioactiviteLectureMesureAsync(request);
        }
        
        /// <summary>
        /// Explicit member for the Barriere link test.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BarriereTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BarriereTestLiaison(PW.ServiceProcess.BarriereTestLiaisonRequest request) {
            return base.Channel.BarriereTestLiaison(request);
        }
        
        /// <summary>
        /// The return value and ErreurCommunication come from separate Response fields and should
        /// be checked together. Example: result false with ErreurCommunication true returns false
        /// and sets the caller's flag to true.
        /// </summary>
        public bool BarriereTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.BarriereTestLiaisonRequest inValue = new PW.ServiceProcess.BarriereTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.BarriereTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BarriereTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.BarriereTestLiaisonResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BarriereTestLiaisonResponse> BarriereTestLiaisonAsync(PW.ServiceProcess.BarriereTestLiaisonRequest request) {
            return base.Channel.BarriereTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Id and flag for the Barriere; no local state is kept.
        /// </summary>
        public bool BarriereHorsService(int Id, bool HorsService) {
            return base.Channel.BarriereHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> BarriereHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.BarriereHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit member for reading the Barriere position as an int.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BarriereLecturePositionResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BarriereLecturePosition(PW.ServiceProcess.BarriereLecturePositionRequest request) {
            return base.Channel.BarriereLecturePosition(request);
        }
        
        /// <summary>
        /// position is sent and replaced from the Response. The int is passed on as received, with
        /// no range check or conversion.
        /// </summary>
        public bool BarriereLecturePosition(int Id, ref int position) {
            PW.ServiceProcess.BarriereLecturePositionRequest inValue = new PW.ServiceProcess.BarriereLecturePositionRequest();
            inValue.Id = Id;
            inValue.position = position;
            PW.ServiceProcess.BarriereLecturePositionResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BarriereLecturePosition(inValue);
            position = retVal.position;
            return retVal.BarriereLecturePositionResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BarriereLecturePositionResponse> BarriereLecturePositionAsync(PW.ServiceProcess.BarriereLecturePositionRequest request) {
            return base.Channel.BarriereLecturePositionAsync(request);
        }
        
        /// <summary>
        /// Writes the given position for the Barriere without checking it against a value read
        /// through BarriereLecturePosition.
        /// </summary>
        public bool BarriereEcriturePosition(int Id, int position) {
            return base.Channel.BarriereEcriturePosition(Id, position);
        }
        
        public System.Threading.Tasks.Task<bool> BarriereEcriturePositionAsync(int Id, int position) {
            return base.Channel.BarriereEcriturePositionAsync(Id, position);
        }
        
        /// <summary>
        /// Explicit member for the Barriere state, an int etat in both directions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.BarriereLectureEtatResponse PW.ServiceProcess.IVelvaVoServiceCommunication.BarriereLectureEtat(PW.ServiceProcess.BarriereLectureEtatRequest request) {
            return base.Channel.BarriereLectureEtat(request);
        }
        
        /// <summary>
        /// Copies etat into the Request, calls through the interface cast, and writes the
        /// Response's etat back before returning the result flag.
        /// </summary>
        public bool BarriereLectureEtat(int Id, ref int etat) {
            PW.ServiceProcess.BarriereLectureEtatRequest inValue = new PW.ServiceProcess.BarriereLectureEtatRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.BarriereLectureEtatResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).BarriereLectureEtat(inValue);
            etat = retVal.etat;
            return retVal.BarriereLectureEtatResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.BarriereLectureEtatResponse> BarriereLectureEtatAsync(PW.ServiceProcess.BarriereLectureEtatRequest request) {
            return base.Channel.BarriereLectureEtatAsync(request);
        }
        
        /// <summary>
        /// Single-Id command on the Barriere; returns the service's bool.
        /// </summary>
        public bool BarriereOuverture(int Id) {
            return base.Channel.BarriereOuverture(Id);
        }
        
        public System.Threading.Tasks.Task<bool> BarriereOuvertureAsync(int Id) {
            return base.Channel.BarriereOuvertureAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for the ModuleES link test.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESTestLiaison(PW.ServiceProcess.ModuleESTestLiaisonRequest request) {
            return base.Channel.ModuleESTestLiaison(request);
        }
        
        /// <summary>
        /// Same two-flag pattern: the return value is ModuleESTestLiaisonResult and
        /// ErreurCommunication is updated from the Response.
        /// </summary>
        public bool ModuleESTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.ModuleESTestLiaisonRequest inValue = new PW.ServiceProcess.ModuleESTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.ModuleESTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.ModuleESTestLiaisonResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESTestLiaisonResponse> ModuleESTestLiaisonAsync(PW.ServiceProcess.ModuleESTestLiaisonRequest request) {
            return base.Channel.ModuleESTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Id and flag for the ModuleES; bool back.
        /// </summary>
        public bool ModuleESHorsService(int Id, bool HorsService) {
            return base.Channel.ModuleESHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.ModuleESHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit member for reading the ModuleES position.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLecturePositionResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLecturePosition(PW.ServiceProcess.ModuleESLecturePositionRequest request) {
            return base.Channel.ModuleESLecturePosition(request);
        }
        
        /// <summary>
        /// position is sent as given and overwritten by the Response value after a normal reply.
        /// </summary>
        public bool ModuleESLecturePosition(int Id, ref int position) {
            PW.ServiceProcess.ModuleESLecturePositionRequest inValue = new PW.ServiceProcess.ModuleESLecturePositionRequest();
            inValue.Id = Id;
            inValue.position = position;
            PW.ServiceProcess.ModuleESLecturePositionResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLecturePosition(inValue);
            position = retVal.position;
            return retVal.ModuleESLecturePositionResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLecturePositionResponse> ModuleESLecturePositionAsync(PW.ServiceProcess.ModuleESLecturePositionRequest request) {
            return base.Channel.ModuleESLecturePositionAsync(request);
        }
        
        /// <summary>
        /// Writes a position for the ModuleES. The int goes out unchanged.
        /// </summary>
        public bool ModuleESEcriturePosition(int Id, int position) {
            return base.Channel.ModuleESEcriturePosition(Id, position);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESEcriturePositionAsync(int Id, int position) {
            return base.Channel.ModuleESEcriturePositionAsync(Id, position);
        }
        
        /// <summary>
        /// Explicit member for the ModuleES barrier state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLectureEtatBarriereResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLectureEtatBarriere(PW.ServiceProcess.ModuleESLectureEtatBarriereRequest request) {
            return base.Channel.ModuleESLectureEtatBarriere(request);
        }
        
        /// <summary>
        /// The int etat round trip used throughout this client, here on the ModuleES barrier state.
        /// </summary>
        public bool ModuleESLectureEtatBarriere(int Id, ref int etat) {
            PW.ServiceProcess.ModuleESLectureEtatBarriereRequest inValue = new PW.ServiceProcess.ModuleESLectureEtatBarriereRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.ModuleESLectureEtatBarriereResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLectureEtatBarriere(inValue);
            etat = retVal.etat;
            return retVal.ModuleESLectureEtatBarriereResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatBarriereResponse> ModuleESLectureEtatBarriereAsync(PW.ServiceProcess.ModuleESLectureEtatBarriereRequest request) {
            return base.Channel.ModuleESLectureEtatBarriereAsync(request);
        }
        
        /// <summary>
        /// Explicit member for the ModuleES entry-light state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLectureEtatFeuEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLectureEtatFeuEntree(PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest request) {
            return base.Channel.ModuleESLectureEtatFeuEntree(request);
        }
        
        /// <summary>
        /// Entry-light state read: the caller's etat is sent, then replaced by the Response's etat.
        /// </summary>
        public bool ModuleESLectureEtatFeuEntree(int Id, ref int etat) {
            PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest inValue = new PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.ModuleESLectureEtatFeuEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLectureEtatFeuEntree(inValue);
            etat = retVal.etat;
            return retVal.ModuleESLectureEtatFeuEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatFeuEntreeResponse> ModuleESLectureEtatFeuEntreeAsync(PW.ServiceProcess.ModuleESLectureEtatFeuEntreeRequest request) {
            return base.Channel.ModuleESLectureEtatFeuEntreeAsync(request);
        }
        
        /// <summary>
        /// Explicit member for the ModuleES exit-light state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLectureEtatFeuSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLectureEtatFeuSortie(PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest request) {
            return base.Channel.ModuleESLectureEtatFeuSortie(request);
        }
        
        /// <summary>
        /// Exit-light state read: the Response's etat overwrites the caller's variable before
        /// ModuleESLectureEtatFeuSortieResult is returned.
        /// </summary>
        public bool ModuleESLectureEtatFeuSortie(int Id, ref int etat) {
            PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest inValue = new PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest();
            inValue.Id = Id;
            inValue.etat = etat;
            PW.ServiceProcess.ModuleESLectureEtatFeuSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLectureEtatFeuSortie(inValue);
            etat = retVal.etat;
            return retVal.ModuleESLectureEtatFeuSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureEtatFeuSortieResponse> ModuleESLectureEtatFeuSortieAsync(PW.ServiceProcess.ModuleESLectureEtatFeuSortieRequest request) {
            return base.Channel.ModuleESLectureEtatFeuSortieAsync(request);
        }
        
        /// <summary>
        /// Single-Id command for the ModuleES barrier.
        /// </summary>
        public bool ModuleESOuvertureBarriere(int Id) {
            return base.Channel.ModuleESOuvertureBarriere(Id);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESOuvertureBarriereAsync(int Id) {
            return base.Channel.ModuleESOuvertureBarriereAsync(Id);
        }
        
        /// <summary>
        /// Single-Id entry-light command for the ModuleES.
        /// </summary>
        public bool ModuleESFeuEntreeVert(int Id) {
            return base.Channel.ModuleESFeuEntreeVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESFeuEntreeVertAsync(int Id) {
            return base.Channel.ModuleESFeuEntreeVertAsync(Id);
        }
        
        /// <summary>
        /// Single-Id exit-light command for the ModuleES.
        /// </summary>
        public bool ModuleESFeuSortieVert(int Id) {
            return base.Channel.ModuleESFeuSortieVert(Id);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESFeuSortieVertAsync(int Id) {
            return base.Channel.ModuleESFeuSortieVertAsync(Id);
        }
        
        /// <summary>
        /// Explicit member for reading a ModuleES input relay.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLectureRelaisEntreeResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLectureRelaisEntree(PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest request) {
            return base.Channel.ModuleESLectureRelaisEntree(request);
        }
        
        /// <summary>
        /// Sends Id, NoRelais and the current Actif, and sets Actif from the Response. NoRelais is
        /// not validated here.
        /// </summary>
        public bool ModuleESLectureRelaisEntree(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest inValue = new PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            PW.ServiceProcess.ModuleESLectureRelaisEntreeResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLectureRelaisEntree(inValue);
            Actif = retVal.Actif;
            return retVal.ModuleESLectureRelaisEntreeResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureRelaisEntreeResponse> ModuleESLectureRelaisEntreeAsync(PW.ServiceProcess.ModuleESLectureRelaisEntreeRequest request) {
            return base.Channel.ModuleESLectureRelaisEntreeAsync(request);
        }
        
        /// <summary>
        /// Explicit member for reading a ModuleES output relay.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.ModuleESLectureRelaisSortieResponse PW.ServiceProcess.IVelvaVoServiceCommunication.ModuleESLectureRelaisSortie(PW.ServiceProcess.ModuleESLectureRelaisSortieRequest request) {
            return base.Channel.ModuleESLectureRelaisSortie(request);
        }
        
        /// <summary>
        /// Output-relay read: the caller's Actif is replaced by the reply value even when the
        /// result flag is false.
        /// </summary>
        public bool ModuleESLectureRelaisSortie(int Id, int NoRelais, ref bool Actif) {
            PW.ServiceProcess.ModuleESLectureRelaisSortieRequest inValue = new PW.ServiceProcess.ModuleESLectureRelaisSortieRequest();
            inValue.Id = Id;
            inValue.NoRelais = NoRelais;
            inValue.Actif = Actif;
            PW.ServiceProcess.ModuleESLectureRelaisSortieResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).ModuleESLectureRelaisSortie(inValue);
            Actif = retVal.Actif;
            return retVal.ModuleESLectureRelaisSortieResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.ModuleESLectureRelaisSortieResponse> ModuleESLectureRelaisSortieAsync(PW.ServiceProcess.ModuleESLectureRelaisSortieRequest request) {
            return base.Channel.ModuleESLectureRelaisSortieAsync(request);
        }
        
        /// <summary>
        /// Writes a ModuleES output relay; all three arguments are sent unchanged.
        /// </summary>
        public bool ModuleESEcritureRelaisSortie(int Id, int NoRelais, bool Actif) {
            return base.Channel.ModuleESEcritureRelaisSortie(Id, NoRelais, Actif);
        }
        
        public System.Threading.Tasks.Task<bool> ModuleESEcritureRelaisSortieAsync(int Id, int NoRelais, bool Actif) {
            return base.Channel.ModuleESEcritureRelaisSortieAsync(Id, NoRelais, Actif);
        }
        
        /// <summary>
        /// Explicit member for the TagRFID link test.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.TagRFIDTestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.TagRFIDTestLiaison(PW.ServiceProcess.TagRFIDTestLiaisonRequest request) {
            return base.Channel.TagRFIDTestLiaison(request);
        }
        
        /// <summary>
        /// Returns TagRFIDTestLiaisonResult and sets ErreurCommunication from the same Response. As
        /// with the other link tests, the incoming flag is sent before it is overwritten.
        /// </summary>
        public bool TagRFIDTestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.TagRFIDTestLiaisonRequest inValue = new PW.ServiceProcess.TagRFIDTestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.TagRFIDTestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).TagRFIDTestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.TagRFIDTestLiaisonResult;
        }
        
        public System.Threading.Tasks.Task<PW.ServiceProcess.TagRFIDTestLiaisonResponse> TagRFIDTestLiaisonAsync(PW.ServiceProcess.TagRFIDTestLiaisonRequest request) {
            return base.Channel.TagRFIDTestLiaisonAsync(request);
        }
        
        /// <summary>
        /// Id and flag for the TagRFID; bool back.
        /// </summary>
        public bool TagRFIDHorsService(int Id, bool HorsService) {
            return base.Channel.TagRFIDHorsService(Id, HorsService);
        }
        
        public System.Threading.Tasks.Task<bool> TagRFIDHorsServiceAsync(int Id, bool HorsService) {
            return base.Channel.TagRFIDHorsServiceAsync(Id, HorsService);
        }
        
        /// <summary>
        /// Explicit member for the CameraLAPI link test, matching the other TestLiaison members.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PW.ServiceProcess.CameraLAPITestLiaisonResponse PW.ServiceProcess.IVelvaVoServiceCommunication.CameraLAPITestLiaison(PW.ServiceProcess.CameraLAPITestLiaisonRequest request) {
            return base.Channel.CameraLAPITestLiaison(request);
        }
        
        /// <summary>
        /// Two-flag link test for the camera: the result is returned, and ErreurCommunication is
        /// copied back from the Response only if the channel call returns normally.
        /// </summary>
        public bool CameraLAPITestLiaison(int Id, ref bool ErreurCommunication) {
            PW.ServiceProcess.CameraLAPITestLiaisonRequest inValue = new PW.ServiceProcess.CameraLAPITestLiaisonRequest();
            inValue.Id = Id;
            inValue.ErreurCommunication = ErreurCommunication;
            PW.ServiceProcess.CameraLAPITestLiaisonResponse retVal = ((PW.ServiceProcess.IVelvaVoServiceCommunication)(this)).CameraLAPITestLiaison(inValue);
            ErreurCommunication = retVal.ErreurCommunication;
            return retVal.CameraLAPITestLiaisonResult;
        }
        
        /// <summary>
        /// Async link test returns the Response. Both flags are read from its fields once the Task
        /// completes.
        /// </summary>
        public System.Threading.Tasks.Task<PW.ServiceProcess.CameraLAPITestLiaisonResponse> CameraLAPITestLiaisonAsync(PW.ServiceProcess.CameraLAPITestLiaisonRequest request) {
            return base.Channel.CameraLAPITestLiaisonAsync(request);
        }
    }
}
