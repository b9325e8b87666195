using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using Microsoft.Win32;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel
{
    public partial class BordereauRDLC
    {
        public static PropertyInfo[] FHBordereau;

        public static BordereauRDLC New(FHBordereau fHBordereau, PAActivite_Impression pAActivite_Impression=null)
        {
            BordereauRDLC vm = null;
            if (fHBordereau != null)
            {
                vm = new BordereauRDLC();
                if (vm != null) vm.fill(fHBordereau);
            }
            return vm;
        }

        public static BordereauRDLC New(FHBordereau fHBordereau, TKTicket tKTicket)
        {
            var vm = new BordereauRDLC(tKTicket);
            if (vm != null) vm.fill(fHBordereau);
            return vm;
        }

        #region TKTicket
        public TKTicket TKTicket { get; set; } = new TKTicket() { Paysage = false, Font = "Cambria", Format = 4 };
        #endregion TKTicket

        #region variable de sauvegarde/d'init
        private int idImage = 5000;
              
        protected Int32 typeFormatTicket = 0;
        protected decimal multiplicateurPosition = 1.0M;
        protected int fontSize7 = 7;
        protected int fontSize8 = 8;
        protected int fontSize9 = 9;
        protected int fontSize10 = 10;
        protected int fontSize12 = 12;
        protected int fontSize14 = 14;
        protected int fontSize16 = 16;
        protected int fontSize18 = 18;
        protected int fontSize20 = 20;
        #endregion

        #region constructeur
        
        internal BordereauRDLC(TKTicket tKTicket) : this() { TKTicket = tKTicket; }

        internal BordereauRDLC()
        {
        }
        #endregion constructeur
        
        #region Methode utilitaire
        public string getFHBordereauStringValueFromProperties<T>(T objectT, params String[] columnsName)
        {
            string value = "";
            if (columnsName != null && columnsName.Count() > 0)
            {
                var propertiesObjectT_columnsName = typeof(T).GetProperties()
                    .Where(w => columnsName.Contains(w.Name))
                    .ToArray();
                if (propertiesObjectT_columnsName != null && propertiesObjectT_columnsName.Count() > 0)
                {
                    List<String> listValue = new List<String>();
                    foreach (var p in propertiesObjectT_columnsName)
                    {
                        var v = p.GetValue(objectT);
                        if (v != null) listValue.Add(v.ToString());                        
                    }
                    value = string.Join(" ", listValue) ?? "";
                }
            }
            return value;
        }
        public string getFHBordereauStringValueFromProperties<T>(ICollection<T> objectsT, params String[] columnsName)
        {
            string value = "";
            List<String> listValue = new List<String>();
            foreach (var oT in objectsT)
            {
                listValue.Add(getFHBordereauStringValueFromProperties(oT, columnsName));
            }
            value = string.Join(", ", listValue) ?? "";
            return value;
        }                
        #endregion

        public virtual void fill(FHBordereau fHBordereau)
        {            
            if (typeFormatTicket == 1 || typeFormatTicket == 2)
            {
                //Ticket
                multiplicateurPosition = 0.70M;
                fontSize8 = 5;
                fontSize9 = 6;
                fontSize10 = 7;
                fontSize12 = 8;
                fontSize14 = 10;
                fontSize16 = 12;
                fontSize18 = 13;
                fontSize20 = 14;                
            }

            switch (typeFormatTicket)
            {
                case 1:
                    ajoutObjetsTKTicket(fHBordereau, false);
                    break;
                case 2:
                    ajoutObjetsTKTicket(fHBordereau, false);
                    ajoutObjetsTKTicket(fHBordereau, true);
                    break;
                default: //0
                    ajoutObjetsTKTicket(fHBordereau, false );
                    break;
            }

        }                
    }
}
