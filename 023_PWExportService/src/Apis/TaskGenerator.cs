/*
 * Schedules pack exports on thread-pool timers and runs them, either when a timer fires or at once
 * through WaitSyncOneFilter. Get creates the single instance, whose constructor arms a timer for
 * the next local midnight. That callback re-arms itself and calls InitTimers, which disposes every
 * pending timer in Timers and creates one-shot timers for each recurring pack due today at times
 * still ahead. Each timer passes its pack, optionally paired with a filter list, to
 * TimerCallBackMathod, which builds a ViewClass per model, applies the first matching filter and
 * hands the list to DistributionApi.Dispatch. All of this shares the static Timers list and the
 * pack data loaded once with the type.
 */
using PWExportModel.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace PWExportService.Apis
{
    public class TaskGenerator
    {
        private static RWExportFiles RWExportFiles = RWExportFiles.Get();

        /// <summary>
        /// Both fields are set once when the type is first initialized, and PacksAndModels is not
        /// reassigned here, so InitTimers schedules from this same object every midnight.
        /// </summary>
        private static CombinedExportedData PacksAndModels = RWExportFiles.GetAll();

        private static TaskGenerator _Instance;

        /// <summary>
        /// Keeps every one-shot timer from SyncOne and SyncOneFilter referenced until InitTimers
        /// disposes and clears them on the next midnight run.
        /// </summary>
        private static List<Timer> Timers = new List<Timer>();

        private long CurrentTimeInMidnight;

        private Timer MidnightTimer;

        /// <summary>
        /// Private so that instances come only from Get; calling GetMidNightTimer here arms the
        /// first midnight timer and schedules today's packs straight away.
        /// </summary>
        private TaskGenerator()
        {
            GetMidNightTimer(new object());
        }
        /// <summary>
        /// The due time is in milliseconds from now, and Timeout.Infinite as the period makes the
        /// timer fire only once.
        /// </summary>
        public static void SyncOne(Pack pack, long time)
        {
            var t = new Timer(TimerCallBackMathod, pack, time, Timeout.Infinite);
            Timers.Add(t);
        }
        public static void SyncOneFilter(Pack pack, long time, List<Tuple<string,string>> filter)
        {
            // Wrapping pack and filter in a tuple lets TimerCallBackMathod choose the filtered
            // path from the state's type.
            var t = new Timer(TimerCallBackMathod, new Tuple<Pack, List<Tuple<string, string>>>(pack, filter), time, Timeout.Infinite);
            Timers.Add(t);
        }
        /// <summary>
        /// Runs a pack export on the calling thread and returns Dispatch's result, or false if
        /// anything throws; with a null pack, Dispatch is still called with null and an empty list.
        /// </summary>
        public static bool WaitSyncOneFilter(Pack pack, List<Tuple<string, string>> filter)
        {
            var res = false;
            try {

                List<ViewClass> l = new List<ViewClass>();
                if (pack != null)
                {
                    foreach (var mo in pack.Models)
                    {
                        var vc = ViewClass.Get(mo.Id);
                        if (vc != null)
                        {
                            if (filter != null)
                            {
                                // Only the first entry whose Item1 equals the model's TypeRef is
                                // applied; later entries for the same type are ignored.
                                var f = filter.FirstOrDefault(w => w.Item1 == vc._Model.TypeRef);
                                if (f != null)
                                {
                                    vc.setFreeFilter(f.Item2);
                                }
                            }
                            l.Add(vc);
                        }
                    }
                }
                // Unlike the timer path, this passes false as Dispatch's third argument.
                res = DistributionApi.Dispatch(pack, l, false);
            }
            catch (Exception e)
            {
                ExceptionApi.Log($"WaitSyncOneFilterPack", e, "WaitSyncOneFilter");
            }
            return res;
        }

        /// <summary>
        /// Example: at 22:00:00, m becomes the next day's 00:00 and time is 7,200,000 ms. Each run
        /// arms a new one-shot timer back to this method, so the cycle repeats every midnight.
        /// </summary>
        public void GetMidNightTimer(object ob)
        {
            Console.WriteLine("In Midnight timer");
            var n = DateTime.Now;
            var m = new DateTime(n.Year, n.Month, n.Day, 0, 0, 0);
            m = m.AddDays(1);
            var time = (long)(m - n).TotalMilliseconds;

            MidnightTimer = new Timer(GetMidNightTimer, ob, time, Timeout.Infinite);
            CurrentTimeInMidnight = time;
            InitTimers();
        }

        void LoopTimer(object state)
        {
            Console.WriteLine(state);
        }
        /// <summary>
        /// A non-empty ParticularDaysOfWeek takes precedence over DayOfMonth; without it,
        /// DayOfMonth limits the pack to that day of the month, and with neither the pack runs
        /// every day. Packs with a null Recurrence are skipped.
        /// </summary>
        public static void InitTimers()
        {
            // Disposing first stops timers left from the previous day, including those added by
            // SyncOneFilter, from firing after the rebuild.
            Timers.ForEach(w => { 
                using (var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset))
                {
                    w.Dispose(waitHandle);
                    waitHandle.WaitOne(0);
                }
            });
            Timers.Clear();
            foreach (var pack in PacksAndModels.Packs)
            {
                if (pack == null || pack.Recurrence == null) continue;
                if (pack.Recurrence.ParticularDaysOfWeek.Count > 0)
                {
                    if (pack.Recurrence.ParticularDaysOfWeek.Contains(DateTime.Now.DayOfWeek))
                    {
                        SetTimer(pack);
                    }
                }
                else
                {
                    if (pack.Recurrence.DayOfMonth.HasValue)
                    {
                        if (pack.Recurrence.DayOfMonth.Value == DateTime.Now.Day)
                        {
                            SetTimer(pack);
                        }
                    }
                    else
                    {
                        SetTimer(pack);
                    }
                }
            }
        }

        /// <summary>
        /// Schedules only times still ahead today, with seconds set to zero: at 14:00, a 09:30
        /// entry gives a negative delay and is skipped, while 18:00 gives 14,400,000 ms.
        /// </summary>
        public static void SetTimer(Pack pack)
        {
            var n = DateTime.Now;
            foreach (var t in pack.Recurrence.Times)
            {
                var m = new DateTime(n.Year, n.Month, n.Day, t.Hours, t.Minutes, 0);
                var time = (long)(m - n).TotalMilliseconds;
                if (time > 0)
                {
                    SyncOne(pack, time);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when a timer fires. A null state does nothing, the
        /// pack-and-filter tuple takes the filtered path, and any other state is treated as a Pack.
        /// </summary>
        public static void TimerCallBackMathod(object ob = null)
        {
            if (ob != null)
            {
                if (ob is Tuple<Pack, List<Tuple<string, string>>>) {
                    try
                    {
                        Pack pack = (ob as Tuple<Pack, List<Tuple<string, string>>>).Item1;
                        // Starting from an empty list lets the FirstOrDefault lookup below run
                        // even when no filter was given.
                        List<Tuple<string, string>> filter = new List<Tuple<string, string>>();
                        if ((ob as Tuple<Pack, List<Tuple<string, string>>>).Item2 != null && (ob as Tuple<Pack, List<Tuple<string, string>>>).Item2 != null)
                        {
                            filter = (ob as Tuple<Pack, List<Tuple<string, string>>>).Item2;
                        }

                        List<ViewClass> l = new List<ViewClass>();
                        if (pack != null)
                        {
                            foreach (var mo in pack.Models)
                            {
                                var vc = ViewClass.Get(mo.Id);
                                if (vc != null)
                                {
                                    var f = filter.FirstOrDefault(w => w.Item1 == vc._Model.TypeRef);
                                    if (f != null)
                                    {
                                        vc.setFreeFilter(f.Item2);
                                    }
                                    l.Add(vc);
                                }
                            }
                        }
                        // Here a single try wraps the whole loop, so one failing ViewClass.Get
                        // aborts dispatch for the entire pack.
                        DistributionApi.Dispatch(pack, l, true);
                    }
                    catch (Exception e) { ExceptionApi.Log($"TimerCallBackMathod", e, "TimerCallBackMathod"); }

                    return;
                }

                try
                {
                    // A state that is neither the tuple nor a Pack leaves pack null, and Dispatch
                    // is still called with an empty list.
                    var pack = ob as Pack;
                    List<ViewClass> l = new List<ViewClass>();
                    if (pack != null)
                    {
                        foreach (var mo in pack.Models)
                        {
                            Console.WriteLine(mo.Id);
                            // The per-model try logs and skips a model that fails to build, so the
                            // remaining models are still dispatched.
                            try
                            {
                                var vc = ViewClass.Get(mo.Id);
                                if (vc != null) l.Add(vc);
                            }catch(Exception e) {
                                ExceptionApi.Log($"ViewClass building", e, "TimerCallBackMathod");
                            }
                        }
                    }
                    DistributionApi.Dispatch(pack, l, true);
                }
                catch (Exception e) { ExceptionApi.Log($"ViewClass building", e, "TimerCallBackMathod"); }

            }
        }

        /// <summary>
        /// The first call creates the instance and thereby starts the midnight cycle; later calls
        /// return the same object.
        /// </summary>
        public static TaskGenerator Get()
        {
            if (_Instance == null)
                _Instance = new TaskGenerator();
            return _Instance;
        }
    }
}
