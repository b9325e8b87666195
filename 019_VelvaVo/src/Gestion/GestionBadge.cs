/*
 * Turns raw reader strings into a (company code, badge code) pair, and checks a badge's validity
 * dates. Both conversion methods work the same way. They strip framing characters added by the
 * reader and reparse numeric text, which drops leading zeros. Then, when
 * Parametres.LongueurCodeBadge is positive and the code is longer than it, they split the leading
 * surplus characters off as the company code. The barcode variant also checks 12- or 13-digit
 * codes against an EAN-13 check digit and removes that digit. DatesValides is independent of the
 * other two and compares a badge's optional bounds with today's date.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Parametrage;
using System;
using System.Linq;

namespace VelvaVo.Gestion
{
    /// <summary>
    /// Stateless helpers; the only setting the conversions read is Parametres.LongueurCodeBadge.
    /// </summary>
    public static class GestionBadge
    {
        // Permet d'enlever le nombre de zéros demandé par le client sur le code lu par les lecture code barre
        public static Tuple<string, string> ConvertionCodeBarreToCodeBaseDeDonnees(string codeBadge)
        {
            // Result is (company code, badge code); a 12- or 13-digit code whose check digit does
            // not match comes back as ("", "").
            string strCodeBadge = codeBadge;
            string CodeEntreprise = "";

            if (strCodeBadge.Contains("\r\n"))
            {
               // Only the text before the first CRLF is kept.
               strCodeBadge = strCodeBadge.Substring(0, strCodeBadge.IndexOf("\r\n") );
            }
            if (strCodeBadge.Contains('A'))
            {
                // Every 'A' becomes '0' before parsing, so "A12345" is later read as the number
                // 12345.
                strCodeBadge = strCodeBadge.Replace('A', '0');
            }
            if (strCodeBadge.Contains("r"))
            {
                // Truncation at the first 'r' runs after the 'A' replacement, and everything from
                // the 'r' onward is discarded.
                strCodeBadge = strCodeBadge.Substring(0, strCodeBadge.IndexOf("r"));
            }

            int intCodeBadge = 0;
            long lngCodeBadge = 0;
            bool estUnNumeric = false;

            // Entered only for text that parses as Int64 and is either 12 or 13 characters long or
            // fits in Int32; any other text keeps its form and counts as non-numeric below.
            if (Int64.TryParse(strCodeBadge, out lngCodeBadge) && (strCodeBadge.Length == 12 || strCodeBadge.Length == 13 || Int32.TryParse(strCodeBadge, out intCodeBadge)))
            {
                if (strCodeBadge.Length == 12)
                {
                    // A 12-digit code is left-padded to 13 so the same weighting applies;
                    // lngCodeBadge was parsed before padding, so its value does not change.
                    strCodeBadge = "0" + strCodeBadge;
                }

                if (strCodeBadge.Length == 13)
                {
                    int intACLM = 0;
                    // The first 12 digits get alternating weights 1 and 3, with weight 1 at index
                    // 0. Example 4006381333931: weight-1 sum 4+0+3+1+3+9=20, weight-3 sum
                    // (0+6+8+3+3+3)*3=69, total 89.
                    for (int i = 0; i < (strCodeBadge.Length - 1); i++)
                    {
                        if (i % 2 == 0)
                        {
                            //Code barre commence à droite : 1, 3, 5...
                            intACLM = intACLM + Convert.ToInt16(strCodeBadge[i]) - Convert.ToInt16('0');
                        }
                        else
                        {
                            //Code barre commence à droite : 2, 4, 6...
                            intACLM = intACLM + (Convert.ToInt16(strCodeBadge[i]) - Convert.ToInt16('0')) * 3;
                        }
                    }

                    int ACML = intACLM % 10;
                    int intCLM = 0;

                    // The check digit is 10 minus the remainder, or 0 when the remainder is 0; for
                    // a total of 89 the remainder 9 gives 1, which matches the last digit of the
                    // example.
                    if (ACML != 0)
                    {
                        intCLM = 10 - ACML;
                    }

                    if (intCLM.ToString() == strCodeBadge[strCodeBadge.Length - 1].ToString())
                    {
                        // Integer division by 10 drops the check digit and any padding zero, so
                        // 4006381333931 becomes "400638133393".
                        strCodeBadge = (lngCodeBadge / 10).ToString();
                        estUnNumeric = true;
                    }
                    else
                    {
                        // With an empty badge code the length test below fails and estUnNumeric
                        // stays false, so the pair returned is ("", "").
                        strCodeBadge = "";
                        CodeEntreprise = "";
                    }
                }
                else
                {
                    // Shorter numbers are reparsed to drop leading zeros, so "000123" becomes
                    // "123".
                    strCodeBadge = intCodeBadge.ToString();
                    estUnNumeric = true;
                }
            }

            // With LongueurCodeBadge 6, "400638133393" gives company "400638" and badge "133393";
            // if the code was numeric, the badge part is reparsed to drop its leading zeros.
            if(Parametres.LongueurCodeBadge > 0 && strCodeBadge.Length > Parametres.LongueurCodeBadge)
            {
                CodeEntreprise = strCodeBadge.Substring(0, (strCodeBadge.Length - Parametres.LongueurCodeBadge));
                strCodeBadge = strCodeBadge.Substring(CodeEntreprise.Length);

                if (estUnNumeric == true)
                {
                    intCodeBadge = 0;
                    if (Int32.TryParse(strCodeBadge, out intCodeBadge))
                    {
                        strCodeBadge = intCodeBadge.ToString();
                    }
                }
            }
            else if(estUnNumeric == true)
            {
                // A numeric code that needs no split gets company code "0"; non-numeric text gets
                // "".
                CodeEntreprise = "0";
            }
            else
            {
                CodeEntreprise = "";
            }

            return new Tuple<string, string>(CodeEntreprise, strCodeBadge);
        }

        // Permet d'enlever le STX (\x02)= 002 en ascci qui s'affiche en début de chaine de caratère
        // et corrige le pb de la douchette laser datalogic
        public static Tuple<string, string> ConvertionCodeBadgeToCodeBaseDeDonnees(string codeBadge)
        {
            // Returns the same pair as the barcode variant but without check-digit handling; only
            // one of the STX, 'm' or 'r' rules is applied, in that order of priority.
            string strCodeBadge = codeBadge;
            string CodeEntreprise = "";

            if (strCodeBadge.Contains("\r\n"))
            {
                strCodeBadge = strCodeBadge.Substring(0, strCodeBadge.IndexOf("\r\n"));
            }
            if (strCodeBadge.Contains(Convert.ToChar(2)))
            {
                // Everything up to and including the first STX is dropped, including any text that
                // comes before it.
                int indexPlus1 = strCodeBadge.IndexOf(Convert.ToChar(2)) + 1;
                int length = strCodeBadge.Length - indexPlus1;
                strCodeBadge = strCodeBadge.Substring(indexPlus1, length);
            }
            else if (strCodeBadge.Contains("m"))
            {
                // The 'm' cut is tried only when there is no STX, and the 'r' cut only when there
                // is neither STX nor 'm'.
                strCodeBadge = strCodeBadge.Substring(0, strCodeBadge.IndexOf("m"));
            }
            else if (strCodeBadge.Contains("r"))
            {
                strCodeBadge = strCodeBadge.Substring(0, strCodeBadge.IndexOf("r"));
            }

            int intCodeBadge = 0;
            bool estUnNumeric = false;

            // Only values in Int32 range count as numeric here; longer digit strings keep their
            // text.
            if (Int32.TryParse(strCodeBadge, out intCodeBadge))
            {
                strCodeBadge = intCodeBadge.ToString();
                estUnNumeric = true;
            }

            // Non-numeric text longer than the configured length is split too, but only numeric
            // codes have the remainder reparsed.
            if (Parametres.LongueurCodeBadge > 0 && strCodeBadge.Length > Parametres.LongueurCodeBadge)
            {
                CodeEntreprise = strCodeBadge.Substring(0, (strCodeBadge.Length - Parametres.LongueurCodeBadge));
                strCodeBadge = strCodeBadge.Substring(CodeEntreprise.Length);

                if (estUnNumeric == true)
                {
                    intCodeBadge = 0;
                    if (Int32.TryParse(strCodeBadge, out intCodeBadge))
                    {
                        strCodeBadge = intCodeBadge.ToString();
                    }
                }
            }
            else if (estUnNumeric == true)
            {
                CodeEntreprise = "0";
            }
            else
            {
                CodeEntreprise = "";
            }

            return new Tuple<string, string>(CodeEntreprise, strCodeBadge);
        }

        // Retourne True si la date du jour est dans la période de validité du badge
        public static bool DatesValides(FGBadge fGBadge)
        {
            // Both bounds are optional and inclusive, and both are compared with today at
            // midnight. A start time later today counts as future, while any end time dated today
            // still passes. An exception leaves the result true.
            bool valides = true;

            try
            {
                if (fGBadge.DateDebutValidite != null)
                {
                    if (fGBadge.DateDebutValidite > DateTime.Now.Date)
                        return false;
                }

                if (fGBadge.DateFinValidite != null)
                {
                    if (fGBadge.DateFinValidite < DateTime.Now.Date)
                        return false;
                }
            }
            catch (Exception eGetUnBadge) { }

            return valides;
        }
    }
}
