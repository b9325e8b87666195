/*
 * Generic filter bar that passes its typed FList to the base FilterBar constructor as the list
 * window and keeps the same list in FListe.
 */
using EvbeRel.ViewModels;
using System.Data.Entity;

namespace EvbeRel.Frames.TFrames.Lists
{
    public class FilterBar<TDbContext,T> : FilterBar where TDbContext : DbContext, new() where T : class, new()
    {
        public FList<TDbContext,T> _FListe;
        public FList<TDbContext, T> FListe
        {
            get { return _FListe; }
            set { _FListe = value; }
        }
        public FilterBar(FList<TDbContext, T> flistT) : base(flistT)
        {
            FListe = flistT;
        }
    }
}
