/*
 * Holds the folder and file name of an exchange file for one id and joins them into a full path.
 */
namespace PellaBex
{
    public class ParamNanotech
    {
        public string dossierEchange { get; set; } = "z:\\";
        public string fichierEchange { get; set; } = "Ract.txt";
        
        
        public ParamNanotech(int id)
        {
            Id = id;
        }

        public int Id { get; set; }

        public string getDossierFichier()
        {
            // With the default values this gives z:\Ract.txt.
            return System.IO.Path.Combine(dossierEchange, fichierEchange);
        }
    }
}
