/*
 * Entry point that runs the process as a Windows service hosting one ServiceVelvaVo instance.
 */
using ValmeTia;
using EvbeNex;
using ElroVex;
using RALVALIN_LAPI;
using PellaBex;
using BelriRen;
using Owin;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Messages;
using VelvaVo.Peripheriques;
using VelvaVo.WCF;
using System.Data.Entity;
using System.ServiceProcess;
using System.ServiceProcess.Design;

namespace VelvaVo
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        static void Main()
        {
            ServiceVelvaVo SurchargeService = new ServiceVelvaVo();
            // Blocks until the service stops.
            ServiceBase.Run(new ServiceBase[] { SurchargeService });
        }
    }
}
