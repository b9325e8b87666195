namespace RalroTix
{
    public enum  EReponseFonction
    {
        FonctionReussie,            // La commande s'est terminée avec succès 
        ErreurCommandeImpossible,   // Erreur lors de l'exécution de la commande
        FonctionIndisponible,       // La fonction n'est pas compatible avec le contrôleur présent
        ErreurInconnue,             // Erreur qui n'est pas compté dans les 3 autre + code erreur non trouvé
        ErreurCommunication // Le Péripherique a une erreur de communication avec la passerelle
    }
}
