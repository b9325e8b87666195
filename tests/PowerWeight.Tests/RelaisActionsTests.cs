/*
 * Builds a demo terminal inside a weighbridge, registers the bridge with GestionCommandes and
 * gives the terminal relay numbers for some action types. It then runs ActionRelais for several
 * types and reads back the command queued for terminal 9101. That command names
 * EcritureRelaisSortie and carries the relay number and the state.
 */
using System.Collections.Generic;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ValmeTia;
using Xunit;
using ZennoTor.Actions;
using ZennoTor.GestionPeripheriques;

namespace PowerWeight.Tests
{
    // Les actions de relais du process (feux, barrières, évacuation...) : le numéro de relais gardé par le périphérique
    // est celui que l'action du moteur commande.
    public class RelaisActionsTests
    {
        [Fact]
        public void FeuRouge_CommandeLeRelaisGardeParLaBorne_FeuVertSansRelaisNeCommandeRien()
        {
            var borne = new BorneDemo(9101, "Borne entrée", 1, 1, true);
            // The bridge holds the terminal, so an action run on the bridge reaches it by
            // peripheral type.
            var pont = new Pont(9100, "Pont", new List<Peripherique> { borne }, true, 500);
            // The actions' commands are read back from GestionCommandes, so the bridge is
            // registered there before any action runs.
            GestionCommandes.initialisationGestionCommande(pont);
            borne.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuRouge, 3);
            borne.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte, -2);

            // FeuVert was given no relay number: Execute still returns true, but nothing is queued
            // and the next read gives null.
            Assert.True(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuVert, true).Execute(pont));
            Assert.Null(GestionCommandes.LectureCommandeSuivante(ETypePeripherique.Borne, 9101));

            Assert.True(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuRouge, true).Execute(pont));
            CommandePeripherique commande = GestionCommandes.LectureCommandeSuivante(ETypePeripherique.Borne, 9101);
            Assert.Equal("EcritureRelaisSortie", commande.Methode.Name);
            Assert.Equal(new object[] { 3, true }, commande.Parametres);

            // un numéro négatif inverse la commande
            Assert.True(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.BarriereOuverte, true).Execute(pont));
            // The number -2 drives relay 2 with the requested state flipped, from true to false.
            Assert.Equal(new object[] { 2, false }, GestionCommandes.LectureCommandeSuivante(ETypePeripherique.Borne, 9101).Parametres);
        }
    }
}
