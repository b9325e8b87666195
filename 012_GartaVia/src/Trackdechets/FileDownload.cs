/*
 * Data holder pairing a token with its download link.
 */
namespace GartaVia.Trackdechets
{
    public class FileDownload:Obj<FileDownload>
    {
        public string token { get; set; }
        public string downloadLink { get; set; }
    }
}
