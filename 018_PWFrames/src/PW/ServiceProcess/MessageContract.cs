using System;
using System.ServiceModel;

namespace PW.ServiceProcess
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "CameraLAPILecture", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CameraLAPILectureRequest
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataCameraLAPI DataCameraLAPI;

        public CameraLAPILectureRequest()
        {
        }

        public CameraLAPILectureRequest(int Id, PW.ServiceProcess.DataCameraLAPI DataCameraLAPI)
        {
            this.Id = Id;
            this.DataCameraLAPI = DataCameraLAPI;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "CameraLAPILectureResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CameraLAPILectureResponse
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool CameraLAPILectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataCameraLAPI DataCameraLAPI;

        public CameraLAPILectureResponse()
        {
        }

        public CameraLAPILectureResponse(bool CameraLAPILectureResult, PW.ServiceProcess.DataCameraLAPI DataCameraLAPI)
        {
            this.CameraLAPILectureResult = CameraLAPILectureResult;
            this.DataCameraLAPI = DataCameraLAPI;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "PontReservation", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PontReservationRequest
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public System.TimeSpan Duree;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public int IdReservation;

        public PontReservationRequest()
        {
        }

        public PontReservationRequest(int Id, System.TimeSpan Duree, int IdReservation)
        {
            this.Id = Id;
            this.Duree = Duree;
            this.IdReservation = IdReservation;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "PontReservationResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PontReservationResponse
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PontReservationResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int IdReservation;

        public PontReservationResponse()
        {
        }

        public PontReservationResponse(bool PontReservationResult, int IdReservation)
        {
            this.PontReservationResult = PontReservationResult;
            this.IdReservation = IdReservation;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "PontLecture", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PontLectureRequest
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataPont DataPont;

        public PontLectureRequest()
        {
        }

        public PontLectureRequest(int Id, PW.ServiceProcess.DataPont DataPont)
        {
            this.Id = Id;
            this.DataPont = DataPont;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "PontLectureResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PontLectureResponse
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PontLectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataPont DataPont;

        public PontLectureResponse()
        {
        }

        public PontLectureResponse(bool PontLectureResult, PW.ServiceProcess.DataPont DataPont)
        {
            this.PontLectureResult = PontLectureResult;
            this.DataPont = DataPont;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereTestLiaison", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BarriereTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereLecturePosition", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereLecturePositionRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int position;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereLecturePositionResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereLecturePositionResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BarriereLecturePositionResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int position;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereLectureEtat", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereLectureEtatRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BarriereLectureEtatResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BarriereLectureEtatResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BarriereLectureEtatResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BorneLectureEtatFeuEntree", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BorneLectureEtatFeuEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BorneLectureEtatFeuEntreeResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BorneLectureEtatFeuEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureEtatFeuEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BorneLectureEtatFeuSortie", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BorneLectureEtatFeuSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "BorneLectureEtatFeuSortieResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class BorneLectureEtatFeuSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureEtatFeuSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "CameraLAPITestLiaison", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CameraLAPITestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteTestLiaison", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool DetecteurRadioactiviteTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteLecture", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteLectureRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteLectureResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteLectureResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool DetecteurRadioactiviteLectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteLectureMesure", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteLectureMesureRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DetecteurRadioactiviteLectureMesureResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DetecteurRadioactiviteLectureMesureResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool DetecteurRadioactiviteLectureMesureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public PW.ServiceProcess.DataDetecteurRadioactivite DataDetecteurRadioactivite;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESTestLiaison", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLecturePosition", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLecturePositionRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int position;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLecturePositionResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLecturePositionResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLecturePositionResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int position;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatBarriere", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatBarriereRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatBarriereResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatBarriereResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLectureEtatBarriereResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatFeuEntree", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatFeuEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatFeuEntreeResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatFeuEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLectureEtatFeuEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatFeuSortie", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatFeuSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureEtatFeuSortieResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureEtatFeuSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLectureEtatFeuSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureRelaisEntree", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureRelaisEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureRelaisEntreeResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureRelaisEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLectureRelaisEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureRelaisSortie", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureRelaisSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ModuleESLectureRelaisSortieResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ModuleESLectureRelaisSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ModuleESLectureRelaisSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "TagRFIDTestLiaison", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class TagRFIDTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "TagRFIDTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class TagRFIDTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool TagRFIDTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;
    }
}
