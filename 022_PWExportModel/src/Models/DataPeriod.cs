/*
 * Keeps one process-wide list of period names: four built-in entries are copied into a mutable
 * list, Add appends to it without rejecting duplicates, and GetDataPeriods returns that live list
 * by reference. Get creates a single instance lazily and without locking.
 */
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class DataPeriod : DataContract
    {
        private static List<string> BaseDataPeriods { get; set; } = new List<string>() { "Aucun", "Journalier", "Hebdomadaire", "Mensuel" };
        /// <summary>
        /// Must stay after BaseDataPeriods, because static initializers run in textual order and
        /// copying a null list would throw.
        /// </summary>
        private static List<string> DataPeriods { get; set; } = new List<string>(BaseDataPeriods);
        public virtual int Period { get; set; }
        private static DataPeriod Instance;
        public static DataPeriod Get()
        {
            if (Instance == null)
                Instance = new DataPeriod();
            return Instance;
        }
        private DataPeriod()
        {
        }
        public static void Add(params string[] dataPeriod)
        {
            DataPeriods.AddRange(dataPeriod);
        }
        public static List<string> GetDataPeriods()
        {
            return DataPeriods;
        }
    }
}
