/*
 * Builds a fixed catalogue of comparison operators once, when the type is first used, pairing each
 * logical name with a display label fetched from Messages by numeric key. The numeric/date, string
 * and bool lists are made by indexing into that catalogue, so they share its OperationsSelector
 * instances rather than holding copies. Static field initializers run in textual order, so the
 * catalogue must stay declared above the three subsets that read it through
 * OperationsSelectorRepository. Labels are resolved only once, so they do not change for the rest
 * of the process.
 */
using System.Collections.Generic;

namespace EvbeRel.API
{
    public class OperationsSelector
    {
        public string OperationName { get; set; }

        public string LogicalOperationName { get; set; }

    }
    public static class OperationsApi
    {/// <summary>
     /// ListSelector pour la comparaison des nombres, les dates,...
     /// </summary>
        public static List<OperationsSelector> OperationsSelectorRepository
        {
            get
            {
                return _OperationsSelectorRepository;
            }
        }
        public static List<OperationsSelector> NumericDatetimeOperations
        {
            get
            {
                return _NumericDatetimeOperations;
            }
        }
        public static List<OperationsSelector> StringOperations
        {
            get
            {
                return _StringOperations;
            }
        }
        public static List<OperationsSelector> BoolOperations
        {
            get
            {
                return _BoolOperations;
            }
        }
        /// <summary>
        /// The subsets below pick entries by position, so reordering or inserting here silently
        /// changes them; index 6 (Contains) is the one entry left out of the numeric/date list.
        /// </summary>
        public static List<OperationsSelector> _OperationsSelectorRepository = new List<OperationsSelector>
        {
            new OperationsSelector
            {
                LogicalOperationName = "LessThan", OperationName  = Messages.getMessage(22002, false),
            },
            new OperationsSelector
            {
                LogicalOperationName = "LessThanOrEqual", OperationName = Messages.getMessage(22001, false)
            },
            new OperationsSelector
            {
                LogicalOperationName = "Equal",  OperationName = Messages.getMessage(22000, false)
            },
            new OperationsSelector
            {
                LogicalOperationName = "GreaterThanOrEqual",  OperationName = Messages.getMessage(22003, false)
            },
            new OperationsSelector
            {
                LogicalOperationName = "GreaterThan",  OperationName = Messages.getMessage(22004, false)
            },
            new OperationsSelector
            {
                LogicalOperationName = "NotEqual",  OperationName = Messages.getMessage(22005, false)
            },
            new OperationsSelector
            {
                LogicalOperationName = "Contains",   OperationName = Messages.getMessage(22006, false)
            }
        };

        /// <summary>
        /// Indices 0 to 5 are every operator except Contains, in order from LessThan to NotEqual.
        /// </summary>
        private static List<OperationsSelector> _NumericDatetimeOperations = new List<OperationsSelector>
        {
          OperationsSelectorRepository[0], OperationsSelectorRepository[1], OperationsSelectorRepository[2],
            OperationsSelectorRepository[3], OperationsSelectorRepository[4], OperationsSelectorRepository[5]
        };
        /// <summary>
        /// Contains comes first here, then Equal and NotEqual.
        /// </summary>
        private static List<OperationsSelector> _StringOperations = new List<OperationsSelector>
        {
            OperationsSelectorRepository[6], OperationsSelectorRepository[2] ,OperationsSelectorRepository[5]
        };

        /// <summary>
        /// Only Equal and NotEqual, indices 2 and 5.
        /// </summary>
        public static List<OperationsSelector> _BoolOperations = new List<OperationsSelector>
        {
            OperationsSelectorRepository[2], OperationsSelectorRepository[5]
        };
    }
}
