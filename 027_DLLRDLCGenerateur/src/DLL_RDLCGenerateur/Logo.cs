namespace DLL_RDLCGenerateur
{
    // Logo du rapport : fichier image (Path) ou image déjà chargée (Icone), lus par Reporter.
    public class Logo
    {
        public string Path { get; set; }
        public byte[] Icone { get; set; }
    }
}
