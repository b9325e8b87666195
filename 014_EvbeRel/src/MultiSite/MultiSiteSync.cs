/*
 * Queues outgoing sync packs and sends them from a single background task, falling back to the
 * local store when a send fails. SendPack adds the pack to a shared list under one lock, then,
 * under a second lock, starts a new task only when none is running. The task first empties the
 * list: it sends each pack directly only while the local store is empty, and stores it otherwise.
 * It then replays stored packs, lowest number first, until the store is empty or a send fails.
 */
using EvbeRel.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvbeRel.MultiSite
{
    public static class MultiSiteSync
    {
        /// <summary>
        /// Milliseconds the task waits for the list lock; if it cannot get the lock in time, it
        /// skips the queued packs and goes straight to replaying the local store.
        /// </summary>
        private static int lockTimeout = 20;

        private static Object lockListPack = new Object();
        private static Object lockTask = new Object();

        private static Task task = null;
        private static List<SyncPack> listPack = new List<SyncPack>();

        public static void SendPack(SyncPack pack, List<string> siteViewModel = null)
        {

            // Waits with no limit, so the add always happens once the lock is free, even while the
            // task is emptying the list.
            if (Monitor.TryEnter(lockListPack, Timeout.Infinite))
            {
                try
                {
                    try
                    {
                        listPack.Add(pack);

                    }
                    catch (Exception ex)
                    {

                    }
                }
                finally
                {
                    Monitor.Exit(lockListPack);
                }
            }



            // Holding lockTask makes the check and the start one step, so two callers cannot both
            // see a finished task and start two tasks.
            lock (lockTask)
            if (task == null || task.IsCompleted)
            {
                task = new Task(() =>
                {
                    if (Monitor.TryEnter(lockListPack, lockTimeout))
                    {
                        try
                        {
                            try
                            {
                                // Packs are handled in the order they were added while the lock is
                                // held; an exception ends the loop and leaves the remaining packs
                                // in the list.
                                while (listPack.Count > 0)
                                {
                                    var item = listPack.FirstOrDefault();
                                    var sendOk = false;
                                    //on check si la DB local est vide avant dajouter le packet courant
                                    if (DataPackLocal.Get().count() > 0)
                                    {
                                        //on force la serialisation
                                        sendOk = true;
                                    }
                                    else
                                    {

                                        // When the store is empty and SyncItems is null, the pack
                                        // is neither sent nor stored, only removed from the list.
                                        if (item.SyncItems != null)
                                        {
                                            // A false result means delivery failed, so here sendOk
                                            // means "keep locally", whereas in the replay loop
                                            // below it means the pack was sent.
                                            if (PWSynchroHubClient.Get().Send("DataClient", item, siteViewModel) == false)
                                                sendOk = true;
                                        }



                                    }
                                    if (sendOk)
                                    {
                                        DataPackLocal.Get().add(item, siteViewModel);
                                    }

                                    listPack.Remove(item);
                                }

                            }
                            catch (Exception)
                            {

                            }
                        }
                        finally
                        {
                            Monitor.Exit(lockListPack);
                        }


                    }

                    if (DataPackLocal.Get().count() > 0)
                    {
                        bool noMorePack = false;
                        do
                        {
                            var entry = DataPackLocal.Get().read();
                            if (entry == null)
                            {
                                noMorePack = true;
                                break;
                            }
                            var sendOk = false;
                            if (entry.Item1 == null) 
                                noMorePack = true;
                            else if (entry.Item1.SyncItems == null)
                                sendOk = true;
                            else
                                sendOk = PWSynchroHubClient.Get().Send("DataClient", entry.Item1, entry.Item2);
                            // A sent pack is removed from the store. A failed send stops the loop
                            // and leaves that pack as the lowest one for the next task, so later
                            // packs never overtake it.
                            if (sendOk)
                            {
                                //suppression line cache
                                DataPackLocal.Get().remove(entry.Item1);
                                
                            }
                            else
                                noMorePack = true;


                        }
                        while (!noMorePack);
                    }

                });
                // The task is started while lockTask is still held, so a concurrent caller sees it
                // as running.
                task.Start();
            }
        }
    }
}
