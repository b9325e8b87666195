using System.Collections.Generic;

namespace GartaVia.RNDTS
{
    public class ListeDechetsNonDangereuxSortant
    {
        public string secondPage = "";
        public List<DechetNonDangereuxSortant> content;
    }
}
