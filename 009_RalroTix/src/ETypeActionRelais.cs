namespace RalroTix
{
    public enum ETypeActionRelais
    {
        //ReglageInterne
        SeuilBas,
        //Pont
        FinPeseeEntree,
        FinPeseeSortie,
        FinPeseeAvecTare,
        FinPesee,
        PeseeEnCours,
        //Robot
        AccesAutorise,
        AccesRefuse,
        //Borne
        ForcerOuvert,
        ForcerFerme,
        EnService,
        EntreeValidationEntree,
        EntreeValidationSortie,
        EntreeAnnulation,
        EntreeIdentificationEntree,
        EntreeIdentificationSortie,
        AccesAutoriseBadgeAcces,
        AccesAutoriseBadgePesage
    }
}
