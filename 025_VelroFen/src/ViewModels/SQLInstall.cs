using VelroFen.Enums;
using VelroFen.Models;

namespace VelroFen.ViewModels
{
    /// <summary>
    /// La chaîne de connexion d'une base (workEntities ou paramsEntities) d'un serveur
    /// </summary>
    public class SQLInstall : FrameInstall
    {
        public SQLInstall(ConfigurationFile configuration, string connexion) : base("Base " + connexion, configuration, Operation.ConnectionString, connexion)
        {
        }
    }
}
