/*
 * Keeps the list of IP addresses reserved for licences, loaded once from ReservationLicence.json
 * next to the service assembly. Get builds the single instance on first use. If the file is
 * missing, the constructor writes a template holding one empty entry. Empty addresses never count
 * as reservations, and the counting methods read the list that was loaded.
 */
using Newtonsoft.Json;
using PWLicenceService.Apis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Utils.API;

namespace PWLicenceService
{
    public class ReservationLicence
    {

        private static ReservationLicence Instance { get; set; } = null;

        /// <summary>
        /// CodeBase is turned into a local path so the file sits beside the executable and not in
        /// the working directory.
        /// </summary>
        private static string fichierConfig { get; set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "ReservationLicence.json");

        public List<ReservationAdresseIP> listePostes = new List<ReservationAdresseIP>();

        private ReservationLicence()
        {
            if (File.Exists(fichierConfig))
            {

                using (StreamReader sr = File.OpenText(fichierConfig))
                {

                    if (sr != null)
                    {
                        var data = sr.ReadToEnd();

                        listePostes = JsonConvert.DeserializeObject(data, typeof(List<ReservationAdresseIP>)) as List<ReservationAdresseIP>;

                        sr.Close();
                    }
                }

            }
            else
            {
                // The empty entry only shows the file format; NbReservation and
                // EstAdresseIPReservee both skip empty addresses.
                listePostes.Add(new ReservationAdresseIP(""));

                var content = JsonConvert.SerializeObject(listePostes, Formatting.Indented);

                using (FileStream sw = File.OpenWrite(fichierConfig))
                {
                    if (sw != null)
                    {
                        sw.Write(Encoding.UTF8.GetBytes(content), 0, content.Length);

                        sw.Close();
                    }
                }

            }
        }

        /// <summary>
        /// The file is read only on the first call, so later edits to it take effect only after a
        /// restart.
        /// </summary>
        public static ReservationLicence Get()
        {
            if (Instance == null)
            {
                Instance = new ReservationLicence();
            }

            return Instance;
        }

        public int NbReservation()
        {
            return listePostes.Count(w => w.adresseIP.Length > 0);
        }

        public int NbReservesConnectes(List<string> listeIpConnectes)
        {
            int nb = 0;

            foreach (var s in listePostes.Where(w => w.adresseIP.Length > 0))
            {
                if (listeIpConnectes.Contains(s.adresseIP))
                    nb++;

            }

            return nb;
        }

        /// <summary>
        /// An empty address returns false before the list is searched. Adresse must not be null,
        /// because .Length is read first.
        /// </summary>
        public bool EstAdresseIPReservee(string adresse)
        {
            return adresse.Length > 0 && listePostes.FirstOrDefault(w => w.adresseIP == adresse) != null;
        }
    }

    public class ReservationAdresseIP
    {


        public ReservationAdresseIP(string adresseIP)
        {
            this.adresseIP = adresseIP;
        }

        public string adresseIP { get; private set; }

    }

}
