using System;
using System.Collections.Generic;

using RalroTix;
using RalroTix.GroupesPeripheriques;

using ZennoTor.Actions;
using ZennoTor;

namespace ZennoTor.Controles
{
     /// <summary>
    /// Classe permettant de réaliser des controles récurrents telle que la presence d'un chiffre dans un champs par exemple.
    /// </summary>
    public abstract class Controle
    {
        
    }

    /// <summary>
    /// Classe permettant de réaliser des controles sur les données.
    /// </summary>
    public class ControleDonnee : Controle
    {
        private Func<String, String, IEnumerable<Expression>, Tuple<Boolean, List<ActionEtape>>> FonctionExecuteControle;

        /// <summary>
        /// Reference de la table concernée par le controle.
        /// </summary>
        public virtual String RefTable { get; private set; }
        /// <summary>
        /// Reference du champ concerné par le controle.
        /// </summary>
        public virtual String RefChamp { get; private set; }
        /// <summary>
        /// Expression a vérifier.
        /// </summary>
        public virtual IEnumerable<Expression> Expression { get; private set; }

        /// <summary>
        /// Constructeur du controle sur les données.
        /// </summary>
        public ControleDonnee(String RefTable, String RefChamp, IEnumerable<Expression> Expression, Func<String, String, IEnumerable<Expression>, Tuple<Boolean, List<ActionEtape>>> FonctionExecuteControle)
        {
            this.RefTable = RefTable;
            this.RefChamp = RefChamp;
            this.Expression = Expression;
            this.FonctionExecuteControle = FonctionExecuteControle;
        }

        /// <summary>
        /// Execute le controle de l'expression correspondant au champs.
        /// </summary>
        /// <returns>Resultat du controle et actions à effectuer.</returns>
        public Tuple<Boolean, List<ActionEtape>> ExecuteControle()
        {
            return FonctionExecuteControle(RefTable, RefChamp, Expression);
        }

    }

    /// <summary>
    /// Classe permettant de réaliser des controles sur les périphériques.
    /// </summary>
    public class ControleUnique : Controle
    {
        private Func<GroupePeripherique, Tuple<Boolean, List<ActionEtape>>> FonctionExecuteControle;

        /// <summary>
        /// Constructeur du controle sur les périphériques.
        /// </summary>
        public ControleUnique(Func<GroupePeripherique, Tuple<Boolean, List<ActionEtape>>> FonctionExecuteControle)
        {
            this.FonctionExecuteControle = FonctionExecuteControle;
        }

        /// <summary>
        /// Execute le controle sur le groupe de périphérique.
        /// </summary>
        /// <param name="groupePeripherique">Groupe de peripheriques à vérifier.</param>
        /// <returns>Resultat du controle et actions à effectuer.</returns>
        public Tuple<Boolean, List<ActionEtape>> ExecuteControle(GroupePeripherique groupePeripherique)
        {
            return FonctionExecuteControle(groupePeripherique);
        }

    }
}
