/*
 * Reflects once over the FHBordereau type and stores its public properties.
 */
using EvbeRel.Work;
using System.Reflection;

namespace EvbeRel.Extended.ViewModel
{
  public partial class BordereauRDLC
  {
    /// <summary>
    /// Reflection does not guarantee the order of the returned properties.
    /// </summary>
    public static PropertyInfo[] FHBordereau = typeof(FHBordereau).GetProperties();
  }
}
