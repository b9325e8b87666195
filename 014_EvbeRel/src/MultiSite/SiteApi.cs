/*
 * Holds the current site's id and designation and the address and port of the synchronisation
 * service, all as static state. Init fills the address and port from application settings unless
 * InitParamsService set them first, then reads the site from the first PGParametre row. urlService
 * builds the URL that PWSynchroHubClient compares against to decide when to rebuild its client.
 */
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using System;
using System.Linq;
using System.Reflection;

namespace EvbeRel.MultiSite
{
    public static class SiteApi
    {
        static string _CurrentSiteId = "";
        public static string CurrentSiteId {
            get { 
                return _CurrentSiteId;  
            } 
            private set
            {
                _CurrentSiteId = value;
            }
        }

        static string _CurrentSiteDesignation = "";
        public static string CurrentSiteDesignation
        {
            get
            {
                return _CurrentSiteDesignation;
            }
            private set
            {
                _CurrentSiteDesignation = value;
            }
        }

        private static string ServiceAdress = "";
        private static int ServicePortTCP = 5555;
        public static string urlService
        {
            get
            {
                return string.Format("{0}{1}:{2}/", "http://", ServiceAdress, ServicePortTCP);
            }
            private set
            {

            }
        }
        /// <summary>
        /// Leaves the values untouched when the PGParametre type, the set, its first row or that
        /// row's V_Site is missing, and resets both to empty if anything throws.
        /// </summary>
        private static void InitCurrentSiteId()
        {
            try
            {
                
                var type = Assembly.GetAssembly(typeof(Z_Parametre)).GetTypes().FirstOrDefault(t => t.Name == "PGParametre");
                if (type != null)
                {
                    using (var context = new workEntities())
                    {
                        var _obj = new NavigationObject(context, "PGParametre");
                        _obj.Next();
                        // The navigation object's current element is expected to be the
                        // PGParametre set; any other value fails the cast and becomes null.
                        System.Data.Entity.DbSet<PGParametre> dbSetParemetre = _obj.getCurrentElement() as System.Data.Entity.DbSet<PGParametre>;

                        if (dbSetParemetre != null)
                            if (dbSetParemetre.FirstOrDefault() != null)
                                if ((dbSetParemetre.FirstOrDefault() as PGParametre).V_Site != null)
                                {
                                    CurrentSiteId = (dbSetParemetre.FirstOrDefault() as PGParametre).V_Site.Id;
                                    CurrentSiteDesignation = (dbSetParemetre.FirstOrDefault() as PGParametre).V_Site.Designation;
                                }
                        
                    }
                }
                   
            }
            catch (Exception ex)
            {
                CurrentSiteId = "";
                CurrentSiteDesignation = "";
            }
        }

        public static void InitParamsService(string serviceAdress, int portTCP)
        {
            try
            {
                ServiceAdress = serviceAdress;
                ServicePortTCP = portTCP;
            }
            catch (Exception ex)
            {

            }
        }

        public static void Init()
        {
            try
            {
                // Settings are read only while no address has been set, so values passed to
                // InitParamsService beforehand are kept.
                if (ServiceAdress.Length == 0)
                {
                    ServiceAdress = EvbeRel.API.SettingsPropertiesApi.getProperty<string>("UrlSynchro");
                    ServicePortTCP = EvbeRel.API.SettingsPropertiesApi.getProperty<int>("PortSynchro");
                }
                    
            }
            catch (Exception ex)
            {

            }
            // Runs even when reading the settings failed.
            InitCurrentSiteId();
        }
               
    }
}
