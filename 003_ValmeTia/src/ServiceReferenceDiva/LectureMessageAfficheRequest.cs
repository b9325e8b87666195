namespace ValmeTia.ServiceReferenceDiva {


    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LectureMessageAffiche", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class LectureMessageAfficheRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string lignePoids;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string ligne1;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string ligne2;
        
        public LectureMessageAfficheRequest() {
        }
        
        public LectureMessageAfficheRequest(string lignePoids, string ligne1, string ligne2) {
            this.lignePoids = lignePoids;
            this.ligne1 = ligne1;
            this.ligne2 = ligne2;
        }
    }
}
