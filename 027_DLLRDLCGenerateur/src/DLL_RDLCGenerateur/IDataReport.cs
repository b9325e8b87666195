/*
 * Base data for one report item: the XML writer, a name, optional position, size and font size,
 * and the page zone. Nullable values let callers leave these unset. Subclasses add the content,
 * either image bytes or text.
 */
using System.Xml;

namespace DLL_RDLCGenerateur
{
    public abstract class DataReport
    {
        public XmlTextWriter XTW { get; set; }
        public string Name { get; set; }
        public double? Top { get; set; }
        public double? Left { get; set; }
        public double? Width { get; set; }
        public double? Height { get; set; }
        public bool LeftAlign { get; set; }
        public int? FontSize { get; set; }
        public AbsolutePositionBloc Position { get; set; }
    }


    public class DataReportImage : DataReport
    {
        public byte[] Value { get; set; }
    }

    public class DataReportTextBloc : DataReport
    {
        public string Value { get; set; }
    }
}
