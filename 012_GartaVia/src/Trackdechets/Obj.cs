/*
 * Entity classes that mirror API response objects. Each one derives from Obj of itself, so the
 * shared static getPropertiesList can describe its fields without needing an instance. For a given
 * level, the method reads the entity's public properties by reflection and skips those marked
 * Obsolete. It joins the rest into a comma-separated list, and it expands entity-typed properties
 * and entity lists into nested braces by calling itself reflectively at the next level. The
 * Interface senders call it at level 0 and wrap the result in the response property's name to form
 * the GraphQL selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GartaVia.Trackdechets
{

    /// <summary>
    /// Template des entités
    /// </summary>
    /// <typeparam name="T">class de l'entité</typeparam>
    public abstract class Obj<T> where T : class
    {
        /// <summary>
        /// Interroger la liste relliste des propriétés de l'objet en Json en appelant la méthode getPropertiesList
        /// à l'aide d'un appel de type réflexion pour ne pas pas obliger à passer par des instances
        /// </summary>
        /// <param name=niv>Niveau courant de l'appel,0=object principal, 1=sous-object</param> 
        public static string getPropertiesList(int niv = 0)
        {
            string retour = "";
            // Depth cap: level 0 is the queried object and level 1 is its direct sub-entities. Any
            // deeper call returns empty, which makes the caller drop that property.
            if (niv <= 1)
            {
                foreach (PropertyInfo f in typeof(T).GetProperties())
                {
                    string ligneRedultat = "";
                    // With inherit set to false, only an attribute declared on this property
                    // counts. An Obsolete property adds nothing, not even a separator.
                    if (f.GetCustomAttributes(typeof(ObsoleteAttribute), false).Length == 0) // propriété non abandonnée
                    {
                        // The separator depends only on what has already been accumulated, so the
                        // first kept property gets none. A property that is dropped later discards
                        // its own comma along with its name.
                        if (!string.IsNullOrEmpty(retour)) { ligneRedultat += ", "; }
                        ligneRedultat += f.Name;
                        // Generic type names carry a backtick arity suffix, so this matches a base
                        // type of Obj`1 and also InputObj`1. A property of such an entity type is
                        // expanded into braces.
                        if (f.PropertyType.BaseType.Name.Contains("Obj`")) // Il faut descendre au niveau au dessus
                        {
                            // Appel du sous-niveau
                            var methodinfo = f.PropertyType.GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                            if (methodinfo != null)
                            {
                                // FlattenHierarchy finds the static method inherited from Obj of
                                // the property type, so Invoke runs with that type as T and needs
                                // no instance.
                                string subRetour = methodinfo.Invoke(null, new object[] { niv + 1 }).ToString();
                                // An empty sub-list comes from level 2 or from a type with no kept
                                // properties. The property is dropped because an empty selection
                                // set is not valid GraphQL.
                                if(string.IsNullOrEmpty(subRetour)) { ligneRedultat = "";  } // Il n'y a pas de sous-nivaeau identifié, on ne va pas le prendre en compte
                                else { ligneRedultat += " { " + subRetour + " } "; }
                            }
                            else { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                        }
                        else if (f.PropertyType.IsGenericType && f.PropertyType.Name.Contains("List`"))  // Il faut descendre dans une liste d'objets
                        {
                            // Appel du sous-niveau
                            var typeargs = f.PropertyType.GetGenericArguments().FirstOrDefault();
                            // An entity list expands into its element type's fields. The else-if
                            // below keeps lists of string, enum or primitive elements as a bare
                            // name and drops any other list.
                            if (typeargs != null && typeargs.BaseType.Name.Contains("Obj`"))
                            {
                                var methodinfo = typeargs.GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                                if (methodinfo != null)
                                {
                                    string subRetour = methodinfo.Invoke(null, new object[] { niv + 1 }).ToString();
                                    if (string.IsNullOrEmpty(subRetour)) { ligneRedultat = ""; } // Il n'y a pas de sous-nivaeau identifié, on ne va pas le prendre en compte
                                    else { ligneRedultat += " { " + subRetour + " } "; }
                                }
                                else { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                            }
                            else if (typeargs == null || !(typeargs == typeof(string) || typeargs.IsEnum || typeargs.IsPrimitive)) { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                        }
                    }
                    // Ajout au résultat final
                    retour += ligneRedultat;
                }
            }
            return retour;
        }
    }


    public class AuthPayload : Obj<AuthPayload>
    {
        public string token { get; set; }
        /// <summary>
        /// User derives from Obj, as the Interface constraints require. So when AuthPayload is
        /// listed at level 0, user expands into User's fields at level 1.
        /// </summary>
        public User user { get; set; }
    }
    public class BrokerReceipt : Obj<BrokerReceipt>
    {
        public string id { get; set; }
        public string receiptNumber { get; set; }
        /// <summary>
        /// Nullable value types have ValueType as their base type, so validityLimit is listed as a
        /// plain field name.
        /// </summary>
        public DateTime? validityLimit { get; set; }
        public string department { get; set; }
    }
    public class CompanyMember : Obj<CompanyMember>
    {
        public string id { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public UserRole role { get; set; }
        public bool isActive { get; set; }
        public bool isPendingInvitation { get; set; }
        public bool isMe { get; set; }
    }

    public class CompanyPrivate : Obj<CompanyPrivate>
    {
        public string id { get; set; }
        public List<CompanyType> companyTypes { get; set; }
        public string gerepId { get; set; }
        public int? securityCode { get; set; }
        public CompanyVerificationStatus verificationStatus { get; set; }
        public string contactEmail { get; set; }
        public string contactPhone { get; set; }
        public string website { get; set; }
        /// <summary>
        /// When CompanyPrivate is listed at level 0, users expands into CompanyMember's fields.
        /// When CompanyPrivate is reached at level 1 through CompanyPrivateEdge.node, the deeper
        /// call returns empty and users is dropped.
        /// </summary>
        public List<CompanyMember> users { get; set; }
        public UserRole userRole { get; set; }
        public string givenName { get; set; }
        public string siret { get; set; }
        public string vatNumber { get; set; }
        public string address { get; set; }
        public string name { get; set; }
        public string naf { get; set; }
        public string libelleNaf { get; set; }
        public Installation installation { get; set; }
        public TransporterReceipt transporterReceipt { get; set; }
        public TraderReceipt traderReceipt { get; set; }
        public BrokerReceipt brokerReceipt { get; set; }
        public VhuAgrement vhuAgrementDemolisseur { get; set; }
        public VhuAgrement vhuAgrementBroyeur { get; set; }
        /// <summary>
        /// A list of strings, which the scalar-list branch keeps as the bare name
        /// ecoOrganismeAgreements.
        /// </summary>
        public List<string> ecoOrganismeAgreements { get; set; }
        public bool? allowBsdasriTakeOverWithoutSignature { get; set; }
    }

    public class CompanyPrivateConnection : Obj<CompanyPrivateConnection>
    {
        public int? totalCount {  get; set; }
        public PageInfo pageInfo { get; set; }
        public List<CompanyPrivateEdge> edges { get; set; }
    }
    public class CompanyPrivateEdge : Obj<CompanyPrivateEdge>
    {
        public string cursor { get; set; }
        /// <summary>
        /// Listing CompanyPrivateEdge at level 0 gives cursor, then node with its fields in braces.
        /// Node's entity-typed fields, such as brokerReceipt, would fall at level 2 and are
        /// dropped.
        /// </summary>
        public CompanyPrivate node { get; set; }
    }
    public class CompanyPublic : Obj<CompanyPublic>
    {
        public string siret { get; set; }
        public string vatNumber { get; set; }
        public string codePaysEtrangerEtablissement { get; set; }
        public string etatAdministratif { get; set; }
        public string statutDiffusionEtablissement { get; set; }
        public string address { get; set; }
        public string codeCommune { get; set; }
        public string name { get; set; }
        public string naf { get; set; }
        public string libelleNaf { get; set; }
        public Installation installation { get; set; }
        public string contactEmail { get; set; }
        public string contactPhone { get; set; }
        public string website { get; set; }
        public bool isRegistered { get; set; }
        public List<CompanyType> companyTypes { get; set; }
        public List<string> ecoOrganismeAgreements { get; set; }
        public bool allowBsdasriTakeOverWithoutSignature { get; set; }
        public TransporterReceipt transporterReceipt { get; set; }
        public TraderReceipt traderReceipt { get; set; }
        public BrokerReceipt brokerReceipt { get; set; }
        public VhuAgrement vhuAgrementDemolisseur { get; set; }
        public VhuAgrement vhuAgrementBroyeur { get; set; }
    }
    public class Declaration : Obj<Declaration>
    {
        public string annee { get; set; }
        public string codeDechet { get; set; }
        public string libDechet { get; set; }
        public GerepType gerepType { get; set; }
    }
    /// <summary>
    /// Worked example: for ResponseQueriesEcoOrganismes, SendQueryList builds { ecoOrganismes { id,
    /// name, siret, address, handleBsdasri } }, with all five properties listed as plain names.
    /// </summary>
    public class EcoOrganisme : Obj<EcoOrganisme>
    {
        public string id { get; set; }
        public string name { get; set; }
        public string siret { get; set; }
        public string address { get; set; }
        public bool handleBsdasri { set; get; }
    }
}
