/*
 * Inserts two PDicoDependance rows through a plain SQLite connection and reads them back through
 * Dependances. getDependances looks rows up by their level-1 table and field, and
 * getParamsDependances looks them up by their level-2 table and field, returning the parameters
 * that field depends on. Exporte depends only on a parameter, so getDependances finds nothing for
 * it.
 */
using System.Data.SQLite;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Repositories;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// La fenêtre détail montre ou cache un champ (niveau 2) selon la valeur d'un autre champ ou d'un paramètre (niveau 1) : PDicoDependance.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class DependancesTests
    {
        [Fact]
        public void Les_dependances_d_un_champ_et_celles_d_un_parametre_sont_lues_dans_PDicoDependance()
        {
            using (SQLiteConnection connexion = new SQLiteConnection(BaseDeTest.Creer()))
            {
                connexion.Open();
                new SQLiteCommand("INSERT INTO PDicoDependance (RefTableNiveau2, RefChampNiveau2, RefTableNiveau1, RefChampNiveau1, Valeur) VALUES "
                    + "('FHPesees', 'CommentaireAnnulation', 'FHPesees', 'Annule', '1'), ('FHPesees', 'Exporte', 'Z_Parametre', 'GestionExport', '1')", connexion).ExecuteNonQuery();
            }
            // Drops the shared paramsEntities context, so that the reads below use a new one that
            // sees rows inserted over another connection.
            TrameAppManager<paramsEntities>.disposeContext();

            PDicoDependance champ = Assert.Single(Dependances.getDependances("FHPesees", "Annule"));
            Assert.Equal("CommentaireAnnulation", champ.RefChampNiveau2);
            Assert.Empty(Dependances.getDependances("FHPesees", "Exporte"));

            PDicoDependance parametre = Assert.Single(Dependances.getParamsDependances("FHPesees", "Exporte"));
            Assert.Equal("GestionExport", parametre.RefChampNiveau1);
            Assert.Empty(Dependances.getParamsDependances("FHPesees", "CommentaireAnnulation"));
            // Dropped again, so that no later test gets a context holding this base's rows.
            TrameAppManager<paramsEntities>.disposeContext();
        }
    }
}
