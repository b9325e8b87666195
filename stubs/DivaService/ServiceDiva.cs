// Stand-in for the Diva kiosk's WCF service (IDivaServiceCommunication, net.tcp, NetTcpBinding(SecurityMode.None)),
// hosted at net.tcp://<ip>:<port>/DivaServiceCommunication/ServiceDiva as VelvaVo's Liaison.cs addresses it.
// The kiosk's state (display lines, badge, key, entry, relays, printer) is kept in memory; the methods
// PresenteBadge, AppuieTouche, Saisit and ActiveEntree play the person or the wiring at the kiosk.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using ValmeTia.ServiceReferenceDiva;

namespace DivaService
{
    /// <summary>
    /// One instance of this class is the WCF service object, and its calls may run at once, so the
    /// kiosk state is read and written under the single lock object. A test sets a badge, key,
    /// input relay or typed entry, and the client reads it back through the contract methods, which
    /// take 1-based line and relay numbers. Printed text builds up in Papier until a paper cut
    /// moves it into Tickets, and while DefautImprimante is set both printing and cutting return
    /// false. Each LanceSaisie form clears the previous entry and opens a new one, which Saisit or
    /// AnnuleSaisie then closes for LectureEtatSaisie to report. Each Async method returns the
    /// synchronous result as an already-completed task.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServiceDiva : IDivaServiceCommunication, IDisposable
    {
        public const int NbLignes = 4;
        public const int NbRelais = 4;

        public readonly string[] Lignes = Enumerable.Repeat("", NbLignes).ToArray();
        public readonly bool[] RelaisSorties = new bool[NbRelais];
        public readonly bool[] RelaisEntrees = new bool[NbRelais];
        public string CodeBadge = "";
        public byte Touche;
        public string ClientAuthentifie;
        public bool DefautImprimante;
        public readonly StringBuilder Papier = new StringBuilder();
        public readonly List<string> Tickets = new List<string>();
        public bool SaisieEnCours, Valider, Annuler, SaisieNumerique;
        public int NbCaracteresMax;
        public string Saisie = "";
        public string[] ListeSaisie;
        public Tuple<string, byte[]>[] Boutons;

        public int Port { get; }
        private readonly ServiceHost hote;
        private readonly object verrou = new object();

        /// <summary>Héberge le service sur net.tcp://ip:port/DivaServiceCommunication/ServiceDiva (port 0 : un port libre)</summary>
        public ServiceDiva(string ip = "127.0.0.1", int port = 0)
        {
            if (port == 0)
            {
                TcpListener libre = new TcpListener(IPAddress.Parse(ip), 0);
                libre.Start();
                port = ((IPEndPoint)libre.LocalEndpoint).Port;
                libre.Stop();
            }
            Port = port;
            Transaction ambiante = Transaction.Current; // Mono's net.tcp listener leaves its own transaction as the thread's ambient one
            hote = new ServiceHost(this);
            hote.AddServiceEndpoint(typeof(IDivaServiceCommunication), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + ip + ":" + port + "/DivaServiceCommunication/ServiceDiva");
            hote.Open();
            Transaction.Current = ambiante;
        }

        #region la personne et le câblage à la borne

        public void PresenteBadge(string code) { lock (verrou) CodeBadge = code; }

        public void AppuieTouche(byte touche) { lock (verrou) Touche = touche; }

        public void ActiveEntree(int noRelais, bool actif) { lock (verrou) RelaisEntrees[noRelais - 1] = actif; }

        /// <summary>Tape une valeur dans la saisie en cours puis valide (ou annule)</summary>
        public void Saisit(string valeur, bool valider)
        {
            lock (verrou)
            {
                if (!SaisieEnCours) return;
                if (SaisieNumerique && !valeur.All(c => char.IsDigit(c) || c == '.' || c == ',')) return;
                Saisie = NbCaracteresMax > 0 && valeur.Length > NbCaracteresMax ? valeur.Substring(0, NbCaracteresMax) : valeur;
                Valider = valider;
                Annuler = !valider;
                SaisieEnCours = false;
            }
        }

        #endregion

        #region IDivaServiceCommunication

        public bool AuthentificationClientWCF(string nomClient) { lock (verrou) ClientAuthentifie = nomClient; return true; }

        public bool AfficheMessage(int noLigne, string message)
        {
            if (noLigne < 1 || noLigne > NbLignes) return false;
            lock (verrou) Lignes[noLigne - 1] = message ?? "";
            return true;
        }

        public LectureMessageAfficheResponse LectureMessageAffiche(LectureMessageAfficheRequest request)
        {
            lock (verrou) return new LectureMessageAfficheResponse(true, Lignes[0], Lignes[2], Lignes[3]);
        }

        public bool EffaceBadge() { lock (verrou) CodeBadge = ""; return true; }

        public LectureBadgeResponse LectureBadge(LectureBadgeRequest request)
        {
            lock (verrou) return new LectureBadgeResponse(true, CodeBadge);
        }

        public bool ImpressionTexte(string texte, bool finLigne)
        {
            if (texte == null) return false;
            return Imprime(texte + (finLigne ? "\r\n" : ""));
        }

        public bool ImpressionTableau(byte[] tableau, int longueur)
        {
            if (tableau == null || longueur < 0 || longueur > tableau.Length) return false;
            return Imprime(Encoding.GetEncoding(28591).GetString(tableau, 0, longueur));
        }

        public bool ImpressionSautLigne(int nbLignes) { return nbLignes >= 0 && Imprime(string.Concat(Enumerable.Repeat("\r\n", nbLignes))); }

        public bool ImpressionDecoupePapier(bool partielle)
        {
            lock (verrou)
            {
                if (DefautImprimante) return false;
                Tickets.Add(Papier.ToString());
                Papier.Clear();
                return true;
            }
        }

        private bool Imprime(string texte)
        {
            lock (verrou)
            {
                if (DefautImprimante) return false;
                Papier.Append(texte);
                return true;
            }
        }

        public bool AnnuleSaisie()
        {
            lock (verrou)
            {
                SaisieEnCours = false;
                Valider = false;
                Annuler = true;
                return true;
            }
        }

        public bool LanceSaisie(bool numerique, int nbCaracteresMax)
        {
            if (nbCaracteresMax <= 0) return false;
            lock (verrou)
            {
                SaisieNumerique = numerique;
                NbCaracteresMax = nbCaracteresMax;
                return Demarre(null, null);
            }
        }

        public bool LanceSaisieListe(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee)
        {
            if (liste == null || liste.Length == 0) return false;
            lock (verrou)
            {
                SaisieNumerique = false;
                NbCaracteresMax = 0;
                Demarre(liste, null);
                Saisie = valeurPreRenseignee ?? "";
                return true;
            }
        }

        public bool LanceSaisieBoutons(DataListeBoutonImage liste)
        {
            if (liste?.ListeBoutonImage == null || liste.ListeBoutonImage.Length == 0) return false;
            lock (verrou)
            {
                SaisieNumerique = false;
                NbCaracteresMax = 0;
                return Demarre(null, liste.ListeBoutonImage);
            }
        }

        private bool Demarre(string[] liste, Tuple<string, byte[]>[] boutons)
        {
            ListeSaisie = liste;
            Boutons = boutons;
            Saisie = "";
            Valider = Annuler = false;
            SaisieEnCours = true;
            return true;
        }

        public LectureEtatSaisieEnCoursResponse LectureEtatSaisieEnCours(LectureEtatSaisieEnCoursRequest request)
        {
            lock (verrou) return new LectureEtatSaisieEnCoursResponse(true, SaisieEnCours);
        }

        public LectureEtatSaisieResponse LectureEtatSaisie(LectureEtatSaisieRequest request)
        {
            lock (verrou) return new LectureEtatSaisieResponse(true, Valider, Annuler, Saisie);
        }

        public LectureToucheResponse LectureTouche(LectureToucheRequest request)
        {
            lock (verrou)
            {
                byte touche = Touche;
                if (request.effacer) Touche = 0;
                return new LectureToucheResponse(true, touche);
            }
        }

        public bool TestLiaison() { return true; }

        /// <summary>Le service n'a pas d'écran à capturer</summary>
        public LectureCaptureEcranResponse LectureCaptureEcran(LectureCaptureEcranRequest request)
        {
            return new LectureCaptureEcranResponse(false, null);
        }

        public LectureDefautImprimanteResponse LectureDefautImprimante(LectureDefautImprimanteRequest request)
        {
            lock (verrou) return new LectureDefautImprimanteResponse(true, DefautImprimante);
        }

        public bool EcritureRelaisSortie(int noRelais, bool actif)
        {
            if (noRelais < 1 || noRelais > NbRelais) return false;
            lock (verrou) RelaisSorties[noRelais - 1] = actif;
            return true;
        }

        public LectureRelaisSortieResponse LectureRelaisSortie(LectureRelaisSortieRequest request)
        {
            if (request.noRelais < 1 || request.noRelais > NbRelais) return new LectureRelaisSortieResponse(false, false);
            lock (verrou) return new LectureRelaisSortieResponse(true, RelaisSorties[request.noRelais - 1]);
        }

        public LectureRelaisEntreeResponse LectureRelaisEntree(LectureRelaisEntreeRequest request)
        {
            if (request.noRelais < 1 || request.noRelais > NbRelais) return new LectureRelaisEntreeResponse(false, false);
            lock (verrou) return new LectureRelaisEntreeResponse(true, RelaisEntrees[request.noRelais - 1]);
        }

        #endregion

        #region formes asynchrones du contrat

        public Task<bool> AuthentificationClientWCFAsync(string nomClient) => Task.FromResult(AuthentificationClientWCF(nomClient));
        public Task<bool> AfficheMessageAsync(int noLigne, string message) => Task.FromResult(AfficheMessage(noLigne, message));
        public Task<LectureMessageAfficheResponse> LectureMessageAfficheAsync(LectureMessageAfficheRequest request) => Task.FromResult(LectureMessageAffiche(request));
        public Task<bool> EffaceBadgeAsync() => Task.FromResult(EffaceBadge());
        public Task<LectureBadgeResponse> LectureBadgeAsync(LectureBadgeRequest request) => Task.FromResult(LectureBadge(request));
        public Task<bool> ImpressionTexteAsync(string texte, bool finLigne) => Task.FromResult(ImpressionTexte(texte, finLigne));
        public Task<bool> ImpressionTableauAsync(byte[] tableau, int longueur) => Task.FromResult(ImpressionTableau(tableau, longueur));
        public Task<bool> ImpressionSautLigneAsync(int nbLignes) => Task.FromResult(ImpressionSautLigne(nbLignes));
        public Task<bool> ImpressionDecoupePapierAsync(bool partielle) => Task.FromResult(ImpressionDecoupePapier(partielle));
        public Task<bool> AnnuleSaisieAsync() => Task.FromResult(AnnuleSaisie());
        public Task<bool> LanceSaisieAsync(bool numerique, int nbCaracteresMax) => Task.FromResult(LanceSaisie(numerique, nbCaracteresMax));
        public Task<bool> LanceSaisieListeAsync(string[] liste, bool avecSaisieIntuitive, string valeurPreRenseignee) => Task.FromResult(LanceSaisieListe(liste, avecSaisieIntuitive, valeurPreRenseignee));
        public Task<bool> LanceSaisieBoutonsAsync(DataListeBoutonImage liste) => Task.FromResult(LanceSaisieBoutons(liste));
        public Task<LectureEtatSaisieEnCoursResponse> LectureEtatSaisieEnCoursAsync(LectureEtatSaisieEnCoursRequest request) => Task.FromResult(LectureEtatSaisieEnCours(request));
        public Task<LectureEtatSaisieResponse> LectureEtatSaisieAsync(LectureEtatSaisieRequest request) => Task.FromResult(LectureEtatSaisie(request));
        public Task<LectureToucheResponse> LectureToucheAsync(LectureToucheRequest request) => Task.FromResult(LectureTouche(request));
        public Task<bool> TestLiaisonAsync() => Task.FromResult(TestLiaison());
        public Task<LectureCaptureEcranResponse> LectureCaptureEcranAsync(LectureCaptureEcranRequest request) => Task.FromResult(LectureCaptureEcran(request));
        public Task<LectureDefautImprimanteResponse> LectureDefautImprimanteAsync(LectureDefautImprimanteRequest request) => Task.FromResult(LectureDefautImprimante(request));
        public Task<bool> EcritureRelaisSortieAsync(int noRelais, bool actif) => Task.FromResult(EcritureRelaisSortie(noRelais, actif));
        public Task<LectureRelaisSortieResponse> LectureRelaisSortieAsync(LectureRelaisSortieRequest request) => Task.FromResult(LectureRelaisSortie(request));
        public Task<LectureRelaisEntreeResponse> LectureRelaisEntreeAsync(LectureRelaisEntreeRequest request) => Task.FromResult(LectureRelaisEntree(request));

        #endregion

        public void Dispose()
        {
            try { hote.Close(TimeSpan.FromSeconds(1)); } catch { hote.Abort(); }
        }
    }
}
