/*
 * Keeps one process-wide list of output file type names, starting from four built-in entries
 * copied into a mutable list. Add appends to it without rejecting duplicates, and GetFilesType
 * returns the live list, whose first entry "Excel" is the default Output of every new Pack. Get
 * creates a single instance lazily and without locking.
 */
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class FilesType2
    {
        private static List<string> BaseFilesType { get; set; } = new List<string>() { "Excel", "Json", "XML", "CSV" };
        private static List<string> FilesType { get; set; } = new List<string>(BaseFilesType);
        private static FilesType2 Instance;

        public static FilesType2 Get()
        {
            if (Instance == null)
                Instance = new FilesType2();
            return Instance;
        }

        private FilesType2()
        {
        }

        public static void Add(params string[] filesType)
        {
            FilesType.AddRange(filesType);
        }

        public static List<string> GetFilesType()
        {
            return FilesType;
        }
    }
}
