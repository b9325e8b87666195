/*
 * A label paired with an untyped value, with no behaviour of its own.
 */
using System;

namespace EvbeRel.ViewModels
{
    public class DualObject
    {
        public string Libelle { get; set; }
        public Object Valeur { get; set; }
    }
}
