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
}
