using TelneTec;
using RalroTix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using static NorreVel.Liaison;

namespace PellaBex
{
    public class Nanotech : Detecteur
    {
        /// <summary>
        /// Stays null if the settings file cannot be read or holds no list; both reading methods
        /// then return ErreurInconnue.
        /// </summary>
        public ParamNanotech paramNanotech { get; set; } = null;

        /// <summary>
        /// Static, so all instances share one settings file holding the entries of every detector,
        /// told apart by Id. CodeBase is a URI, so it is turned into a local path before its folder
        /// is taken.
        /// </summary>
        public static string fichierParam { get; private set; } =
            Path.Combine(Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath),
                "AMK_Radioactivite.Nanotech.json");

        /// <summary>
        /// Constructeur qui set la liaison
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="Actif"></param>
        public Nanotech(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) :
            base(Id, Libelle, null, NoStation, Actif)
        {
            try
            {
                bool editConfig = false;
                // Kept as the whole list so that, when an entry is added, every other detector's
                // entry is written back with it.
                List<ParamNanotech> lparamNanotech = null;
                if (File.Exists(fichierParam))
                {
                    using (StreamReader sr = File.OpenText(fichierParam))
                    {
                        if (sr != null)
                        {
                            string s = sr.ReadToEnd();
                            lparamNanotech = JsonConvert.DeserializeObject(s, typeof(List<ParamNanotech>)) as List<ParamNanotech>;
                            if (lparamNanotech != null)
                            {
                                // The first entry whose Id matches is used, so any later
                                // duplicates of the same Id are ignored.
                                paramNanotech = lparamNanotech.FirstOrDefault(w => w.Id == Id);
                                if (paramNanotech == null)
                                {
                                    // Default settings are appended for an unknown Id, and the
                                    // file is rewritten below.
                                    paramNanotech = new ParamNanotech(this.Id);
                                    lparamNanotech.Add(paramNanotech);
                                    editConfig = true;
                                }
                            }
                            sr.Close();
                        }
                    }
                }
                else
                {
                    // With no settings file, a one-entry list is created and saved, so the next
                    // start finds it.
                    editConfig = true;
                    paramNanotech = new ParamNanotech(this.Id);
                    lparamNanotech = new List<ParamNanotech>()
                    {
                        paramNanotech
                    };
                }

                if (editConfig)
                {
                    // The full list is written as indented JSON, encoded in UTF-8 just below.
                    string fConfiguration = JsonConvert.SerializeObject(lparamNanotech, Newtonsoft.Json.Formatting.Indented);

                    using (FileStream file = File.OpenWrite(fichierParam))
                    {
                        if (file != null)
                        {
                            byte[] octets = Encoding.UTF8.GetBytes(fConfiguration);
                            file.Write(octets, 0, octets.Length);
                            file.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Acquittement alarme
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction AcquittementAlarme()
        {
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Lecture des alarmes
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureAlarme()
        {
            // Stays ErreurInconnue when there are no settings, the file is missing, the file is
            // empty, or an exception is caught below.
            EReponseFonction t = EReponseFonction.ErreurInconnue;

            try
            {
                if (paramNanotech != null)
                {
                    if (File.Exists(paramNanotech.getDossierFichier()))
                    {
                        using (StreamReader sr = File.OpenText(paramNanotech.getDossierFichier()))
                        {
                            if (sr != null)
                            {
                                List<string> lignes = new List<string>();
                                while (!sr.EndOfStream) lignes.Add(sr.ReadLine());
                                // Only the first line matters here, so a single line is enough,
                                // unlike the five that LectureMesure needs.
                                if (lignes.Count > 0)
                                {
                                    t = EReponseFonction.FonctionReussie;
                                    string ligne0 = lignes[0];

                                    // "OK" is tested first, so a line containing both words counts
                                    // as no alarm. Unlike LectureMesure, this method leaves the
                                    // file in place.
                                    if (ligne0.Contains("OK"))
                                    {
                                        alarmeVoieSomme = false;
                                    }
                                    else if (ligne0.Contains("RAD"))
                                    {
                                        alarmeVoieSomme = true;
                                    }
                                    else
                                    {
                                        // An unknown status word gives an error even though t was
                                        // already set to success, and the alarm flag keeps its
                                        // previous value.
                                        return EReponseFonction.ErreurInconnue;
                                    }
                                }
                            }
                            else
                            {
                                t = EReponseFonction.ErreurCommandeImpossible;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            return t;
        }

        /// <summary>
        /// Lecture des mesures, bruit de fond, seuils et mesures max du détecteur
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureMesure()
        {
            // Unlike LectureAlarme, read errors here are not caught, so exceptions from opening or
            // reading the file reach the caller.
            EReponseFonction t = EReponseFonction.ErreurInconnue;

            if (paramNanotech != null)
            {
                if (File.Exists(paramNanotech.getDossierFichier()))
                {
                    using (StreamReader sr = File.OpenText(paramNanotech.getDossierFichier()))
                    {
                        if (sr != null)
                        {
                            List<string> lignes = new List<string>();
                            while (!sr.EndOfStream) lignes.Add(sr.ReadLine());
                            // Fewer than five lines leaves t at ErreurInconnue, and the file is
                            // neither parsed nor deleted.
                            if (lignes.Count >= 5)
                            {
                                t = EReponseFonction.FonctionReussie;
                                string ligne0 = lignes[0];
                                if (ligne0.Contains("OK"))
                                {
                                    alarmeVoieSomme = false;
                                }
                                else if (ligne0.Contains("RAD"))
                                {
                                    alarmeVoieSomme = true;
                                }
                                else
                                {
                                    return EReponseFonction.ErreurInconnue;
                                }

                                decimal val;
                                // Lines after the fifth are looped over but match no case. A line
                                // that fails to parse keeps the field's earlier value. Parsing
                                // uses the current culture's number format.
                                for (int i = 1; i < lignes.Count; i++)
                                {
                                    val = 0.0m;
                                    if (decimal.TryParse(lignes[i].Trim(), out val))
                                    {
                                        switch (i)
                                        {
                                            case 1: mesureMaxVoie1 = val; break;
                                            case 2: mesureMaxVoie2 = val; break;
                                            case 3: bruitFondVoie1 = val; break;
                                            case 4: bruitFondVoie2 = val; break;
                                        }
                                    }
                                }

                                // For example, the lines "RAD", "12.5", "3", "0.4" and "0.6" give
                                // an alarm, a summed maximum of 15.5 and a summed background of
                                // 1.0.
                                mesureMaxVoieSomme = mesureMaxVoie1 + mesureMaxVoie2;
                                bruitFondVoieSomme = bruitFondVoie1 + bruitFondVoie2;
                            }
                        }
                        else
                        {
                            t = EReponseFonction.ErreurCommandeImpossible;
                        }
                        sr.Close();
                    }


                    try
                    {
                        // The file is deleted only after a successful read, so each file is
                        // consumed once. A bad status line returns early above and keeps the file.
                        if (t == EReponseFonction.FonctionReussie) File.Delete(paramNanotech.getDossierFichier());
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// Test la liaison avec le module
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TestLiaison()
        {
            // There is no link to test, so this always reports success.
            return EReponseFonction.FonctionReussie;
        }
    }
}
