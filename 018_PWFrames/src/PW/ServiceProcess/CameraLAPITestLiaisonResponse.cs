namespace PW.ServiceProcess {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CameraLAPITestLiaisonResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CameraLAPITestLiaisonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool CameraLAPITestLiaisonResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool ErreurCommunication;
        
        public CameraLAPITestLiaisonResponse() {
        }
        
        public CameraLAPITestLiaisonResponse(bool CameraLAPITestLiaisonResult, bool ErreurCommunication) {
            this.CameraLAPITestLiaisonResult = CameraLAPITestLiaisonResult;
            this.ErreurCommunication = ErreurCommunication;
        }
    }
}
