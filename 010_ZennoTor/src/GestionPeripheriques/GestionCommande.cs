/*
 * Routes method calls to devices through per-device queues, and lets a caller either fire and
 * forget or block until a result comes back. A caller builds a CommandePeripherique, and the
 * static GestionCommandes finds the manager registered for that command's device type and id.
 * Fire-and-forget commands go into one list and awaited ones into another. The device side pulls
 * work with LectureCommandeSuivante and reports results with EcritureResultatCommande, while
 * Execute polls for that result. All managers share one static lock, so every list access across
 * all devices is serialized.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ZennoTor.GestionPeripheriques
{
    /// <summary>
    /// Describes one call to a device method: the target device, the method and its arguments, and
    /// the return slot that is filled once the device side has run it.
    /// </summary>
    public class CommandePeripherique
    {
        /// <summary>
        /// Last id handed out. It is shared by every instance and only changed while lockId is
        /// held.
        /// </summary>
        private static int IdEnCours = 0;
        /// <summary>
        /// Milliseconds the constructor waits for lockId before giving up.
        /// </summary>
        private static int lockIdTimeout = 10;
        private static object lockId = new object();

        public virtual MethodInfo Methode { get; private set; }
        public virtual ETypePeripherique TypePeripherique { get; private set; }
        public virtual Int32 IdPeripherique { get; private set; }
        public virtual Object[] Parametres { get; private set; }
        public virtual Int32 Id { get; private set; }
        /// <summary>
        /// Execute sets this to true so the command is found in the awaited list; ExecuteAsync
        /// forces it to false.
        /// </summary>
        public virtual Boolean RetourAttendu { get; set; }
        /// <summary>
        /// EcritureResultatCommande sets this once Retour holds the result, and Execute's polling
        /// waits for it.
        /// </summary>
        public virtual Boolean Terminee { get; set; }

        public virtual Object Retour { get; set; }
        /// <summary>
        /// Une commande éphemère est enlevée de la liste lorsqu'une nouvelle commande est ajouté et que la taille maxi est atteinte 
        /// </summary>
        public virtual Boolean Ephemere { get; set; }

        /// <summary>
        /// Gives each command the next id under the shared lock, wrapping from Int32.MaxValue back
        /// to 0. If the lock cannot be taken within 10 ms, Id keeps its default of 0.
        /// </summary>
        public CommandePeripherique()
        {
            if (Monitor.TryEnter(lockId, lockIdTimeout))
            {
                try
                {
                    if (IdEnCours == Int32.MaxValue)
                        IdEnCours = 0;
                    else
                        IdEnCours++;
                    Id = IdEnCours;
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    Monitor.Exit(lockId);
                }
            }
        }
        /// <summary>
        /// Copies the device's id and type so the command can be matched to its manager and read
        /// back by that device. The chained constructor assigns Id first.
        /// </summary>
        public CommandePeripherique(Peripherique Peripherique, MethodInfo Methode, Object[] Parametres = null, Boolean Ephemere = false)
            : this()
        {
            this.IdPeripherique = Peripherique.Id;
            this.TypePeripherique = Peripherique.TypePeripherique;
            this.Methode = Methode;
            this.Parametres = Parametres;
            this.RetourAttendu = false;
            this.Terminee = false;
            this.Ephemere = Ephemere;
        }

    }
    /// <summary>
    /// Static entry point that maps a command's device type and id to its per-device manager and
    /// forwards each call to it.
    /// </summary>
    public static class GestionCommandes
    {
        /// <summary>
        /// Holds one manager per device added by initialisationGestionCommande. Lookups take the
        /// first match, so if the same device is added twice, the later entry is never used.
        /// </summary>
        private static List<GestionCommandesPeripherique> ListeGestionCommandesPeripherique = new List<GestionCommandesPeripherique>();
        /// <summary>
        /// Sums, over all devices, the queued fire-and-forget commands plus the awaited commands
        /// not yet marked Terminee.
        /// </summary>
        public static Int32 NbCommandes()
        {
            int NbCmd = 0;
            if (ListeGestionCommandesPeripherique != null)
            {
                foreach (GestionCommandesPeripherique gcp in ListeGestionCommandesPeripherique)
                {
                    NbCmd += gcp.NbCommandes();
                }
            }
            return NbCmd;
        }
        /// <summary>
        /// Empties both lists of every device. Any Execute still waiting then cannot find its
        /// command and returns false once its timeout runs out.
        /// </summary>
        public static void VideCommandes()
        {
            if (ListeGestionCommandesPeripherique != null)
            {
                foreach (GestionCommandesPeripherique gcp in ListeGestionCommandesPeripherique)
                {
                    gcp.VideCommandes();
                }
            }

        }
        /// <summary>
        /// Registers a manager for each non-null device of the group. This must run before any
        /// command for those devices, otherwise Execute and ExecuteAsync return false and
        /// LectureCommandeSuivante returns null. It adds entries without checking what is already
        /// there.
        /// </summary>
        public static void initialisationGestionCommande(GroupePeripherique groupePeripherique)
        {
            if (groupePeripherique.Peripherique != null)
                foreach (Peripherique peripherique in groupePeripherique.Peripherique)
                {
                    if (peripherique != null)
                        ListeGestionCommandesPeripherique.Add(new GestionCommandesPeripherique(peripherique.TypePeripherique, peripherique.Id));
                }
        }
        /// <summary>
        /// Queues the command without waiting. False means either no manager is registered for the
        /// device or the shared lock could not be taken.
        /// </summary>
        public static Boolean ExecuteAsync(CommandePeripherique pCommande, int lTimeout=0)
        {
            GestionCommandesPeripherique gcp = ListeGestionCommandesPeripherique.FirstOrDefault(w => w.TypePeripherique == pCommande.TypePeripherique && w.IdPeripherique == pCommande.IdPeripherique);
            if (gcp != null)
            {
                return gcp.ExecuteAsync(pCommande,lTimeout);
            }
            return false;
        }
        /// <summary>
        /// Blocks until the device reports a result or Timeout milliseconds pass. On true, the
        /// result is in Retour of the object passed in, because the awaited list holds that same
        /// reference.
        /// </summary>
        public static Boolean Execute(CommandePeripherique Commande, Int32 Timeout)
        {
            GestionCommandesPeripherique gcp = ListeGestionCommandesPeripherique.FirstOrDefault(w => w.TypePeripherique == Commande.TypePeripherique && w.IdPeripherique == Commande.IdPeripherique);
            if (gcp != null)
            {
                return gcp.Execute(Commande, Timeout);
            }
            return false;
        }
        /// <summary>
        /// Called by the device side to get its next command. Any exception in the lookup is
        /// swallowed and yields null.
        /// </summary>
        public static CommandePeripherique LectureCommandeSuivante(ETypePeripherique TypePeripherique, Int32 NoPeripherique)
        {
            GestionCommandesPeripherique gcp = null;

            try
            {
                gcp = ListeGestionCommandesPeripherique.FirstOrDefault(w => w.TypePeripherique == TypePeripherique && w.IdPeripherique == NoPeripherique);
                if (gcp != null)
                {
                    return gcp.LectureCommandeSuivante(TypePeripherique, NoPeripherique);
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }
        /// <summary>
        /// Called by the device side after running a command. It does nothing if no manager matches
        /// the command's device.
        /// </summary>
        public static void EcritureResultatCommande(CommandePeripherique CommandePeripherique, Object RetourMethode)
        {
            GestionCommandesPeripherique gcp = ListeGestionCommandesPeripherique.FirstOrDefault(w => w.TypePeripherique == CommandePeripherique.TypePeripherique && w.IdPeripherique == CommandePeripherique.IdPeripherique);
            if (gcp != null)
            {
                gcp.EcritureResultatCommande(CommandePeripherique, RetourMethode);
            }
        }
    }
    /// <summary>
    /// Holds the pending commands of one device in two lists: Commande is a first-in first-out
    /// queue of commands sent without waiting, and CommandeA holds the commands whose caller is
    /// polling for a result.
    /// </summary>
    public class GestionCommandesPeripherique
    {
        private const int maxNbCommandes = 200;
        private const int minTimeout = 100;
        /// <summary>
        /// Milliseconds each method waits for lockCommande before giving up.
        /// </summary>
        private static int lockTimeout = 100;
        /// <summary>
        /// Static, so the managers of all devices contend on this single lock.
        /// </summary>
        private static Object lockCommande = new object();
        public virtual ETypePeripherique TypePeripherique { get; private set; }
        public virtual Int32 IdPeripherique { get; private set; }

        /// <summary>
        /// Fire-and-forget queue, capped at maxNbCommandes by ExecuteAsync. Entries leave it when
        /// LectureCommandeSuivante hands them out.
        /// </summary>
        private List<CommandePeripherique> Commande = new List<CommandePeripherique>();
        /// <summary>
        /// Awaited commands. Entries stay here after being read, and Execute removes them once it
        /// finds the result or times out.
        /// </summary>
        private List<CommandePeripherique> CommandeA = new List<CommandePeripherique>();
        public GestionCommandesPeripherique(ETypePeripherique TypePeripherique, Int32 IdPeripherique)
        {
            this.TypePeripherique = TypePeripherique;
            this.IdPeripherique = IdPeripherique;
        }
        public Int32 NbCommandes()
        {
            int NbCmd = 0;
            if (Commande != null)
                NbCmd += Commande.Count;
            if (CommandeA != null)
                NbCmd += CommandeA.Where(w => !w.Terminee).Count();
            return NbCmd;
        }
        public void VideCommandes()
        {
            if (Commande != null)
                Commande.Clear();
            if (CommandeA != null)
                CommandeA.Clear();
        }
        /// <summary>
        /// The lock wait is lTimeout only when 0 &lt; lTimeout &lt; 200, the bound being
        /// maxNbCommandes: 50 gives a 50 ms wait, while 0 or 500 fall back to 100 ms. The method
        /// also returns true when the command is dropped as a duplicate.
        /// </summary>
        public Boolean ExecuteAsync(CommandePeripherique pCommande, int lTimeout = 0)
        {
            Boolean CmdAjoutee = true;
            Int32 lockTO = lockTimeout;
            if (lTimeout > 0 && lTimeout < maxNbCommandes)
                lockTO = lTimeout;
            // Lock
            if (Monitor.TryEnter(lockCommande, lockTO))
            {
                try
                {
                    // Le retour de l'état du périphérique intervient tous les xxx secondes, il est inutile de conserver l'information d'un état si le suivant est identique
                    // Pas d'ajout si la dernière commande du périphérique a la même méthode et les mêmes paramètres
                    Boolean CmdIdentique = false;
                    if (Commande.Count > 0)
                    {
                        CommandePeripherique dernierCmdSurPeripherique = Commande.Where(w => w.IdPeripherique == pCommande.IdPeripherique && w.TypePeripherique == pCommande.TypePeripherique).LastOrDefault();
                        // Methode is compared as MethodInfo and Parametres by array reference.
                        // Only the same array instance, or null on both sides, counts as
                        // identical: two calls to the same method, each with a new array of equal
                        // values, are both queued.
                        if (dernierCmdSurPeripherique != null && dernierCmdSurPeripherique.Methode == pCommande.Methode && dernierCmdSurPeripherique.Parametres == pCommande.Parametres)
                            CmdIdentique = true;
                    }
                    // When the queue already holds 200 entries, the first ephemeral command is
                    // dropped, or the oldest one if none is ephemeral, so the count stays at 200.
                    if (!CmdIdentique)
                    {
                        // Si le nb de cmd max est dépassé 
                        if ((Commande.Count >= maxNbCommandes) && Commande.Count > 0)
                        {
                            // Recherche première commande éphémère
                            CommandePeripherique cmdEphemere = Commande.FirstOrDefault(w => w.Ephemere);
                            // Une commande éphémère est trouvée, elle est effacée le la liste des commandes à recevoir
                            if (cmdEphemere != null)
                                Commande.Remove(cmdEphemere);
                            // Si pas de commande éphémère est trouvée, on supprime la première de la liste
                            else
                                Commande.RemoveAt(0);
                        }
                        // Ajout en fin de liste d'une commande sans attente de retour
                        pCommande.RetourAttendu = false;
                        Commande.Add(pCommande);
                    }
                }
                finally
                {
                    Monitor.Exit(lockCommande);
                }
            }
            else
            {
                CmdAjoutee = false;
            }
            return CmdAjoutee;

        }
        /// <summary>
        /// The capacity check on CommandeA is made before taking the lock and returns false when
        /// 200 commands are already awaited. Returning false after the lock attempt means the
        /// command was never added.
        /// </summary>
        public Boolean Execute(CommandePeripherique Commande, Int32 Timeout)
        {
            Boolean result = false;
            // Pas plus de 200 commandes en attente
            if (CommandeA.Count < maxNbCommandes)
            {
                // The id is kept so the polling loop can pick this command out from the other
                // awaited ones.
                Int32 idCmd = Commande.Id;
                Commande.RetourAttendu = true;
                // On veut le résultat
                Commande.Terminee = false;
                // Lock
                if (Monitor.TryEnter(lockCommande, lockTimeout))
                {
                    try
                    {
                        // Ajout en fin de liste d'une commande d'attente de retour
                        CommandeA.Add(Commande);
                    }
                    finally
                    {
                        Monitor.Exit(lockCommande);
                    }
                }
                else
                    return false;

                // Polls every minTimeout ms, counting time from the sleeps rather than measuring
                // it. With Timeout 250, it checks at 0, 100 and 200 elapsed and gives up after the
                // third sleep, about 300 ms in total. With Timeout 0, it still checks once and
                // sleeps once. A failed lock attempt counts as not found.
                Int32 TempsEcoule = 0;
                // Boucle d'attente du retour de la commande
                do
                {
                    CommandePeripherique commandePeripherique = null;
                    // Lock
                    if (Monitor.TryEnter(lockCommande, lockTimeout))
                    {
                        try
                        {
                            // Recherche la commande en attente dans la liste, qu'elle soit complétée du résultat
                            commandePeripherique = CommandeA.FirstOrDefault(w => w.RetourAttendu == true && w.Id == idCmd && w.Terminee == true);
                        }
                        catch (Exception ex)
                        {

                        }
                        finally
                        {
                            Monitor.Exit(lockCommande);
                        }
                    }
                    // commande non trouvée, on attend
                    if (commandePeripherique == null)
                    {
                        // attend minTimeout millisecondes
                        Thread.Sleep(minTimeout);
                        // Ecoulement du temps
                        TempsEcoule += minTimeout;
                    }
                    else
                    {
                        // Suppression de la commande de la liste en attente
                        lock (lockCommande)
                        {
                            // A blocking lock is used here, unlike the TryEnter elsewhere, so a
                            // found result is always removed before true is returned.
                            CommandeA.Remove(commandePeripherique);
                        }
                        // Succès de la commande
                        result = true;
                    }

                    // Tant que le timeout n'est pas expiré ou que le résultat n'est pas trouvé
                } while (Timeout > TempsEcoule && !result);

                // Lock
                if (Monitor.TryEnter(lockCommande, lockTimeout))
                {
                    // Cleans up after a timeout. The command may still be in CommandeA, finished
                    // or not, and is removed so it stops being served to the device and stops
                    // counting against the 200 cap. If this lock attempt fails, the entry stays.
                    try
                    {
                        // On suppose que le résultat n'est jamais arrivé: on cherche le résultat dans la liste et on l'enleve si trouvé
                        CommandePeripherique commandePeripherique = CommandeA.FirstOrDefault(w => w.RetourAttendu == true && w.Id == idCmd);
                        if (commandePeripherique != null)
                            CommandeA.Remove(commandePeripherique);
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        Monitor.Exit(lockCommande);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Awaited commands come first: the first unfinished one for the device is returned but
        /// left in CommandeA, so repeated calls return it again until its result is written.
        /// Otherwise, the oldest queued command for the device is dequeued. Returns null if nothing
        /// is pending or the lock is not taken within 100 ms.
        /// </summary>
        public CommandePeripherique LectureCommandeSuivante(ETypePeripherique TypePeripherique, Int32 IdPeripherique)
        {
            CommandePeripherique cp = null;
            
            // Lock
            if (Monitor.TryEnter(lockCommande, lockTimeout))
            {

                try
                {
                    // Commande en attente de retour
                    cp = CommandeA.FirstOrDefault(w => w.TypePeripherique == TypePeripherique && w.IdPeripherique == IdPeripherique && !w.Terminee);
                    // Pas de commande en attente de retour, on cherche dans la liste des commandes à envoyer
                    if (cp == null)
                    {
                        cp = Commande.FirstOrDefault(w => w.TypePeripherique == TypePeripherique && w.IdPeripherique == IdPeripherique);
                        if (cp != null)
                        {
                            // Enlève la commande de la liste d'attente et retourne la commande
                            Commande.Remove(cp);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a failed lookup, null entries are stripped from both lists.
                    try
                    {
                        CommandeA.RemoveAll(w => w == null);
                        Commande.RemoveAll(w => w == null);
                    }
                    catch (Exception ex2)
                    {
                    }
                }
                finally
                {
                    Monitor.Exit(lockCommande);
                }
            }
            return cp;

        }

        /// <summary>
        /// Matches by Id in CommandeA only, so writing a result for a command queued through
        /// ExecuteAsync changes nothing. If the lock is not taken within 100 ms, the result is not
        /// stored, and the waiting Execute runs until its timeout.
        /// </summary>
        public void EcritureResultatCommande(CommandePeripherique pCommandePeripherique, Object pRetourMethode)
        {
            // Lock
            if (Monitor.TryEnter(lockCommande, lockTimeout))
            {
                try
                {
                    // Recherche de la commande dans la liste de celles attendant un résultat
                    CommandePeripherique cp = CommandeA.FirstOrDefault(w => w.Id == pCommandePeripherique.Id);
                    if (cp != null)
                    {
                        // Ecriture du résutat
                        cp.Retour = pRetourMethode;
                        // Positionne le marqueur que la commande est terminée
                        cp.Terminee = true;
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    Monitor.Exit(lockCommande);
                }
            }

        }

    }
}
