using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace PW.ServiceProcess
{
    #region class PointAccesReservationRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "PointAccesReservation", WrapperNamespace = "http://tempuri.org/")]
    public class PointAccesReservationRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public TimeSpan Duree;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public int IdReservation;

        public PointAccesReservationRequest()
        {
        }

        public PointAccesReservationRequest(int Id, TimeSpan Duree, int IdReservation)
        {
            this.Id = Id;
            this.Duree = Duree;
            this.IdReservation = IdReservation;
        }
    }

    #endregion

    #region class PointAccesReservationResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "PointAccesReservationResponse", WrapperNamespace = "http://tempuri.org/")]
    public class PointAccesReservationResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PointAccesReservationResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int IdReservation;

        public PointAccesReservationResponse()
        {
        }

        public PointAccesReservationResponse(bool PointAccesReservationResult, int IdReservation)
        {
            this.PointAccesReservationResult = PointAccesReservationResult;
            this.IdReservation = IdReservation;
        }
    }

    #endregion

    #region class PointAccesLectureRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "PointAccesLecture", WrapperNamespace = "http://tempuri.org/")]
    public class PointAccesLectureRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataPointAcces DataPointAcces;

        public PointAccesLectureRequest()
        {
        }

        public PointAccesLectureRequest(int Id, DataPointAcces DataPointAcces)
        {
            this.Id = Id;
            this.DataPointAcces = DataPointAcces;
        }
    }

    #endregion

    #region class PointAccesLectureResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "PointAccesLectureResponse", WrapperNamespace = "http://tempuri.org/")]
    public class PointAccesLectureResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PointAccesLectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataPointAcces DataPointAcces;

        public PointAccesLectureResponse()
        {
        }

        public PointAccesLectureResponse(bool PointAccesLectureResult, DataPointAcces DataPointAcces)
        {
            this.PointAccesLectureResult = PointAccesLectureResult;
            this.DataPointAcces = DataPointAcces;
        }
    }

    #endregion

    #region class IndicateurTestLiaisonRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurTestLiaison", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;

        public IndicateurTestLiaisonRequest()
        {
        }

        public IndicateurTestLiaisonRequest(int Id, bool ErreurCommunication)
        {
            this.Id = Id;
            this.ErreurCommunication = ErreurCommunication;
        }
    }

    #endregion

    #region class IndicateurTestLiaisonResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;

        public IndicateurTestLiaisonResponse()
        {
        }

        public IndicateurTestLiaisonResponse(bool IndicateurTestLiaisonResult, bool ErreurCommunication)
        {
            this.IndicateurTestLiaisonResult = IndicateurTestLiaisonResult;
            this.ErreurCommunication = ErreurCommunication;
        }
    }

    #endregion

    #region class IndicateurLectureRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLecture", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurLectureRequest()
        {
        }

        public IndicateurLectureRequest(int Id, DataIndicateur DataIndicateur)
        {
            this.Id = Id;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurLectureResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurLectureResponse()
        {
        }

        public IndicateurLectureResponse(bool IndicateurLectureResult, DataIndicateur DataIndicateur)
        {
            this.IndicateurLectureResult = IndicateurLectureResult;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurPoidsVoleeRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurPoidsVolee", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurPoidsVoleeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurPoidsVoleeRequest()
        {
        }

        public IndicateurPoidsVoleeRequest(int Id, DataIndicateur DataIndicateur)
        {
            this.Id = Id;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurPoidsVoleeResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurPoidsVoleeResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurPoidsVoleeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurPoidsVoleeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurPoidsVoleeResponse()
        {
        }

        public IndicateurPoidsVoleeResponse(bool IndicateurPoidsVoleeResult, DataIndicateur DataIndicateur)
        {
            this.IndicateurPoidsVoleeResult = IndicateurPoidsVoleeResult;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurPoidsImmobiliteRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurPoidsImmobilite", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurPoidsImmobiliteRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurPoidsImmobiliteRequest()
        {
        }

        public IndicateurPoidsImmobiliteRequest(int Id, DataIndicateur DataIndicateur)
        {
            this.Id = Id;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurPoidsImmobiliteResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurPoidsImmobiliteResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurPoidsImmobiliteResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurPoidsImmobiliteResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataIndicateur DataIndicateur;

        public IndicateurPoidsImmobiliteResponse()
        {
        }

        public IndicateurPoidsImmobiliteResponse(bool IndicateurPoidsImmobiliteResult, DataIndicateur DataIndicateur)
        {
            this.IndicateurPoidsImmobiliteResult = IndicateurPoidsImmobiliteResult;
            this.DataIndicateur = DataIndicateur;
        }
    }

    #endregion

    #region class IndicateurLectureSeuilBasRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureSeuilBas", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureSeuilBasRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public decimal SeuilBas;

        public IndicateurLectureSeuilBasRequest()
        {
        }

        public IndicateurLectureSeuilBasRequest(int Id, decimal SeuilBas)
        {
            this.Id = Id;
            this.SeuilBas = SeuilBas;
        }
    }

    #endregion

    #region class IndicateurLectureSeuilBasResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureSeuilBasResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureSeuilBasResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureSeuilBasResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public decimal SeuilBas;

        public IndicateurLectureSeuilBasResponse()
        {
        }

        public IndicateurLectureSeuilBasResponse(bool IndicateurLectureSeuilBasResult, decimal SeuilBas)
        {
            this.IndicateurLectureSeuilBasResult = IndicateurLectureSeuilBasResult;
            this.SeuilBas = SeuilBas;
        }
    }

    #endregion

    #region class IndicateurLectureRelaisEntreeRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureRelaisEntree", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureRelaisEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;

        public IndicateurLectureRelaisEntreeRequest()
        {
        }

        public IndicateurLectureRelaisEntreeRequest(int Id, int NoRelais, bool Actif)
        {
            this.Id = Id;
            this.NoRelais = NoRelais;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class IndicateurLectureRelaisEntreeResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureRelaisEntreeResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureRelaisEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureRelaisEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;

        public IndicateurLectureRelaisEntreeResponse()
        {
        }

        public IndicateurLectureRelaisEntreeResponse(bool IndicateurLectureRelaisEntreeResult, bool Actif)
        {
            this.IndicateurLectureRelaisEntreeResult = IndicateurLectureRelaisEntreeResult;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class IndicateurLectureRelaisSortieRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureRelaisSortie", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureRelaisSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;

        public IndicateurLectureRelaisSortieRequest()
        {
        }

        public IndicateurLectureRelaisSortieRequest(int Id, int NoRelais, bool Actif)
        {
            this.Id = Id;
            this.NoRelais = NoRelais;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class IndicateurLectureRelaisSortieResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureRelaisSortieResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureRelaisSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureRelaisSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;

        public IndicateurLectureRelaisSortieResponse()
        {
        }

        public IndicateurLectureRelaisSortieResponse(bool IndicateurLectureRelaisSortieResult, bool Actif)
        {
            this.IndicateurLectureRelaisSortieResult = IndicateurLectureRelaisSortieResult;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class IndicateurLectureEtatBarriereRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatBarriere", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatBarriereRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatBarriereRequest()
        {
        }

        public IndicateurLectureEtatBarriereRequest(int Id, int etat)
        {
            this.Id = Id;
            this.etat = etat;
        }
    }

    #endregion

    #region class IndicateurLectureEtatBarriereResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatBarriereResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatBarriereResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureEtatBarriereResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatBarriereResponse()
        {
        }

        public IndicateurLectureEtatBarriereResponse(bool IndicateurLectureEtatBarriereResult, int etat)
        {
            this.IndicateurLectureEtatBarriereResult = IndicateurLectureEtatBarriereResult;
            this.etat = etat;
        }
    }

    #endregion

    #region class IndicateurLectureEtatFeuEntreeRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatFeuEntree", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatFeuEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatFeuEntreeRequest()
        {
        }

        public IndicateurLectureEtatFeuEntreeRequest(int Id, int etat)
        {
            this.Id = Id;
            this.etat = etat;
        }
    }

    #endregion

    #region class IndicateurLectureEtatFeuEntreeResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatFeuEntreeResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatFeuEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureEtatFeuEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatFeuEntreeResponse()
        {
        }

        public IndicateurLectureEtatFeuEntreeResponse(bool IndicateurLectureEtatFeuEntreeResult, int etat)
        {
            this.IndicateurLectureEtatFeuEntreeResult = IndicateurLectureEtatFeuEntreeResult;
            this.etat = etat;
        }
    }

    #endregion

    #region class IndicateurLectureEtatFeuSortieRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatFeuSortie", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatFeuSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatFeuSortieRequest()
        {
        }

        public IndicateurLectureEtatFeuSortieRequest(int Id, int etat)
        {
            this.Id = Id;
            this.etat = etat;
        }
    }

    #endregion

    #region class IndicateurLectureEtatFeuSortieResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "IndicateurLectureEtatFeuSortieResponse", WrapperNamespace = "http://tempuri.org/")]
    public class IndicateurLectureEtatFeuSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool IndicateurLectureEtatFeuSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public IndicateurLectureEtatFeuSortieResponse()
        {
        }

        public IndicateurLectureEtatFeuSortieResponse(bool IndicateurLectureEtatFeuSortieResult, int etat)
        {
            this.IndicateurLectureEtatFeuSortieResult = IndicateurLectureEtatFeuSortieResult;
            this.etat = etat;
        }
    }

    #endregion

    #region class BorneTestLiaisonRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneTestLiaison", WrapperNamespace = "http://tempuri.org/")]
    public class BorneTestLiaisonRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;

        public BorneTestLiaisonRequest()
        {
        }

        public BorneTestLiaisonRequest(int Id, bool ErreurCommunication)
        {
            this.Id = Id;
            this.ErreurCommunication = ErreurCommunication;
        }
    }

    #endregion

    #region class BorneTestLiaisonResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneTestLiaisonResponse", WrapperNamespace = "http://tempuri.org/")]
    public class BorneTestLiaisonResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneTestLiaisonResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool ErreurCommunication;

        public BorneTestLiaisonResponse()
        {
        }

        public BorneTestLiaisonResponse(bool BorneTestLiaisonResult, bool ErreurCommunication)
        {
            this.BorneTestLiaisonResult = BorneTestLiaisonResult;
            this.ErreurCommunication = ErreurCommunication;
        }
    }

    #endregion

    #region class BorneLectureRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLecture", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataBorne DataBorne;

        public BorneLectureRequest()
        {
        }

        public BorneLectureRequest(int Id, DataBorne DataBorne)
        {
            this.Id = Id;
            this.DataBorne = DataBorne;
        }
    }

    #endregion

    #region class BorneLectureResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureResponse", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public DataBorne DataBorne;

        public BorneLectureResponse()
        {
        }

        public BorneLectureResponse(bool BorneLectureResult, DataBorne DataBorne)
        {
            this.BorneLectureResult = BorneLectureResult;
            this.DataBorne = DataBorne;
        }
    }

    #endregion

    #region class BorneLectureRelaisEntreeRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureRelaisEntree", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureRelaisEntreeRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;

        public BorneLectureRelaisEntreeRequest()
        {
        }

        public BorneLectureRelaisEntreeRequest(int Id, int NoRelais, bool Actif)
        {
            this.Id = Id;
            this.NoRelais = NoRelais;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class BorneLectureRelaisEntreeResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureRelaisEntreeResponse", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureRelaisEntreeResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureRelaisEntreeResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;

        public BorneLectureRelaisEntreeResponse()
        {
        }

        public BorneLectureRelaisEntreeResponse(bool BorneLectureRelaisEntreeResult, bool Actif)
        {
            this.BorneLectureRelaisEntreeResult = BorneLectureRelaisEntreeResult;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class BorneLectureRelaisSortieRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureRelaisSortie", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureRelaisSortieRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int NoRelais;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public bool Actif;

        public BorneLectureRelaisSortieRequest()
        {
        }

        public BorneLectureRelaisSortieRequest(int Id, int NoRelais, bool Actif)
        {
            this.Id = Id;
            this.NoRelais = NoRelais;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class BorneLectureRelaisSortieResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureRelaisSortieResponse", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureRelaisSortieResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureRelaisSortieResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public bool Actif;

        public BorneLectureRelaisSortieResponse()
        {
        }

        public BorneLectureRelaisSortieResponse(bool BorneLectureRelaisSortieResult, bool Actif)
        {
            this.BorneLectureRelaisSortieResult = BorneLectureRelaisSortieResult;
            this.Actif = Actif;
        }
    }

    #endregion

    #region class BorneLectureEtatBarriereRequest

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureEtatBarriere", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureEtatBarriereRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int Id;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public BorneLectureEtatBarriereRequest()
        {
        }

        public BorneLectureEtatBarriereRequest(int Id, int etat)
        {
            this.Id = Id;
            this.etat = etat;
        }
    }

    #endregion

    #region class BorneLectureEtatBarriereResponse

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped = true, WrapperName = "BorneLectureEtatBarriereResponse", WrapperNamespace = "http://tempuri.org/")]
    public class BorneLectureEtatBarriereResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public bool BorneLectureEtatBarriereResult;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int etat;

        public BorneLectureEtatBarriereResponse()
        {
        }

        public BorneLectureEtatBarriereResponse(bool BorneLectureEtatBarriereResult, int etat)
        {
            this.BorneLectureEtatBarriereResult = BorneLectureEtatBarriereResult;
            this.etat = etat;
        }
    }

    #endregion
}
