// Stand-in for PWSpecificControlLibrary, a site-specific control library that is not in the repo: its settings
// screen of the site's sync service, which Power-Weight's FUniParametrageSynchroService shows, is an empty control.
using System.Windows.Controls;

namespace PWSpecificControlLibrary
{
    public class FUniParametrageSynchroServiceUserControl : UserControl
    {
    }
}
