/*
 * Plain data holders with no logic: ReflectionSelector carries a key, an untyped value, an
 * expression type, a label and how the entry is joined with others, and ColTabSelector pairs a
 * column name with a table name.
 */
namespace EvbeRel.ReflectionApi
{
    /// <summary>
    /// No property is validated; nulls and empty strings are stored as given.
    /// </summary>
    public class ReflectionSelector
    {
        private string _Key;
        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }

        /// <summary>
        /// Typed as object, so any value, including null or a boxed number, can be stored; nothing
        /// here checks it against TypeOfExpression.
        /// </summary>
        private object _Value;
        public object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        private string _TypeOfExpression;
        public string TypeOfExpression
        {
            get
            {
                return _TypeOfExpression;
            }
            set
            {
                _TypeOfExpression = value;
            }
        }

        private string _Libelle;
        public string Libelle
        {
            get
            {
                return _Libelle;
            }
            set
            {
                _Libelle = value;
            }
        }

        /// <summary>
        /// Defaults to "And" when never assigned, while the other string properties default to
        /// null.
        /// </summary>
        private string _TypeOfConcatenationExpression = "And";
        public string TypeOfConcatenationExpression
        {
            get
            {
                return _TypeOfConcatenationExpression;
            }
            set
            {
                _TypeOfConcatenationExpression = value;
            }
        }
    }

    /// <summary>
    /// Holds only two strings, both null until set.
    /// </summary>
    public class ColTabSelector
    {
        private string _Column;
        /// <summary>
        /// Propriétés du Model
        /// </summary>
        public string Column
        {
            get
            {
                return _Column;
            }
            set
            {
                _Column = value;
            }
        }

        private string _Table;
        /// <summary>
        /// Table du Model
        /// </summary>
        public string Table
        {
            get
            {
                return _Table;
            }
            set
            {
                _Table = value;
            }
        }
    }
}
