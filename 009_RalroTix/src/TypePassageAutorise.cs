/*
 * Wraps one ETypePassage; a Peripherique lists these as its allowed passage types.
 */
namespace RalroTix
{
    public class TypePassageAutorise
    {
        public virtual ETypePassage TypePassage { get; set; }
    }
}
