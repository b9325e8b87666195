/*
 * Turns a weighing record (FHPesees) into registry entries for non-hazardous waste, and reads such
 * entries and pages of them back from JSON. Per-activity settings from the ParametrageRNDTS
 * singleton hold, for each field, a small expression: "@" gives a constant, "$" names a property
 * of the weighing, "#" asks for an enum lookup, and "|" joins segments. getDechetNonDangereux
 * checks the weighing and picks the incoming or outgoing subclass. Its constructor runs
 * affectationDonneesDechet, which resolves every common field through getValeurString, getValeur
 * or getValeurListeString. The incoming constructor then adds its own fields. The small party
 * classes return null from getNewObjectOrNull when their identifying inputs are all empty, so a
 * party with no data stays absent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using EvbeRel.Work;
using System.Linq;
using System.Reflection;

namespace GartaVia.RNDTS
{
    /// <summary>
    /// Holds the fields shared by incoming and outgoing entries and the reflection-based resolver
    /// that fills them. The fields are public rather than properties, so Newtonsoft.Json reads and
    /// writes them by name.
    /// </summary>
    public abstract class DechetNonDangereux//https://github.com/MTES-MCT/GUN-API-registre-dnd
    {
        //créé par prestation RNDTS ou JSON BSDNonDangereuxRequest
        public string identifiantMetier;
        [Required]
        public string codeDechet;
        public string codeDechetBale;
        [Required]
        public string codeTraitement;
        [Required]
        public string codeUnite;
        /// <summary>
        /// Filled from rows of the configured commune code and label pair. When it ends up
        /// non-empty, producteur is set to null during the fill.
        /// </summary>
        public List<Commune> communes;
        public Courtier courtier;
        public DateTime? createdDate;
        public string createdYearUtc;
        public User createdBy;
        [Required]
        public bool dechetPOP;
        [Required]
        public string denominationUsuelle;
        public EcoOrganisme ecoOrganisme;
        public Etablissement etablissement;
        public string id;
        public DateTime? lastModifiedDate;
        public User lastModifiedBy;
        public string numeroDocument;
        public string numeroNotification;
        public string numeroSaisie;
        [Required]
        public Producteur producteur;
        [Required]
        public decimal quantite;
        [Required]
        public List<Transporteur> transporteurs;

        public DechetNonDangereux()
        {
        }

        /// <summary>
        /// Returns null unless the configuration singleton exists, the weighing has an activity,
        /// its waste code is non-empty and has no "*", and that activity has an active
        /// configuration. Direction 1 gives the incoming subclass and 2 the outgoing one. Any other
        /// direction falls back to the activity's configured Sens, "E" or "S"; any other Sens
        /// leaves the result null. Example: direction 0 with Sens "E" gives an incoming entry.
        /// </summary>
        public static DechetNonDangereux getDechetNonDangereux(FHPesees pesee)
        {
            DechetNonDangereux dnd = null;
            if (ParametrageRNDTS.GetInstance() != null)
            {
                if (pesee != null && pesee.PAActivite != null)
                {
                    if (!String.IsNullOrEmpty(pesee.FGCodeNomenclatureDechet_Id) && !pesee.FGCodeNomenclatureDechet_Id.Contains("*"))//on ne prend pas les mesures ou mise en attente
                    {
                        ParametrageDechetNonDangereux pdnd = ParametrageRNDTS.GetInstance().GetParametrageActivite(pesee.PAActivite.Id);
                        if (pdnd != null)
                        {
                            if (pdnd.Actif)
                            {
                                switch (pesee.FGSensMouvement_Sens)//1=entrant  2=sortant
                                {
                                    case 1:
                                        dnd = new DechetNonDangereuxEntrant(pesee, pdnd);
                                        break;
                                    case 2:
                                        dnd = new DechetNonDangereuxSortant(pesee, pdnd);
                                        break;
                                    default:
                                        if (pdnd.Sens == "E")
                                            dnd = new DechetNonDangereuxEntrant(pesee, pdnd);
                                        else if (pdnd.Sens == "S")
                                            dnd = new DechetNonDangereuxSortant(pesee, pdnd);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return dnd;
        }
        /// <summary>
        /// The virtual fill runs from this base constructor but can still test the subclass with
        /// `this is`, because the runtime type is set before any constructor body runs. Subclass
        /// constructor bodies run only after this one.
        /// </summary>
        public DechetNonDangereux(FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            affectationDonneesDechet(pesee, parametrageDechetNonDangereux);
        }


        public object getValeur(FHPesees pesee, string param)
        {
            object valeur = null;
            if (!String.IsNullOrEmpty(param))
            {
                try
                {
                    if (param.StartsWith("@"))//constante
                        valeur = param.Substring(1);
                    else if (param.StartsWith("$"))//champ table 
                        valeur = typeof(FHPesees).GetProperty(param.Substring(1)).GetValue(pesee, null);
                }
                catch (Exception excep)
                {
                    FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur Exception. param=" + param, excep.Message);
                    System.Console.WriteLine(excep.Message);
                }
            }
            return valeur;
        }

        /// <summary>
        /// Builds a table with one string per parameter in each row. If some parameter is a list
        /// path ("$List.Field"), each element of that collection gives one row. List-path columns
        /// read the field from the element; the other columns are resolved with getValeurString
        /// against the weighing, again for every row. Without list paths there is a single row.
        /// Example: "$L.A" and "$L.B" over a collection of three elements give three rows of [A,
        /// B].
        /// </summary>
        public List<string[]> getValeurListeString(FHPesees pesee, params string[] param)
        {
            List<string[]> valeurs = new List<string[]>();
            List<string> valeursString = new List<string>();
            if (param != null && param.Length > 0)
            {
                List<Tuple<string, bool>> listeProp = new List<Tuple<string, bool>>();
                foreach (string pa in param)
                {
                    // Item2 is true when the parameter starts with "$" and contains a dot.
                    listeProp.Add(new Tuple<string, bool>(pa, (pa.Contains(".") && pa.StartsWith("$"))));
                }
                if (listeProp.Where(w => w.Item2).Count() > 0)
                {
                    // Only the first list path's prefix chooses the collection. Any later list
                    // path is read from that same element, using only its part after the first
                    // dot.
                    string nomListe = listeProp.Where(w => w.Item2).FirstOrDefault().Item1.Substring(0, listeProp.Where(w => w.Item2).FirstOrDefault().Item1.IndexOf("."));
                    PropertyInfo propListe = typeof(FHPesees).GetProperty(nomListe.Substring(1));//exemple champs FUTPesees
                    if (propListe == null)
                    {
                        FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeurListeString Property is null. prop=" + nomListe.Substring(1), "");
                    }
                    else
                    {
                        object valListe = propListe.GetValue(pesee, null);
                        try
                        {
                            if (valListe != null)
                            {
                                // An element without the named property makes GetProperty return
                                // null and GetValue throw. The catch below swallows this, so rows
                                // already added are kept and the remaining elements are skipped.
                                foreach (object objet in (valListe as System.Collections.IEnumerable))
                                {
                                    string[] c = new string[param.Length];
                                    for (int i = 0; i < param.Length; i++)
                                    {
                                        if (listeProp[i].Item2)
                                        {
                                            string prop = listeProp[i].Item1.Substring(listeProp[i].Item1.IndexOf(".") + 1);
                                            object valProp = objet.GetType().GetProperty(prop).GetValue(objet);
                                            c[i] = valProp == null ? null : valProp.ToString();
                                        }
                                        else
                                        {
                                            c[i] = getValeurString(pesee, listeProp[i].Item1);
                                        }
                                    }
                                    valeurs.Add(c);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    valeurs = new List<string[]>();
                    string[] d = new string[param.Length];
                    for (int i = 0; i < param.Length; i++)
                    {
                        d[i] = getValeurString(pesee, param[i]);
                    }
                    // A resolution where every column is null gives an empty list rather than a
                    // row of nulls, so callers see Count 0.
                    if (d.Any(v => v != null))
                        valeurs.Add(d);
                }
            }
            return valeurs;
        }

        //retourne la liste des valeurs param ou 
        //@: constante
        //null: en cas d'erreur
        //$: champ 
        public List<string> getValeurListeString(FHPesees pesee, string param)
        {
            // A "$List.Field" parameter returns one string per element of the named collection,
            // with null for null field values. Any other parameter returns a one-element list, or
            // null when its value resolves to null. Null is also returned for an empty parameter,
            // a missing collection property or a null collection.
            List<string> valeurs = null;
            if (!String.IsNullOrEmpty(param))
            {
                if (param.Contains(".") && param.StartsWith("$"))//nécessite une liste . est le séparateur exemple FUTPesees.PASiteGeographique | @:
                {
                    string nomListe = param.Substring(0, param.IndexOf("."));
                    PropertyInfo propListe = typeof(FHPesees).GetProperty(nomListe.Substring(1));//exemple champs FUTPesees
                    if (propListe == null)
                    {
                        FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeurListeString Property is null. prop=" + nomListe.Substring(1), "");
                    }
                    else
                    {
                        object valListe = propListe.GetValue(pesee, null);
                        try
                        {
                            if (valListe != null)
                            {
                                // The list is created before the loop, so an exception partway
                                // through returns the elements read so far rather than null.
                                valeurs = new List<string>();
                                string param1 = param.Substring(param.IndexOf(".") + 1);
                                foreach (object objet in (valListe as System.Collections.IEnumerable))
                                {
                                    object valProp = objet.GetType().GetProperty(param1).GetValue(objet);
                                    valeurs.Add(valProp == null ? null : valProp.ToString());
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    string valeur = getValeurString(pesee, param);
                    if (valeur != null)
                        valeurs = new List<string>() { valeur };
                }
            }
            return valeurs;
        }

        //retourne la valeur param ou 
        //$: champ 
        //null: en cas d'erreur
        //#: pour tableau s'il y a plusieur valeur #NomProprietéTableau:NomChamp
        public string getValeurString(FHPesees pesee, string param)
        {
            // Splits the parameter on '|' and appends each segment's result in order; a segment
            // starting with any other character adds nothing. The result stays null until some
            // segment appends, so it is null when every field read is null. Example: "@FR-|$P"
            // with P holding 42 gives "FR-42". "@" alone appends an empty string and so gives ""
            // rather than null.
            string valeur = null;
            if (!String.IsNullOrEmpty(param))
            {
                string[] tab = param.Split('|');
                try
                {
                    foreach (string s in tab)
                    {
                        if (s.StartsWith("@"))//constante
                            valeur += s.Substring(1);
                        else if (s.StartsWith("$"))//champ 
                        {
                            // A missing property is logged and only that segment is skipped; later
                            // segments still append.
                            PropertyInfo prop = typeof(FHPesees).GetProperty(s.Substring(1));
                            if (prop == null)
                            {
                                FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur Property is null. prop=" + s.Substring(1), "");
                            }
                            else
                            {
                                object val = typeof(FHPesees).GetProperty(s.Substring(1)).GetValue(pesee, null);
                                if (val != null)
                                    valeur += val.ToString();
                            }
                        }

                        else if (s.StartsWith("#"))//tableau avec des valeurs enum nomenclature enumter
                        { //#NomProprietéTableau:NomChamp:NomChampEnum
                            // For "#A:B" or "#A:X:B", the first segment names an enum set in the
                            // configuration and the last names a property of the weighing; a
                            // middle segment is not read. The text appended is valeurRNDTS of the
                            // first entry whose noPowerWeight equals that property's integer
                            // value; no match appends nothing. Example: "#E:P" with P = 3 appends
                            // E's value for noPowerWeight 3.
                            string nomCTableau = s.Substring(1).Split(':').FirstOrDefault();
                            string nomCTableauChamp = s.Substring(1).Split(':').LastOrDefault();
                            if (nomCTableau != null && nomCTableauChamp != null)
                            {
                                PropertyInfo propTab = typeof(FHPesees).GetProperty(nomCTableauChamp);
                                if (propTab == null)
                                {
                                    FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur Property is null. champ=" + nomCTableauChamp, "");
                                }
                                else
                                {
                                    object valTab = typeof(FHPesees).GetProperty(nomCTableauChamp).GetValue(pesee, null);
                                    // A boxed int? is either null or a boxed int, so this test
                                    // passes only for a set integer value. A property of any other
                                    // type appends nothing and logs nothing.
                                    if (valTab != null && valTab is int? && (valTab as int?).HasValue)
                                    {
                                        EnumRNDTS eRNDTS = ParametrageRNDTS.GetInstance().getEnumRNDTS(nomCTableau);
                                        if (eRNDTS != null)
                                        {
                                            ValeurEnumRNDTS veRNDTS = eRNDTS.Value.FirstOrDefault(w => w.noPowerWeight == (valTab as int?));
                                            if (veRNDTS != null)
                                                valeur += veRNDTS.valeurRNDTS;
                                        }
                                        else
                                        {
                                            FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur erreur type enum. typeEnum=" + nomCTableau, "");
                                        }

                                    }
                                }

                            }
                            else
                            {
                                FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur erreur. prop=" + s, "");
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    // The exception ends the loop, and valeur keeps whatever was appended before
                    // it.
                    FichierLog.EcrireMessageFichierLog("DechetNonDangereux.getValeur Exception. param=" + param, excep.Message);
                    System.Console.WriteLine(excep.Message);
                }
            }
            return valeur;
        }
        /// <summary>
        /// Takes the parameter block for this entry's direction, DonneesEntrant for incoming or
        /// DonneesSortant for outgoing, and overwrites each field from it. If that block is null,
        /// nothing changes. Each party is built with its getNewObjectOrNull, so a party whose
        /// identifying values all resolve empty stays null.
        /// </summary>
        public virtual void affectationDonneesDechet(FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            if (parametrageDechetNonDangereux != null)
            {
                ParametrageDonneesDechetNonDangereux parametrageDD = null;
                if (this is DechetNonDangereuxEntrant)
                    parametrageDD = parametrageDechetNonDangereux.DonneesEntrant;
                else if (this is DechetNonDangereuxSortant)
                    parametrageDD = parametrageDechetNonDangereux.DonneesSortant;
                if (parametrageDD != null)
                {
                    this.identifiantMetier = getValeurString(pesee, parametrageDD.identifiantMetier);
                    this.codeDechet = getValeurString(pesee, parametrageDD.codeDechet);
                    this.codeDechetBale = getValeurString(pesee, parametrageDD.codeDechetBale);
                    this.codeTraitement = getValeurString(pesee, parametrageDD.codeTraitement);
                    this.codeUnite = getValeurString(pesee, parametrageDD.codeUnite);

                    // Passing two parameters gives rows of exactly two columns, code then label,
                    // so the length check below holds for every row produced here.
                    List<string[]> valeursCommuneProducteur = getValeurListeString(pesee, parametrageDD.communes_codeInsee, parametrageDD.communes_libelle);
                    List<Commune> cP = null;
                    if (valeursCommuneProducteur != null && valeursCommuneProducteur.Count() > 0)
                    {
                        cP = new List<Commune>();
                        foreach (string[] cParam in valeursCommuneProducteur)
                        {
                            if (cParam != null && cParam.Length >= 2)
                            {
                                cP.Add(new Commune()
                                {
                                    codeInsee = cParam[0],
                                    libelle = cParam[1]

                                });
                            }
                        }

                    }
                    // When no row was produced, communes keeps its previous value; this matters
                    // when the fill is run again on an existing entry.
                    if (cP != null)
                        communes = cP;

                    this.courtier = Courtier.getNewObjectOrNull(
                        getValeurString(pesee, parametrageDD.courtier_numeroRecipisse),
                        getValeurString(pesee, parametrageDD.courtier_raisonSociale),
                        getValeurString(pesee, parametrageDD.courtier_numeroIdentification),
                        getValeurString(pesee, parametrageDD.courtier_type));

                    this.createdBy = User.getNewObjectOrNull(getValeurString(pesee, parametrageDD.createdBy_prenom),
                           getValeurString(pesee, parametrageDD.createdBy_nom));

                    // Only a "$" parameter naming a DateTime property gives a date; a "@" constant
                    // is a string and becomes null here.
                    this.createdDate = getValeur(pesee, parametrageDD.createdDate) as DateTime?;
                    this.createdYearUtc = getValeurString(pesee, parametrageDD.createdYearUtc);

                    object valeurPOP = getValeur(pesee, parametrageDD.dechetPOP);
                    bool popConstante;
                    // A string constant is parsed with bool.TryParse, so "@true" or "@True" gives
                    // true, while "@oui" or any unparsable text gives false. A bool property gives
                    // its value, and anything else gives false.
                    this.dechetPOP = valeurPOP is string ? (bool.TryParse((string)valeurPOP, out popConstante) && popConstante) : (valeurPOP as bool?).GetValueOrDefault();
                    this.denominationUsuelle = getValeurString(pesee, parametrageDD.denominationUsuelle);

                    this.ecoOrganisme = EcoOrganisme.getNewObjectOrNull(
                        getValeurString(pesee, parametrageDD.ecoOrganisme_raisonSociale),
                        getValeurString(pesee, parametrageDD.ecoOrganisme_numeroIdentification));

                    this.etablissement = Etablissement.getNewObjectOrNull(
                        getValeurString(pesee, parametrageDD.etablissement_fonctionnelId),
                        getValeurString(pesee, parametrageDD.etablissement_raisonSociale));

                    this.id = getValeurString(pesee, parametrageDD.id);
                    this.lastModifiedBy = User.getNewObjectOrNull(getValeurString(pesee, parametrageDD.lastModifiedBy_prenom),
                           getValeurString(pesee, parametrageDD.lastModifiedBy_nom));
                    this.lastModifiedDate = getValeur(pesee, parametrageDD.lastModifiedDate) as DateTime?;

                    this.numeroDocument = getValeurString(pesee, parametrageDD.numeroDocument);
                    this.numeroNotification = getValeurString(pesee, parametrageDD.numeroNotification);
                    this.numeroSaisie = getValeurString(pesee, parametrageDD.numeroSaisie);

                    // The producer is filled only when there are no commune rows; when communes
                    // exist it is left null.
                    if(communes==null || communes.Count==0) // s'il n'y a pas de commune producteur
                        this.producteur = Producteur.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDD.producteur_raisonSociale),
                            getValeurString(pesee, parametrageDD.producteur_numeroIdentification),
                            Adresse.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDD.producteur_adresse_codePostal),
                            getValeurString(pesee, parametrageDD.producteur_adresse_commune),
                            getValeurString(pesee, parametrageDD.producteur_adresse_libelle),
                            getValeurString(pesee, parametrageDD.producteur_adresse_pays)),
                            getValeurString(pesee, parametrageDD.producteur_type));
                    else
                        this.producteur = null;
                    // Only a decimal property gives a value; a constant or a property of another
                    // numeric type becomes 0 through GetValueOrDefault. The unit check ignores
                    // case. With unit "T", 12250 becomes 12.25 and then 12.2, because Math.Round
                    // rounds half to even by default. Other units keep the value and round it to
                    // 0.1.
                    this.quantite = (getValeur(pesee, parametrageDD.quantite) as decimal?).GetValueOrDefault();
                    if ((codeUnite ?? "").ToUpper().Contains("T"))
                        this.quantite = Math.Round(this.quantite / 1000m, 1);
                    else
                        this.quantite = Math.Round(this.quantite, 1);

                    // The list always has one entry, which is null when the carrier has no
                    // identifying values.
                    this.transporteurs = new List<Transporteur>()
                    {
                        Transporteur.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDD.transporteurs_numeroRecepisse),
                            getValeurString(pesee, parametrageDD.transporteurs_raisonSociale),
                            getValeurString(pesee, parametrageDD.transporteurs_numeroIdentification),
                            Adresse.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDD.transporteurs_adresse_codePostal),
                            getValeurString(pesee, parametrageDD.transporteurs_adresse_commune),
                            getValeurString(pesee, parametrageDD.transporteurs_adresse_libelle),
                            getValeurString(pesee, parametrageDD.transporteurs_adresse_pays)),
                            getValeurString(pesee, parametrageDD.transporteurs_type))
                    };
                }
            }
        }

        /// <summary>
        /// Uses the same checks as getDechetNonDangereux, without the Actif check and the choice of
        /// direction, but it also requires an activity Id. If any check fails, the fields keep
        /// their defaults.
        /// </summary>
        public DechetNonDangereux(FHPesees pesee)
        {
            if (ParametrageRNDTS.GetInstance() != null)
            {
                if (pesee != null && pesee.PAActivite != null && pesee.PAActivite.Id != null)
                {
                    if (!String.IsNullOrEmpty(pesee.FGCodeNomenclatureDechet_Id) && !pesee.FGCodeNomenclatureDechet_Id.Contains("*"))
                    {
                        ParametrageDechetNonDangereux pdnd = ParametrageRNDTS.GetInstance().GetParametrageActivite(pesee.PAActivite.Id);
                        if (pdnd != null)
                        {
                            affectationDonneesDechet(pesee, pdnd);
                        }
                    }
                }
            }
        }
    }
    public class Destinataire
    {
        public string adresseDestination;
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        [Required]
        public Adresse adresse;
        [Required]
        public string type;
        /// <summary>
        /// Returns null only when the destination address, name and identifier are all empty and
        /// the address is null; a type alone does not create an object. Spaces are stripped from
        /// the identifier, so "123 456 789" becomes "123456789"; only the space character is
        /// removed.
        /// </summary>
        public static Destinataire getNewObjectOrNull(string ad, string rs, string s, Adresse a, string t)
        {
            if (String.IsNullOrEmpty(ad) && String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s) && a == null)
                return null;
            else
                return new Destinataire()
                {
                    adresseDestination = ad,
                    raisonSociale = rs,
                    numeroIdentification = s == null ? null : s.Replace(" ", ""),
                    adresse = a,
                    type = t
                };
        }
    }
    public class Transporteur
    {
        public string numeroRecepisse;
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        [Required]
        public Adresse adresse;
        [Required]
        public string type;
        /// <summary>
        /// Returns null only when the receipt number, name and identifier are empty and there is no
        /// address; the type is ignored in this test. Spaces are stripped from the identifier.
        /// </summary>
        public static Transporteur getNewObjectOrNull(string nr, string rs, string s, Adresse a, string t)
        {
            if (String.IsNullOrEmpty(nr) && String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s) && a == null)
                return null;
            else
                return new Transporteur()
                {
                    numeroRecepisse = nr,
                    raisonSociale = rs,
                    numeroIdentification = s == null ? null : s.Replace(" ", ""),
                    adresse = a,
                    type = t
                };
        }
    }
    public class Producteur
    {
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        [Required]
        public Adresse adresse;
        [Required]
        public string type;
        /// <summary>
        /// Returns null only when the name and identifier are empty and the address is null; the
        /// type alone does not create a producer.
        /// </summary>
        public static Producteur getNewObjectOrNull(string rs, string s, Adresse a, string t)
        {
            if ( String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s) && a == null)
                return null;
            else
                return new Producteur()
                {
                    raisonSociale = rs,
                    numeroIdentification = s == null ? null : s.Replace(" ", ""),
                    adresse = a,
                    type = t
                };
        }
    }
    public class Adresse
    {
        [Required]
        public string codePostal;
        [Required]
        public string commune;
        [Required]
        public string libelle;
        [Required]
        public string pays;
        /// <summary>
        /// Returns null only when all four parts are empty. A single non-empty part is enough to
        /// create an Adresse, with the other parts kept as given, including null.
        /// </summary>
        public static Adresse getNewObjectOrNull(string cp, string c, string l, string p)
        {
            if (String.IsNullOrEmpty(cp) && String.IsNullOrEmpty(c) && String.IsNullOrEmpty(l) && String.IsNullOrEmpty(p))
                return null;
            else
                return new Adresse()
                {
                    codePostal = cp,
                    commune = c,
                    libelle = l,
                    pays = p
                };
        }


    }
    public class EtablissementOrigine
    {
        public string adressePriseEnCharge;
        [Required]
        public Adresse adresse;
        /// <summary>
        /// Returns null only when the pickup address is empty and there is no Adresse.
        /// </summary>
        public static EtablissementOrigine getNewObjectOrNull(string apec, Adresse a)
        {
            if (String.IsNullOrEmpty(apec) && a == null)
                return null;
            else
                return new EtablissementOrigine() { adressePriseEnCharge = apec, adresse = a };
        }
    }
    public class Expediteur
    {
        public string adressePriseEnCharge;
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        [Required]
        public Adresse adresse;
        [Required]
        public string type;
        /// <summary>
        /// Returns null only when the pickup address, name and identifier are empty and the address
        /// is null; the type is ignored in this test. Spaces are stripped from the identifier.
        /// </summary>
        public static Expediteur getNewObjectOrNull(string apec, string rs, string s, Adresse a, string t)
        {
            if (String.IsNullOrEmpty(apec) && String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s) && a == null)
                return null;
            else
                return new Expediteur()
                {
                    adressePriseEnCharge = apec,
                    raisonSociale = rs,
                    numeroIdentification = s == null ? null : s.Replace(" ", ""),
                    adresse = a,
                    type = t
                };
        }
    }
    public class Etablissement
    {
        [Required]
        public string fonctionnelId;
        [Required]
        public string raisonSociale;
        /// <summary>
        /// Returns null only when both the identifier and the name are empty.
        /// </summary>
        public static Etablissement getNewObjectOrNull(string fid, string rs)
        {
            if (String.IsNullOrEmpty(fid) && String.IsNullOrEmpty(rs))
                return null;
            else
                return new Etablissement() { fonctionnelId = fid, raisonSociale = rs };
        }
    }
    public class Commune
    {
        [Required]
        public string codeInsee;
        [Required]
        public string libelle;
        /// <summary>
        /// Returns null only when both the INSEE code and the label are empty.
        /// </summary>
        public static Commune getNewObjectOrNull(string ci, string l)
        {
            if (String.IsNullOrEmpty(ci) && String.IsNullOrEmpty(l))
                return null;
            else
                return new Commune() { codeInsee = ci, libelle = l };
        }

        /// <summary>
        /// Returns null only when both lists are null. If one list is null, the other side is
        /// filled with "": codes ["A","B"] with no labels give two communes with empty labels. Two
        /// lists of different lengths give an empty list, not null.
        /// </summary>
        public static List<Commune> getNewObjectsOrNull(List<string> ci, List<string> l)
        {
            List<Commune> cP = new List<Commune>();
            if (ci == null && l == null)
                return null;
            else
            {
                if (l == null)
                {
                    foreach (string code in ci)
                        cP.Add(new Commune() { codeInsee = code, libelle = "" });
                }
                else if (ci == null)
                {
                    foreach (string libelle in l)
                        cP.Add(new Commune() { codeInsee = "", libelle = libelle });
                }
                else if (ci.Count == l.Count)
                {
                    for (int i = 0; i < ci.Count; i++)
                        cP.Add(new Commune() { codeInsee = ci[i], libelle = l[i] });
                }
              return cP;
            }
        }
    }
    public class Courtier
    {
        [Required]
        public string numeroRecipisse;
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        [Required]
        public string type;
        /// <summary>
        /// Returns null only when the receipt number, name and identifier are all empty; the type
        /// is not considered. Spaces are stripped from the identifier.
        /// </summary>
        public static Courtier getNewObjectOrNull(string nr, string rs, string s, string t)
        {
            if (String.IsNullOrEmpty(nr) && String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s))
                return null;
            else
                return new Courtier() { numeroRecipisse = nr, raisonSociale = rs, numeroIdentification = s == null ? null : s.Replace(" ", ""), type = t };
        }
    }
    public class EcoOrganisme
    {
        [Required]
        public string raisonSociale;
        [Required]
        public string numeroIdentification;
        /// <summary>
        /// Returns null only when both the name and the identifier are empty. Spaces are stripped
        /// from the identifier.
        /// </summary>
        public static EcoOrganisme getNewObjectOrNull(string rs, string s)
        {
            if ( String.IsNullOrEmpty(rs) && String.IsNullOrEmpty(s))
                return null;
            else
                return new EcoOrganisme()
                {
                    raisonSociale = rs,
                    numeroIdentification =  s == null ? null : s.Replace(" ", "")
                };
        }
    }
    public class User
    {
        [Required]
        public string prenom;
        [Required]
        public string nom;
        /// <summary>
        /// Returns null only when both the first name and the last name are empty.
        /// </summary>
        public static User getNewObjectOrNull(string p, string n)
        {
            if (String.IsNullOrEmpty(p) && String.IsNullOrEmpty(n))
                return null;
            else
                return new User() { prenom = p, nom = n };
        }
    }

    /// <summary>
    /// One page of incoming entries read from JSON, with the total element and page counts and
    /// flags for the first and last page.
    /// </summary>
    public class ListeDechetsNonDangereuxEntrant
    {
        public int totalElements;
        public int totalPages;
        public bool isFirst;
        public bool isLast;
        public List<DechetNonDangereuxEntrant> content;

        /// <summary>
        /// Returns null for null input or when deserialization yields null, such as for the JSON
        /// text "null". Malformed JSON throws from Newtonsoft.Json, since nothing here catches it.
        /// </summary>
        public static ListeDechetsNonDangereuxEntrant getFromJson(string json)
        {
            ListeDechetsNonDangereuxEntrant dnde = null;
            if (json != null)
            {
                object o = JsonConvert.DeserializeObject(json, typeof(ListeDechetsNonDangereuxEntrant));
                if (o != null && o is ListeDechetsNonDangereuxEntrant)
                    dnde = o as ListeDechetsNonDangereuxEntrant;
            }
            return dnde;
        }
    }

    /// <summary>
    /// Incoming entry: adds the reception date, the sender and the weighing time to the common
    /// fields.
    /// </summary>
    public class DechetNonDangereuxEntrant : DechetNonDangereux
    {
        //créé par prestation RNDTS ou JSON BSDNonDangereuxRequest
        [Required]
        public string dateReception;
        [Required]
        public Expediteur expediteur;
        [Required]
        public string heurePeseeDechet;

        /// <summary>
        /// Newtonsoft.Json uses this constructor in getFromJson, so the JSON values fill an entry
        /// that otherwise keeps default values.
        /// </summary>
        public DechetNonDangereuxEntrant() : base()
        {
        }
        /// <summary>
        /// Returns null for null input or a null deserialization result. Malformed JSON throws from
        /// Newtonsoft.Json.
        /// </summary>
        public static DechetNonDangereuxEntrant getFromJson(string json)
        {
            DechetNonDangereuxEntrant dnde = null;
            if (json != null)
            {
                object o = JsonConvert.DeserializeObject(json, typeof(DechetNonDangereuxEntrant));
                if (o != null && o is DechetNonDangereuxEntrant)
                    dnde = o as DechetNonDangereuxEntrant;
            }
            return dnde;
        }
        /// <summary>
        /// The base constructor has already filled the common fields from DonneesEntrant; this body
        /// then adds the fields that only incoming entries have.
        /// </summary>
        public DechetNonDangereuxEntrant(FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux) : base(pesee, parametrageDechetNonDangereux)
        {
            affectationDonneesDechetEntrant(pesee, parametrageDechetNonDangereux);
        }
        /// <summary>
        /// Requires the settings object and its DonneesEntrant to be non-null, since both are used
        /// directly. The date becomes year-month-day and the time 24-hour hours:minutes. Either
        /// falls back to the current moment when its parameter does not give a DateTime, such as a
        /// constant or a null property.
        /// </summary>
        public void affectationDonneesDechetEntrant(FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            this.dateReception = (getValeur(pesee, parametrageDechetNonDangereux.DonneesEntrant.dateReception) as DateTime?  ?? DateTime.Now).ToString("yyyy-MM-dd");
            this.expediteur = Expediteur.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_adressePriseEnCharge),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_raisonSociale),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_numeroIdentification),
                            Adresse.getNewObjectOrNull(
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_adresse_codePostal),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_adresse_commune),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_adresse_libelle),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_adresse_pays)),
                            getValeurString(pesee, parametrageDechetNonDangereux.DonneesEntrant.expediteur_type));
            this.heurePeseeDechet = (getValeur(pesee, parametrageDechetNonDangereux.DonneesEntrant.heurePeseeDechet) as DateTime? ?? DateTime.Now).ToString("HH:mm");
        }
        /// <summary>
        /// Refreshes an existing incoming entry in the same order as the constructor: common fields
        /// first, then incoming fields. It does not repeat the factory's Actif or waste-code
        /// checks. Communes keep their old value when no commune row resolves.
        /// </summary>
        public void UpdateDechetEntrant(FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            affectationDonneesDechet(pesee, parametrageDechetNonDangereux);
            affectationDonneesDechetEntrant(pesee, parametrageDechetNonDangereux);
        }
        public bool controleCoheranceDonnees()
        {
            bool err = false;
            return err;
        }
    }
}
