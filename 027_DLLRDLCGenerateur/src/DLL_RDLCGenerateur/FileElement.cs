/*
 * Pairs a display name with a file path, with no checks on either value.
 */
namespace DLL_RDLCGenerateur
{
    public class FileElement
    {
        public string Name { get; set; }
        public string Path { get; set; }

    }
}
