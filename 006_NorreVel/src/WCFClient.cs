using System;
using System.ServiceModel;
using System.Transactions;

namespace NorreVel
{
    /// <summary>
    /// Liaison vers un service WCF (net.tcp) : les opérations du contrat T sont appelées par leur nom
    /// </summary>
    public class WCFClient<T> : Liaison where T : class
    {
        private readonly ChannelFactory<T> fabrique;
        private T canal;

        public WCFClient(EndpointAddress adresse)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            fabrique = new ChannelFactory<T>(binding, adresse);
            timeout = (int)binding.SendTimeout.TotalMilliseconds;
        }

        public override bool connexion()
        {
            deconnexion();
            Transaction ambiante = Transaction.Current;
            try
            {
                canal = fabrique.CreateChannel();
                ((ICommunicationObject)canal).Open();
                return true;
            }
            catch (Exception)
            {
                deconnexion();
                return false;
            }
            finally
            {
                // sous Mono, l'ouverture d'une fabrique net.tcp laisse sa propre transaction comme transaction ambiante du thread :
                // la base ouverte ensuite sur ce thread s'y enrôlerait et garderait son verrou
                Transaction.Current = ambiante;
            }
        }

        public override bool deconnexion()
        {
            if (canal == null)
                return false;
            try
            {
                ((ICommunicationObject)canal).Abort();
            }
            catch (Exception)
            {
            }
            canal = null;
            return true;
        }

        public override bool connexionOuverte()
        {
            return canal != null && ((ICommunicationObject)canal).State == CommunicationState.Opened;
        }

        /// <summary>
        /// Appelle l'opération du service ; result reçoit sa valeur de retour
        /// </summary>
        public bool execute(string operation, ref object result, object[] args)
        {
            try
            {
                if (!connexionOuverte() && !connexion())
                    return false;
                result = typeof(T).GetMethod(operation).Invoke(canal, args);
                return true;
            }
            catch (Exception)
            {
                deconnexion();
                return false;
            }
        }
    }
}
