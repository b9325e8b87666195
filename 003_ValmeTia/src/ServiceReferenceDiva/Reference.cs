namespace ValmeTia.ServiceReferenceDiva {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LectureMessageAfficheResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureMessageAfficheResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureMessageAfficheResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string lignePoids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string ligne1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string ligne2;
        
        public LectureMessageAfficheResponse() {
        }
        
        public LectureMessageAfficheResponse(bool LectureMessageAfficheResult, string lignePoids, string ligne1, string ligne2) {
            this.LectureMessageAfficheResult = LectureMessageAfficheResult;
            this.lignePoids = lignePoids;
            this.ligne1 = ligne1;
            this.ligne2 = ligne2;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureBadge", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureBadgeRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string codeBadge;
        
        public LectureBadgeRequest() {
        }
        
        public LectureBadgeRequest(string codeBadge) {
            this.codeBadge = codeBadge;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureBadgeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureBadgeResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureBadgeResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string codeBadge;
        
        public LectureBadgeResponse() {
        }
        
        public LectureBadgeResponse(bool LectureBadgeResult, string codeBadge) {
            this.LectureBadgeResult = LectureBadgeResult;
            this.codeBadge = codeBadge;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureEtatSaisieEnCours", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureEtatSaisieEnCoursRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool enCours;
        
        public LectureEtatSaisieEnCoursRequest() {
        }
        
        public LectureEtatSaisieEnCoursRequest(bool enCours) {
            this.enCours = enCours;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureEtatSaisieEnCoursResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureEtatSaisieEnCoursResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureEtatSaisieEnCoursResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool enCours;
        
        public LectureEtatSaisieEnCoursResponse() {
        }
        
        public LectureEtatSaisieEnCoursResponse(bool LectureEtatSaisieEnCoursResult, bool enCours) {
            this.LectureEtatSaisieEnCoursResult = LectureEtatSaisieEnCoursResult;
            this.enCours = enCours;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureEtatSaisie", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureEtatSaisieRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool valider;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool annuler;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string saisie;
        
        public LectureEtatSaisieRequest() {
        }
        
        public LectureEtatSaisieRequest(bool valider, bool annuler, string saisie) {
            this.valider = valider;
            this.annuler = annuler;
            this.saisie = saisie;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureEtatSaisieResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureEtatSaisieResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureEtatSaisieResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool valider;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public bool annuler;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string saisie;
        
        public LectureEtatSaisieResponse() {
        }
        
        public LectureEtatSaisieResponse(bool LectureEtatSaisieResult, bool valider, bool annuler, string saisie) {
            this.LectureEtatSaisieResult = LectureEtatSaisieResult;
            this.valider = valider;
            this.annuler = annuler;
            this.saisie = saisie;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureTouche", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureToucheRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public byte touche;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool effacer;
        
        public LectureToucheRequest() {
        }
        
        public LectureToucheRequest(byte touche, bool effacer) {
            this.touche = touche;
            this.effacer = effacer;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureToucheResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureToucheResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureToucheResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public byte touche;
        
        public LectureToucheResponse() {
        }
        
        public LectureToucheResponse(bool LectureToucheResult, byte touche) {
            this.LectureToucheResult = LectureToucheResult;
            this.touche = touche;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureCaptureEcran", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureCaptureEcranRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public global::System.Drawing.Bitmap CaptureEcran;
        
        public LectureCaptureEcranRequest() {
        }
        
        public LectureCaptureEcranRequest(global::System.Drawing.Bitmap CaptureEcran) {
            this.CaptureEcran = CaptureEcran;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureCaptureEcranResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureCaptureEcranResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureCaptureEcranResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public global::System.Drawing.Bitmap CaptureEcran;
        
        public LectureCaptureEcranResponse() {
        }
        
        public LectureCaptureEcranResponse(bool LectureCaptureEcranResult, global::System.Drawing.Bitmap CaptureEcran) {
            this.LectureCaptureEcranResult = LectureCaptureEcranResult;
            this.CaptureEcran = CaptureEcran;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureDefautImprimante", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureDefautImprimanteRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool defaut;
        
        public LectureDefautImprimanteRequest() {
        }
        
        public LectureDefautImprimanteRequest(bool defaut) {
            this.defaut = defaut;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureDefautImprimanteResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureDefautImprimanteResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureDefautImprimanteResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool defaut;
        
        public LectureDefautImprimanteResponse() {
        }
        
        public LectureDefautImprimanteResponse(bool LectureDefautImprimanteResult, bool defaut) {
            this.LectureDefautImprimanteResult = LectureDefautImprimanteResult;
            this.defaut = defaut;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureRelaisSortie", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureRelaisSortieRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int noRelais;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool actif;
        
        public LectureRelaisSortieRequest() {
        }
        
        public LectureRelaisSortieRequest(int noRelais, bool actif) {
            this.noRelais = noRelais;
            this.actif = actif;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureRelaisSortieResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureRelaisSortieResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureRelaisSortieResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool actif;
        
        public LectureRelaisSortieResponse() {
        }
        
        public LectureRelaisSortieResponse(bool LectureRelaisSortieResult, bool actif) {
            this.LectureRelaisSortieResult = LectureRelaisSortieResult;
            this.actif = actif;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureRelaisEntree", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureRelaisEntreeRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int noRelais;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool actif;
        
        public LectureRelaisEntreeRequest() {
        }
        
        public LectureRelaisEntreeRequest(int noRelais, bool actif) {
            this.noRelais = noRelais;
            this.actif = actif;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="LectureRelaisEntreeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LectureRelaisEntreeResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool LectureRelaisEntreeResult;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool actif;
        
        public LectureRelaisEntreeResponse() {
        }
        
        public LectureRelaisEntreeResponse(bool LectureRelaisEntreeResult, bool actif) {
            this.LectureRelaisEntreeResult = LectureRelaisEntreeResult;
            this.actif = actif;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DivaServiceCommunicationClient : System.ServiceModel.ClientBase<IDivaServiceCommunication>, IDivaServiceCommunication {
        
        public DivaServiceCommunicationClient() {
        }
        
        public DivaServiceCommunicationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DivaServiceCommunicationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DivaServiceCommunicationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DivaServiceCommunicationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool AuthentificationClientWCF(string nomClient) {
            return base.Channel.AuthentificationClientWCF(nomClient);
        }
        
        public System.Threading.Tasks.Task<bool> AuthentificationClientWCFAsync(string nomClient) {
            return base.Channel.AuthentificationClientWCFAsync(nomClient);
        }
        
        public bool AfficheMessage(int noLigne, string message) {
            return base.Channel.AfficheMessage(noLigne, message);
        }
        
        public System.Threading.Tasks.Task<bool> AfficheMessageAsync(int noLigne, string message) {
            return base.Channel.AfficheMessageAsync(noLigne, message);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureMessageAfficheResponse IDivaServiceCommunication.LectureMessageAffiche(LectureMessageAfficheRequest request) {
            return base.Channel.LectureMessageAffiche(request);
        }
        
        public bool LectureMessageAffiche(ref string lignePoids, ref string ligne1, ref string ligne2) {
            LectureMessageAfficheRequest inValue = new LectureMessageAfficheRequest();
            inValue.lignePoids = lignePoids;
            inValue.ligne1 = ligne1;
            inValue.ligne2 = ligne2;
            LectureMessageAfficheResponse retVal = ((IDivaServiceCommunication)(this)).LectureMessageAffiche(inValue);
            lignePoids = retVal.lignePoids;
            ligne1 = retVal.ligne1;
            ligne2 = retVal.ligne2;
            return retVal.LectureMessageAfficheResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureMessageAfficheResponse> LectureMessageAfficheAsync(LectureMessageAfficheRequest request) {
            return base.Channel.LectureMessageAfficheAsync(request);
        }
        
        public bool EffaceBadge() {
            return base.Channel.EffaceBadge();
        }
        
        public global::System.Threading.Tasks.Task<bool> EffaceBadgeAsync() {
            return base.Channel.EffaceBadgeAsync();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureBadgeResponse IDivaServiceCommunication.LectureBadge(LectureBadgeRequest request) {
            return base.Channel.LectureBadge(request);
        }
        
        public bool LectureBadge(ref string codeBadge) {
            LectureBadgeRequest inValue = new LectureBadgeRequest();
            inValue.codeBadge = codeBadge;
            LectureBadgeResponse retVal = ((IDivaServiceCommunication)(this)).LectureBadge(inValue);
            codeBadge = retVal.codeBadge;
            return retVal.LectureBadgeResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureBadgeResponse> LectureBadgeAsync(LectureBadgeRequest request) {
            return base.Channel.LectureBadgeAsync(request);
        }
        
        public bool ImpressionTexte(string texte, bool finLigne) {
            return base.Channel.ImpressionTexte(texte, finLigne);
        }
        
        public global::System.Threading.Tasks.Task<bool> ImpressionTexteAsync(string texte, bool finLigne) {
            return base.Channel.ImpressionTexteAsync(texte, finLigne);
        }
        
        public bool ImpressionTableau(byte[] tableau, int longueur) {
            return base.Channel.ImpressionTableau(tableau, longueur);
        }
        
        public global::System.Threading.Tasks.Task<bool> ImpressionTableauAsync(byte[] tableau, int longueur) {
            return base.Channel.ImpressionTableauAsync(tableau, longueur);
        }
        
        public bool ImpressionSautLigne(int nbLignes) {
            return base.Channel.ImpressionSautLigne(nbLignes);
        }
        
        public global::System.Threading.Tasks.Task<bool> ImpressionSautLigneAsync(int nbLignes) {
            return base.Channel.ImpressionSautLigneAsync(nbLignes);
        }
        
        public bool ImpressionDecoupePapier(bool partielle) {
            return base.Channel.ImpressionDecoupePapier(partielle);
        }
        
        public global::System.Threading.Tasks.Task<bool> ImpressionDecoupePapierAsync(bool partielle) {
            return base.Channel.ImpressionDecoupePapierAsync(partielle);
        }
        
        public bool AnnuleSaisie() {
            return base.Channel.AnnuleSaisie();
        }
        
        public global::System.Threading.Tasks.Task<bool> AnnuleSaisieAsync() {
            return base.Channel.AnnuleSaisieAsync();
        }
        
        public bool LanceSaisie(bool numerique, int nbCaracteresMax) {
            return base.Channel.LanceSaisie(numerique, nbCaracteresMax);
        }
        
        public global::System.Threading.Tasks.Task<bool> LanceSaisieAsync(bool numerique, int nbCaracteresMax) {
            return base.Channel.LanceSaisieAsync(numerique, nbCaracteresMax);
        }
        
        public bool LanceSaisieListe(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee) {
            return base.Channel.LanceSaisieListe(liste, avecSaisieIntuitive, valeurPreRenseignee);
        }
        
        public global::System.Threading.Tasks.Task<bool> LanceSaisieListeAsync(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee) {
            return base.Channel.LanceSaisieListeAsync(liste, avecSaisieIntuitive, valeurPreRenseignee);
        }
        
        public bool LanceSaisieBoutons(DataListeBoutonImage liste) {
            return base.Channel.LanceSaisieBoutons(liste);
        }
        
        public global::System.Threading.Tasks.Task<bool> LanceSaisieBoutonsAsync(DataListeBoutonImage liste) {
            return base.Channel.LanceSaisieBoutonsAsync(liste);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureEtatSaisieEnCoursResponse IDivaServiceCommunication.LectureEtatSaisieEnCours(LectureEtatSaisieEnCoursRequest request) {
            return base.Channel.LectureEtatSaisieEnCours(request);
        }
        
        public bool LectureEtatSaisieEnCours(ref bool enCours) {
            LectureEtatSaisieEnCoursRequest inValue = new LectureEtatSaisieEnCoursRequest();
            inValue.enCours = enCours;
            LectureEtatSaisieEnCoursResponse retVal = ((IDivaServiceCommunication)(this)).LectureEtatSaisieEnCours(inValue);
            enCours = retVal.enCours;
            return retVal.LectureEtatSaisieEnCoursResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureEtatSaisieEnCoursResponse> LectureEtatSaisieEnCoursAsync(LectureEtatSaisieEnCoursRequest request) {
            return base.Channel.LectureEtatSaisieEnCoursAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureEtatSaisieResponse IDivaServiceCommunication.LectureEtatSaisie(LectureEtatSaisieRequest request) {
            return base.Channel.LectureEtatSaisie(request);
        }
        
        public bool LectureEtatSaisie(ref bool valider, ref bool annuler, ref string saisie) {
            LectureEtatSaisieRequest inValue = new LectureEtatSaisieRequest();
            inValue.valider = valider;
            inValue.annuler = annuler;
            inValue.saisie = saisie;
            LectureEtatSaisieResponse retVal = ((IDivaServiceCommunication)(this)).LectureEtatSaisie(inValue);
            valider = retVal.valider;
            annuler = retVal.annuler;
            saisie = retVal.saisie;
            return retVal.LectureEtatSaisieResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureEtatSaisieResponse> LectureEtatSaisieAsync(LectureEtatSaisieRequest request) {
            return base.Channel.LectureEtatSaisieAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureToucheResponse IDivaServiceCommunication.LectureTouche(LectureToucheRequest request) {
            return base.Channel.LectureTouche(request);
        }
        
        public bool LectureTouche(ref byte touche, bool effacer) {
            LectureToucheRequest inValue = new LectureToucheRequest();
            inValue.touche = touche;
            inValue.effacer = effacer;
            LectureToucheResponse retVal = ((IDivaServiceCommunication)(this)).LectureTouche(inValue);
            touche = retVal.touche;
            return retVal.LectureToucheResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureToucheResponse> LectureToucheAsync(LectureToucheRequest request) {
            return base.Channel.LectureToucheAsync(request);
        }
        
        public bool TestLiaison() {
            return base.Channel.TestLiaison();
        }
        
        public global::System.Threading.Tasks.Task<bool> TestLiaisonAsync() {
            return base.Channel.TestLiaisonAsync();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureCaptureEcranResponse IDivaServiceCommunication.LectureCaptureEcran(LectureCaptureEcranRequest request) {
            return base.Channel.LectureCaptureEcran(request);
        }
        
        public bool LectureCaptureEcran(ref global::System.Drawing.Bitmap CaptureEcran) {
            LectureCaptureEcranRequest inValue = new LectureCaptureEcranRequest();
            inValue.CaptureEcran = CaptureEcran;
            LectureCaptureEcranResponse retVal = ((IDivaServiceCommunication)(this)).LectureCaptureEcran(inValue);
            CaptureEcran = retVal.CaptureEcran;
            return retVal.LectureCaptureEcranResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureCaptureEcranResponse> LectureCaptureEcranAsync(LectureCaptureEcranRequest request) {
            return base.Channel.LectureCaptureEcranAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureDefautImprimanteResponse IDivaServiceCommunication.LectureDefautImprimante(LectureDefautImprimanteRequest request) {
            return base.Channel.LectureDefautImprimante(request);
        }
        
        public bool LectureDefautImprimante(ref bool defaut) {
            LectureDefautImprimanteRequest inValue = new LectureDefautImprimanteRequest();
            inValue.defaut = defaut;
            LectureDefautImprimanteResponse retVal = ((IDivaServiceCommunication)(this)).LectureDefautImprimante(inValue);
            defaut = retVal.defaut;
            return retVal.LectureDefautImprimanteResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureDefautImprimanteResponse> LectureDefautImprimanteAsync(LectureDefautImprimanteRequest request) {
            return base.Channel.LectureDefautImprimanteAsync(request);
        }
        
        public bool EcritureRelaisSortie(int noRelais, bool actif) {
            return base.Channel.EcritureRelaisSortie(noRelais, actif);
        }
        
        public global::System.Threading.Tasks.Task<bool> EcritureRelaisSortieAsync(int noRelais, bool actif) {
            return base.Channel.EcritureRelaisSortieAsync(noRelais, actif);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureRelaisSortieResponse IDivaServiceCommunication.LectureRelaisSortie(LectureRelaisSortieRequest request) {
            return base.Channel.LectureRelaisSortie(request);
        }
        
        public bool LectureRelaisSortie(int noRelais, ref bool actif) {
            LectureRelaisSortieRequest inValue = new LectureRelaisSortieRequest();
            inValue.noRelais = noRelais;
            inValue.actif = actif;
            LectureRelaisSortieResponse retVal = ((IDivaServiceCommunication)(this)).LectureRelaisSortie(inValue);
            actif = retVal.actif;
            return retVal.LectureRelaisSortieResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureRelaisSortieResponse> LectureRelaisSortieAsync(LectureRelaisSortieRequest request) {
            return base.Channel.LectureRelaisSortieAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        LectureRelaisEntreeResponse IDivaServiceCommunication.LectureRelaisEntree(LectureRelaisEntreeRequest request) {
            return base.Channel.LectureRelaisEntree(request);
        }
        
        public bool LectureRelaisEntree(int noRelais, ref bool actif) {
            LectureRelaisEntreeRequest inValue = new LectureRelaisEntreeRequest();
            inValue.noRelais = noRelais;
            inValue.actif = actif;
            LectureRelaisEntreeResponse retVal = ((IDivaServiceCommunication)(this)).LectureRelaisEntree(inValue);
            actif = retVal.actif;
            return retVal.LectureRelaisEntreeResult;
        }
        
        public global::System.Threading.Tasks.Task<LectureRelaisEntreeResponse> LectureRelaisEntreeAsync(LectureRelaisEntreeRequest request) {
            return base.Channel.LectureRelaisEntreeAsync(request);
        }
    }
}
