/*
 * Extension methods on XmlTextWriter that return the same writer so calls can be chained. XMLStart
 * and XMLEnd also move a static counter of open elements, which getNotEndedStartElement reports.
 * XMLTuple supplies the key and value pairs for attributes and child elements.
 */
using System.Xml;

namespace DLL_RDLCGenerateur
{
    public class XMLTuple
    {

        /// <summary>
        /// The private constructor means instances can only be made through Xt.
        /// </summary>
        private XMLTuple()
        {}

        public string Key { get; set; }
        public string Value { get; set; }

        public static XMLTuple Xt(string key, string value)
        {
            return new XMLTuple() { Key = key, Value = value };
        }


    }

    public static class XMLElementExtension
    {

        /// <summary>
        /// Static, so it is shared by every writer in the process; for example, two XMLStart calls
        /// and one XMLEnd call leave it at 1.
        /// </summary>
        private static int NotEndedStartElement = 0;
        public static int getNotEndedStartElement() { return NotEndedStartElement; }
        /// <summary>
        /// Opens the element and writes each tuple as an attribute on it; the element stays open
        /// until XMLEnd.
        /// </summary>
        public static XmlTextWriter XMLStart(this XmlTextWriter XTW, string elementName, params XMLTuple[] attributes)
        {
            NotEndedStartElement++;

            XTW.WriteStartElement(elementName);
            foreach (XMLTuple at in attributes)
            {
                XTW.WriteAttributeString(at.Key, at.Value);
            }

            return XTW;
        }

        /// <summary>
        /// Writes each pair as a complete child element with Key as its name and Value as its text,
        /// and leaves the counter unchanged.
        /// </summary>
        public static XmlTextWriter XMElement(this XmlTextWriter XTW, params XMLTuple[] propValue)
        {
            foreach (XMLTuple pv in propValue)
            {
                XTW.WriteElementString(pv.Key, pv.Value);
            }

            return XTW;
        }

        public static XmlTextWriter XMLEnd(this XmlTextWriter XTW)
        {
            NotEndedStartElement--;

            XTW.WriteEndElement();
            return XTW;
        }
        /// <summary>
        /// Writes nothing and returns the writer unchanged.
        /// </summary>
        public static XmlTextWriter XMLTextbloc(this XmlTextWriter XTW)
        {
            return XTW;
        }

      
    }

}
