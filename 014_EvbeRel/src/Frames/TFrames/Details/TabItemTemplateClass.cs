/*
 * Builds one tab of a detail window from a header, an image and a child list whose generic type is
 * chosen at run time.
 */
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Param;
using System;
using System.Collections;
using System.Data.Entity;
using System.Windows.Media.Imaging;

namespace EvbeRel.Frames.TFrames.Details
{
    /// <summary>
    /// Onglet d'une fenêtre détail : la liste fille (FTab) des éléments liés, avec son titre et son icône
    /// </summary>
    public class TabItemTemplateClass<TDbContext>
        where TDbContext : DbContext, new()
    {
        public string Header { get; set; }

        public BitmapImage Image { get; set; }

        public POnglet_Liste POnglet_Liste { get; set; }

        public FrameList FenetreListe { get; set; }

        public TabItemTemplateClass(Type typeOfItems, POnglet_Liste pOnglet, Type typeOfParent, IEnumerable items, FrameDetail parent, string header, BitmapImage image)
        {
            Header = header;
            Image = image;
            POnglet_Liste = pOnglet;
            // Closes FTab over the context type and the item and parent types, which are known
            // only at run time.
            Type typeOfTab = typeof(FTab<,,>).MakeGenericType(typeof(TDbContext), typeOfItems, typeOfParent);
            // Needs an FTab constructor taking parent, tab settings, items and a boolean, in that
            // order; otherwise Activator throws.
            FenetreListe = (FrameList)Activator.CreateInstance(typeOfTab, parent, pOnglet, items, true);
        }
    }
}
