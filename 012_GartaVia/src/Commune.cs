/*
 * Pairs a codeInsee value with a libelle, both assigned by the constructor.
 */
namespace GartaVia
{
    public class Commune
    {
        public string codeInsee;
        public string libelle;
        public Commune(string code, string lib)
        {
            codeInsee = code;
            libelle = lib;
        }
    }
}
