/*
 * Plain data classes in the Trackdechets namespace, each deriving from Obj of its own type and
 * holding only auto-properties, with no logic of their own.
 */
using System.Collections.Generic;

namespace GartaVia.Trackdechets
{
    public class Installation:Obj<Installation>  
    {
        public string codeS3ic { get; set; }
        public string urlFiche { get; set; }
        /// <summary>
        /// Nested lists stay null until set; they are not initialized to empty.
        /// </summary>
        public List<Rubrique> rubriques { get; set; }
        public List<Declaration> declarations { get; set; }
    }
    public class PageInfo:Obj<PageInfo>
    {
        /// <summary>
        /// Cursors at both ends of a page plus two flags for more pages in either direction.
        /// </summary>
        public string  startCursor { get; set; }  
        public string  endCursor { get; set; }  
        /// <summary>
        /// Nullable so an absent value stays null instead of reading as false.
        /// </summary>
        public bool? hasNextPage { get; set; }  
        public bool? hasPreviousPage { get; set; }
    }
    public class Rubrique:Obj<Rubrique>
    {  
        public string rubrique { get; set; }  
        public string alinea { get; set; }  
        public string etatActivite { get; set; }  
        public string regimeAutorise { get; set; }  
        public string activite { get; set; }  
        public string category { get; set; }  
        public string volume { get; set; }  
        public string unite { get; set; }  
        /// <summary>
        /// Typed nested object rather than text, unlike the other members of Rubrique.
        /// </summary>
        public WasteType wasteType { get; set; }
    }
    public class TraderReceipt:Obj<TraderReceipt>
    {
        public string id { get; set; }  
        public string receiptNumber { get; set; }  
        /// <summary>
        /// Nullable, so a receipt without a limit holds null rather than DateTime.MinValue.
        /// </summary>
        public System.Nullable<System.DateTime> validityLimit { get; set; }  
        public string department { get; set; }
    }
    public class TransporterReceipt:Obj<TransporterReceipt>
    {
        public string id { get; set; }  
        public string receiptNumber { get; set; }  
        public System.Nullable<System.DateTime> validityLimit { get; set; }  
        public string department { get; set; }
    }
    
    public class User:Obj<User>
    {
        public string id { get; set; }  
        public string email { get; set; }  
        public string name { get; set; }  
        /// <summary>
        /// Plain bool, so a missing value reads as false.
        /// </summary>
        public bool isAdmin { get; set; }  
        public string phone { get; set; } 
        /// <summary>
        /// Companies linked to the user, null until set.
        /// </summary>
        public List<CompanyPrivate> companies { get; set; }
    } 
    public class VhuAgrement:Obj<VhuAgrement>
    {
        public string id { get; set; }  
        public string agrementNumber { get; set; }  
        public string department { get; set; }
    }
    public class Form:Obj<Form>
    {
        public string id { get; set; }  
        public string readableId { get; set; }  
        public string customId { get; set; }
    }
}
