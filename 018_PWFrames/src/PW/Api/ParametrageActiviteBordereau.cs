/*
 * Holds the routing for an activity, telling which FromTable feeds ToEmetteur, ToDestination,
 * ToNegociant and ToTransporteur, plus four defaults shared by all instances. The static
 * constructor loads those defaults from application settings once, with a stored -1 read as no
 * value. Each static setter updates the cached field, writes it back to settings and saves right
 * away. Settings errors are swallowed on load and on save, leaving the initial empty strings and
 * nulls.
 */
using EvbeRel.API;
using System;

namespace PW.Api
{
    public class ParametrageActiviteBordereau
    {
        public enum FromTable { PAActivite, FGChantier, FGDestination, FGNegociant, FGOrigine, FGTransporteur, FGTiers }

        #region Local Params
        static string _Dechet_MentionsReglements1="", _Dechet_MentionsReglements2="";
        static int? _Dechet_Conditionnement=null;
        static int? _Dechet_ConditionnementNombreColis=null;
        #endregion


        /// <summary>
        /// Default routing: ToEmetteur from PAActivite, and the other three from FGDestination,
        /// FGNegociant and FGTransporteur.
        /// </summary>
        public ParametrageActiviteBordereau(string activiteId) : this(activiteId, FromTable.PAActivite, 
            FromTable.FGDestination, FromTable.FGNegociant, FromTable.FGTransporteur)
        {
        }
       
        public string PAActivite_Id = "";
        public FromTable? ToEmetteur = null;
        public FromTable? ToDestination = null;
        public FromTable? ToNegociant = null;
        public FromTable? ToTransporteur = null;

        public ParametrageActiviteBordereau(string activiteId, FromTable toEmetteur, FromTable toDestination,
            FromTable toNegociant, FromTable toTransporteur)
        {
            PAActivite_Id = activiteId;
            ToEmetteur = toEmetteur;
            ToDestination = toDestination;
            ToNegociant = toNegociant;
            ToTransporteur = toTransporteur;
        }

        
        /// <summary>
        /// Runs once before the class is first used; a stored value above -1 becomes the nullable
        /// value, so 0 loads as 0 and -1 loads as null.
        /// </summary>
        static ParametrageActiviteBordereau()
        {
            try
            {
                _Dechet_MentionsReglements1 = PW.Properties.Settings.Default.Dechet_MentionsReglements1;
                _Dechet_MentionsReglements2 = PW.Properties.Settings.Default.Dechet_MentionsReglements2;
                _Dechet_Conditionnement = PW.Properties.Settings.Default.Dechet_Conditionnement>-1?
                    new int?( PW.Properties.Settings.Default.Dechet_Conditionnement):null;

                _Dechet_ConditionnementNombreColis = PW.Properties.Settings.Default.Dechet_ConditionnementNombreColis > -1 ?
                    new int?(PW.Properties.Settings.Default.Dechet_ConditionnementNombreColis) : null;

            }
            catch (Exception)
            {

            }
        }

        public static string Dechet_MentionsReglements1
        {
            get { return _Dechet_MentionsReglements1; }
            set { _Dechet_MentionsReglements1 = value;

                PW.Properties.Settings.Default.Dechet_MentionsReglements1 = _Dechet_MentionsReglements1;
                SauveValeursParDefaut();

            }
        }
        public static string Dechet_MentionsReglements2
        {
            get { return _Dechet_MentionsReglements2; }
            set { _Dechet_MentionsReglements2 = value;

                PW.Properties.Settings.Default.Dechet_MentionsReglements2 = _Dechet_MentionsReglements2;
                SauveValeursParDefaut();

            }
        }

        /// <summary>
        /// Null is written to settings as -1. Any value not above -1 reloads as null on the next
        /// run, so setting -3 is cached as -3 now but reads back as null after a restart.
        /// </summary>
        public static int? Dechet_Conditionnement
        {
            get { return _Dechet_Conditionnement; }
            set { _Dechet_Conditionnement = value;

                if (_Dechet_Conditionnement.HasValue)
                    PW.Properties.Settings.Default.Dechet_Conditionnement = _Dechet_Conditionnement.Value;
                else
                    PW.Properties.Settings.Default.Dechet_Conditionnement = -1;

                    SauveValeursParDefaut();
            }
        }
        public static int? Dechet_ConditionnementNombreColis
        {
            get { return _Dechet_ConditionnementNombreColis; }
            set { _Dechet_ConditionnementNombreColis = value;

                if (_Dechet_ConditionnementNombreColis.HasValue)
                    PW.Properties.Settings.Default.Dechet_ConditionnementNombreColis = _Dechet_ConditionnementNombreColis.Value;
                else
                    PW.Properties.Settings.Default.Dechet_ConditionnementNombreColis = -1;

                    SauveValeursParDefaut();

            }
        }

        /// <summary>
        /// Saves the whole settings store after each change; a failing save is ignored, but the
        /// cached value and the in-memory setting have still changed.
        /// </summary>
        static void SauveValeursParDefaut()
        {
            try
            {
                PW.Properties.Settings.Default.Save();
            }
            catch (Exception) { }
        }
    }
}
