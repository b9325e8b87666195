/*
 * Extends the partial class with one public text field.
 */
using System.Collections.Generic;

namespace GartaVia.RNDTS
{
    public partial class ListeDechetsNonDangereuxSortant
    {
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string secondPage = "";
    }
}
