/*
 * Keeps a single licence state, a Proprietes object stored as encrypted JSON in a file, and
 * enforces its limits. New creates the instance, which either loads the file or writes the
 * defaults. The static checks then read and write fields by name through GetValue and SetValue,
 * and each write re-saves the whole file. Keys are id-tagged hex segments between two CRC-8 hex
 * checks. generateKey builds a key from a machine serial and a Proprietes, and ReadLicence checks
 * a key against this machine and, when it passes, replaces the stored properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;

namespace AldaBex
{
    public class Licence
    {
        /// <summary>
        /// CanWeigh, CheckDay, CanSetWeight and ReadLicence dereference this without a null check,
        /// so a successful New must come first.
        /// </summary>
        private static Licence Instance;
        public Proprietes Proprietes { get; private set; } = new Proprietes();
        private object Locker = new object();
        private string fichierLicence = "AldaBex.cle";

        private Licence()
        {
            try
            {

                // If the file exists but cannot be decrypted or deserialised, the initializer's
                // defaults stay in place.
                if (System.IO.File.Exists(fichierLicence))
                {
                    try
                    {
                        using (System.IO.StreamReader file = new System.IO.StreamReader(fichierLicence))
                        {
                            string crypt = file.ReadToEnd();
                            string json = Utils.API.CryptageApi.Decrypt(crypt);
                            Proprietes = Newtonsoft.Json.JsonConvert.DeserializeObject<Proprietes>(json);
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    // With no file present, the defaults are saved at once so that later runs find
                    // one.
                    try
                    {
                        string crypt = Utils.API.CryptageApi.Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(Proprietes));
                        using (System.IO.StreamWriter file = new System.IO.StreamWriter(fichierLicence))
                        {
                            file.WriteLine(crypt);
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception)
            { }
        }

        public static Licence New(string acces)
        {
            // A wrong access string creates nothing but still returns the current instance, which
            // stays null until a correct call.
            if (acces == "0112")
                if (Instance == null)
                {
                    Instance = new Licence();
                }
            return Instance;
        }

        public static Licence Get()
        {
            return Instance;
        }

        public static int GetMaxUsers()
        {
            if (Instance != null)
                return Instance.Proprietes.NombreUtilisateurs;
            else
                return 0;
        }

        public void SetValue(string propertyName, object propertyValue)
        {
            // Every write re-serialises and saves the full property set. Writes share this lock,
            // but GetValue does not take it.
            lock (Locker)
                if (Instance != null)
                {
                    // An unknown name makes GetProperty return null, and the exception is thrown
                    // here, outside the try.
                    Instance.Proprietes.GetType().GetProperty(propertyName).SetValue(Proprietes, propertyValue);
                    try
                    {
                        string crypt = Utils.API.CryptageApi.Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(Proprietes));
                        using (System.IO.StreamWriter file = new System.IO.StreamWriter(fichierLicence))
                        {
                            file.WriteLine(crypt);
                        }
                    }
                    catch (Exception) { }
                }
        }

        public object GetValue(string propertyName)
        {
            object result = null;
            if (Instance != null)
            {
                try
                {
                    // An unknown name yields null because the exception is caught.
                    result = Instance.Proprietes.GetType().GetProperty(propertyName).GetValue(Proprietes);
                }
                catch (Exception) { }
            }
            return result;
        }

        public T GetValue<T>(string propertyName)
        {
            return (T)GetValue(propertyName);
        }

        public static bool CanWeigh()
        {
            bool result = false;
            CheckDay();
            Utils.API.ModeApplication modeApplication = Instance.GetValue<Utils.API.ModeApplication>("ModeApplication");
            // Only demo mode is metered. With the default limit of 100, counts 0 to 99 pass, which
            // allows 100 weighings per month.
            if (modeApplication == Utils.API.ModeApplication.Demo)
            {
                int fluxActuel = Instance.GetValue<int>("FluxActuel");
                int limitationFlux = Instance.GetValue<int>("LimitationFlux");
                result = fluxActuel < limitationFlux;
            }
            else
                result = true;
            return result;
        }

        public static void CheckDay()
        {
            DateTime temp = DateTime.Today;
            DateTime jour = new DateTime(temp.Year, temp.Month, 1);
            DateTime JourInitial = Instance.GetValue<DateTime>("InitDay");
            // Resets the counter when the stored day is before the first of the current month. The
            // default InitDay is DateTime.MinValue, so the first check resets.
            if (JourInitial < jour)
            {
                Instance.SetValue("FluxActuel", 0);
                Instance.SetValue("InitDay", temp);
            }
        }

        public static bool CanSetWeight()
        {
            bool result = false;
            if (CanWeigh())
            {
                // Counts the weighing and saves it, so each true result uses one unit of the demo
                // quota.
                int fluxActuel = Instance.GetValue<int>("FluxActuel");
                fluxActuel++;
                Instance.SetValue("FluxActuel", fluxActuel);
                result = true;
            }
            else
                result = false;
            return result;
        }

        #region Calcule et Lecture codes
        /// <summary>
        /// Bitwise CRC-8 with initial value 0 that handles each byte's lowest bit first, XORing
        /// 0x8C in after each shift when the bits differ. Empty input gives 0. Both key checks
        /// format the result as two uppercase hex digits.
        /// </summary>
        public static byte crc8(byte[] str)
        {
            int lenght = str.Length;

            int i, j;
            byte data;
            byte crc = 0;
            int position = 0;
            while (lenght-- != 0)
            {
                data = str[position++];
                for (i = 0; i < 8; i++)
                {
                    j = 1 & (data ^ crc);
                    crc >>= 1;
                    data >>= 1;
                    if (j != 0)
                    {
                        crc ^= 0x8C;
                    }
                }
            }
            return crc;
        }

        public static string lectureNumeroSerieOrdinateur()
        {
            string result = "";

            try
            {
                // Takes the serial of a volume whose drive letter contains "C". If several match,
                // the last one enumerated wins.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Volume WHERE DriveLetter is not null"))
                {
                    foreach (ManagementObject query in searcher.Get())
                    {
                        object letter = query["DriveLetter"];
                        if (letter != null)
                        {

                            if (letter.ToString().ToUpper().Contains("C"))
                                if (query["SerialNumber"] != null)
                                    result = query["SerialNumber"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = "";
            }
            // Left-pads with zeros to at least 12 characters, so a failed query gives twelve
            // zeros; longer serials are kept whole.
            while (result.Length < 12)
                result = result.Insert(0, "0");

            return result;
        }

        public static bool ReadLicence(string licence)
        {
            // cle de generation des 2 premiers caracteres  
            string cleok1 = new string(licence.Take(2).ToArray());

            // cle de generation du dernier octet
            string cleofinal = new string(licence.Skip(licence.Length - 2).ToArray());

            // licence sans (mode + cles)
            string licencecode = new string(licence.Skip(2).Take(licence.Length - 4).ToArray());

            // calcule cle ok1
            string cle1 = crc8(Encoding.ASCII.GetBytes(lectureNumeroSerieOrdinateur())).ToString("X2");

            //comparaison
            bool cleok1Ok = cleok1 == cle1;


            // calcule cle ok2
            string cle2 = crc8(Encoding.ASCII.GetBytes(cleok1 + licencecode)).ToString("X2");

            //comparaison
            bool cleof2 = cleofinal == cle2;



            // Every segment must decode. All three checks use non-short-circuit &, and nothing
            // changes unless all pass.
            List<PropertyResult> result = ConvertLicence(licencecode);
            bool VeriCodeLicience = result.All(w => w.IsValid);

            if (cleok1Ok & cleof2 & VeriCodeLicience)
            {
                // Starts from fresh defaults and writes each annotated default back, which also
                // saves the file. This resets the counter, InitDay and mode fields that the key
                // does not carry, and fields missing from the key keep their defaults.
                Get().Proprietes = new Proprietes();
                List<AnnotationLicenceAttribute> annotations = AnnotationLicenceAttribute.AnnotationsLicence;
                foreach (AnnotationLicenceAttribute item in annotations)
                    Get().SetValue(item.PropertyName, item.Property.GetValue(Get().Proprietes));
                // Segment values overwrite those defaults; if an id repeats, its last value wins.
                foreach (PropertyResult item in result)
                    Get().SetValue(item.Property.Name, item.Value);

                // Version 1 selects demo mode. Any other value, including an absent one (default
                // 0), selects standard.
                if (Get().Proprietes.Version == 1)
                    Get().SetValue("ModeApplication", Utils.API.ModeApplication.Demo);
                else
                    Get().SetValue("ModeApplication", Utils.API.ModeApplication.Standard);
            }
            bool resultatVerification = cleok1Ok & cleof2 & VeriCodeLicience;

            return resultatVerification;
        }

        /// <summary>
        /// Decodes the body from left to right: one id character, then as many characters as that
        /// id's Lenght. For example "10523" gives NombreUtilisateurs 5 from "1"+"05" and
        /// NombrePonts 3 from "2"+"3".
        /// </summary>
        public static List<PropertyResult> ConvertLicence(string licence)
        {
            string licencecode = licence;
            List<PropertyResult> resultat = new List<PropertyResult>();
            while (licencecode.Length > 0)
            {
                PropertyResult result = new PropertyResult();
                try
                {
                    // The id is removed before any lookup can fail. An unknown id throws through
                    // the null annotation, and the segment is marked invalid. Each pass removes at
                    // least one character, so the loop always ends.
                    string strId = new string(licencecode.Take(1).ToArray());
                    string id = strId;
                    licencecode = new string(licencecode.Skip(1).ToArray());
                    AnnotationLicenceAttribute annotation = AnnotationLicenceAttribute.GetAnnotation(id);
                    string strValeur = new string(licencecode.Take(annotation.Lenght).ToArray());
                    object valeur = AnnotationLicenceAttribute.ConvertTypeData(strValeur, annotation.Property.PropertyType);
                    // The value is skipped only after it converts, so a bad value is read again as
                    // ids.
                    licencecode = new string(licencecode.Skip(annotation.Lenght).ToArray());

                    result.Value = valeur;
                    result.Property = annotation.Property;
                    result.IsValid = true;
                }
                catch (Exception)
                {
                    result.IsValid = false;
                }

                resultat.Add(result);
            }
            return resultat;
        }

        /// <summary>
        /// ReadLicence compares cle1 with the CRC of lectureNumeroSerieOrdinateur's padded result,
        /// so serialNumber must match that string exactly.
        /// </summary>
        public static string generateKey(string serialNumber, Proprietes propriete)
        {
            //lecture des pointage des propriete via des attributs
            List<AnnotationLicenceAttribute> annotations = AnnotationLicenceAttribute
                .AnnotationsLicence
                .OrderBy(w => w.Id)
                .ToList();

            //generation d'une liste de chaine en fonction du format definit via les attributs
            List<string> annotationsValues = new List<string>();
            foreach (AnnotationLicenceAttribute annotation in annotations)
            {
                // Zero and false values give empty segments and are read back as defaults.
                string stringValue = annotation.getStringFormat(annotation.Property.GetValue(propriete));
                annotationsValues.Add(stringValue);
            }

            //melange
            Random rng = new Random();
            // Fisher–Yates shuffle of the segments. Each segment carries its own id, so
            // ConvertLicence does not depend on order, and the same inputs give different keys on
            // each call.
            int n = annotationsValues.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                string value = annotationsValues[k];
                annotationsValues[k] = annotationsValues[n];
                annotationsValues[n] = value;
            }

            string cleok1 = serialNumber;

            byte cle1 = crc8(Encoding.ASCII.GetBytes(cleok1));

            //insertion cle1
            annotationsValues.Insert(0, cle1.ToString("X2"));

            //cle2 
            byte cle2 = crc8(Encoding.ASCII.GetBytes(string.Join("", annotationsValues)));
            //insertion cle2
            annotationsValues.Add(cle2.ToString("X2"));

            string licence = string.Join("", annotationsValues);
            return licence;
        }
        #endregion
    }
}
