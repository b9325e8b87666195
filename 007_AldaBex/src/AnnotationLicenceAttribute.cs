/*
 * Marks the Proprietes properties that are packed into licence keys, giving each a one-character
 * id and a fixed width in hex digits. At type initialisation it reflects over Proprietes to
 * collect these attributes. Licence uses that list to format values into key segments through
 * getStringFormat, and to decode segments back through GetAnnotation and ConvertTypeData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AldaBex
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AnnotationLicenceAttribute : Attribute
    {
        /// <summary>
        /// Static fields initialise in textual order, so this list is filled before
        /// AnnotationsLicence. The constructor also reads it when GetCustomAttribute builds each
        /// attribute.
        /// </summary>
        public static readonly List<PropertyInfo> Properties = typeof(Proprietes).GetProperties().ToList();

        /// <summary>
        /// CallerMemberName makes the compiler pass the decorated property's name, which is then
        /// resolved to its PropertyInfo.
        /// </summary>
        public AnnotationLicenceAttribute(string id, int lenght = 0, [CallerMemberName] string property = null)
        {
            Id = id;
            Lenght = lenght;
            PropertyName = property;
            Property = Properties.FirstOrDefault(w => w.Name == property);
        }

        private string _Id;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private int _Lenght;
        public int Lenght
        {
            get { return _Lenght; }
            set { _Lenght = value; }
        }

        private string _PropertyName;
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }

        private PropertyInfo _Property;
        public PropertyInfo Property
        {
            get { return _Property; }
            set { _Property = value; }
        }

        public string getStringFormat(object value)
        {
            // Builds the id followed by the value, left-padded with zeros to Lenght: Id "1",
            // Lenght 2 and value 5 give "105". Zero ints and false bools return "", so the field
            // is dropped, while a true bool returns only the id. A hex value longer than Lenght
            // makes Substring throw.
            string strCode = new string('0', Lenght);
            if (ConvertSpecialData(value) is string v)
            {
                int count = v.Count();
                strCode = count > 0 ? strCode.Substring(count) : "";

                string strValeur = strCode + v.ToString();
                return string.Format("{0}{1}", Id, strValeur);
            }
            return "";
        }

        public object ConvertSpecialData(object data)
        {
            object result = null;
            if (data is bool)
                result = (bool)data ? "" : null;

            else if (data is int)
            {
                int intValeur = (int)data;
                // Positive ints become uppercase hex, so 10 becomes "A"; zero and negatives become
                // null and are left out.
                result = intValeur > 0 ? intValeur.ToString("X") : null;
            }
            else
                result = data;
            return result;
        }

        public static AnnotationLicenceAttribute GetAnnotation(string id)
        {
            AnnotationLicenceAttribute objet = AnnotationsLicence.FirstOrDefault(w => w.Id == id);
            return objet;
        }

        public static List<AnnotationLicenceAttribute> AnnotationsLicence { get; set; } =
            Properties
            .Select(w => w.GetCustomAttribute<AnnotationLicenceAttribute>())
            .Where(w => w != null)
            .ToList();

        public static object ConvertTypeData(string data, Type dataType)
        {
            object result = null;

            if (dataType == typeof(bool))
                result = true;

            else if (dataType == typeof(int))
            {
                // Reverses ConvertSpecialData by reading the characters as hex, so "0A" gives 10.
                // A non-hex string throws, and ConvertLicence catches that.
                int intValeur = int.Parse(data, System.Globalization.NumberStyles.HexNumber);
                result = intValeur;
            }
            else
                result = data;
            return result;
        }
    }


}
