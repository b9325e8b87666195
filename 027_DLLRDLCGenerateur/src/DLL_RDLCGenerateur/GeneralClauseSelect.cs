/*
 * Plain data holders that describe a query-driven report, with no logic beyond constructor
 * defaults. GeneralClauseSelect groups the columns to select with the filter clauses. Each
 * ColumnSelect carries display flags, RDLC layout settings and SQL settings for one column. Each
 * ColumnClause holds a list of ClauseSQL conditions, and each condition pairs a LogicOperator with
 * an ActionSQL.
 */
using System.Collections.Generic;

namespace DLL_RDLCGenerateur
{
    /// <summary>
    /// There is no constructor, so both lists stay null until a caller assigns them.
    /// </summary>
    public class GeneralClauseSelect
    {
        public List<ColumnSelect> Columns { get; set; }
        public List<ColumnClause> Clauses { get; set; }
    }

    public class ColumnSelect
    {

        /// <summary>
        /// Defaults are no absolute value, no total, a physical width of 4 and an empty
        /// SelectValues list that callers can add to without a null check; the other bools start
        /// false and the strings start null.
        /// </summary>
        public ColumnSelect()
        {
            ValeurAbsolue = false;
            DoTot = false;
            ColPhysicLength = 4;
            SelectValues = new List<object>();
        }

        #region PUBLIC_PROP
        
        
        //MAJEUR
        public bool isNotReference { get; set; }
        /// <summary>
        /// isReference and isNotReference are separate properties, and nothing here keeps them
        /// opposite to each other.
        /// </summary>
        public bool isReference { get; set; }
        public bool isDisplayed { get; set; }
        public bool isNumeric { get; set; }

        public string Libelle { get; set; }
        public string TypeOfColumn { get; set; }
        
        #endregion
        
        #region RDLCELEMENTS
        public string ColLength { get; set; }
        public bool ValeurAbsolue { get; set; }
        public bool DoTot { get; set; }
        public bool PageBreak { get; set; }
        public bool enTonne { get; set; }
        public string unite { get; set; }
        /// <summary>
        /// Starts at 4 from the constructor, unlike ColumnClause where it starts at 0.
        /// </summary>
        public double ColPhysicLength { get; set; }
        #endregion

        #region USERINTERFACE

        public string UserLibelle { get; set; }

        #endregion

        #region SQL
        public string FakeLibelle { get; set; }
        public string Operation { get; set; }
         public List<object> SelectValues { get; set; }
        /// <summary>
        /// Stored on its own and not kept in step with SelectValues.Count by this class.
        /// </summary>
        public int NumberOfSelectedValues { get; set; }
        public string TableLiaison { get; set; }
        public string StringFormat { get; set; }

        #endregion

        public int NoLigne { get; set; }
    }

    /// <summary>
    /// There is no constructor, so ClausesSQL starts null and ColPhysicLength starts at 0.
    /// </summary>
    public class ColumnClause
    {
        public string Libelle { get; set; }
        public string TypeOfColumn { get; set; }

        #region RDLCELEMENTS
        public string ColLength { get; set; }
        public bool ValeurAbsolue { get; set; }
        public bool DoTot { get; set; }
        public bool PageBreak { get; set; }
        public bool enTonne { get; set; }
        public string unite { get; set; }
        public double ColPhysicLength { get; set; }
        #endregion

        #region SQL
        public string FakeLibelle { get; set; }
        public string Operation { get; set; }
        public string SQLQueryByColumn { get; set; }
        public List<ClauseSQL> ClausesSQL { get; set; }
        #endregion
        



    }


    public class ActionSQL
    {
        public string Libelle { get; set; }
        public string Description { get; set; }
    }

    public class LogicOperator
    {
        public string Libelle { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// One filter condition on NameOfCol; LogicOperator and ActionSQL are references that start
    /// null until set.
    /// </summary>
    public class ClauseSQL
    {
        public string NameOfCol { get; set; }
        public string LibelleSQLQueryByColumn { get; set; }
        public LogicOperator LogicOperator { get; set; }
        public string ValueOfClause { get; set; }
        public string ValueOfClauseIfComparator { get; set; }
        public ActionSQL ActionSQL { get; set; }

    }



}
