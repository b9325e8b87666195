namespace ZennoTor.Saisies
{
    public abstract class Saisie
    {
        /// <summary>
        /// Id de la saisie
        /// </summary>
        public virtual object Id { get; protected set; }

        /// <summary>
        /// Active la saisie
        /// </summary>
        public virtual bool Active { get; set; }

        /// <summary>
        /// Si la saisie est en cours
        /// </summary>
        public virtual bool EnCours { get; set; }

        public virtual bool RetenterSiEchec { get; set; }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="Id">Identifiant de la saisie. Une fois attribuée, il sera réutilisée pour chaque action.</param>
        /// <param name="Active">La saisie est-elle active au démarrage ?</param>
        /// <param name="RetenterSiEchec">La saisie est-elle relancée en cas d'échec ?</param>
        public Saisie(object Id, bool Active, bool RetenterSiEchec)
        {
            this.Id = Id;
            this.Active = Active;
            this.RetenterSiEchec = RetenterSiEchec;
            EnCours = false;
        }
    }
}
