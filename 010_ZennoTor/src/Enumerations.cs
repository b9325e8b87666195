/*
 * Declares three enumerations; members have no explicit values, so each counts from zero.
 */
using System;

namespace ZennoTor
{
    public enum ETypeEvenement
    {
        Information, Avertissement, Exception, Commande
    }

    public enum EAlarme
    {
        PerteCommunication, RepriseCommunication, PassagePontSansPesee
    }

    public enum EResultatEtape
    {
        /// <summary>
        /// EnCours is zero, the default of an unassigned field.
        /// </summary>
        EnCours, Reussie, Echec
    }
}
