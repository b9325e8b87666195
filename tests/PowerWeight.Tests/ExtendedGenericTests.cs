using System;
using System.Linq;
using System.Reflection;
using EvbeRel.Extended.ENUMS;
using EvbeRel.Extended.Generics;
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Les fenêtres (FDetailFirst, FList, FTab...) appellent ExtendedGeneric.Extended(FenetreId, action, this) : le crochet
    /// StacksMethods nommé FenetreId + action (le nom du membre de FrameAction) prend la main s'il existe.
    /// </summary>
    public class ExtendedGenericTests
    {
        /// <summary>
        /// Ce que le crochet d'une fenêtre détail lit de la fenêtre (TFrameDetail.ReflectedObject)
        /// </summary>
        public class FenetreDetail
        {
            /// <summary>
            /// The hook only reads this property from the window it is given.
            /// </summary>
            public ReflectedClassDual ReflectedObject { get; set; }
        }

        [Fact]
        public void Valider_sur_le_detail_des_pesees_appelle_FDetFHPeseesValider_qui_marque_la_pesee_modifiee()
        {
            FHPesees pesee = new FHPesees { Id = Guid.NewGuid(), Exporte = true, Etat = "C" };
            // The hook works on the weighing whose Id is held in FHPeseeIdModifier.
            StacksMethods.FHPeseeIdModifier = pesee.Id;
            FenetreDetail fenetre = new FenetreDetail { ReflectedObject = ReflectionAPI.getReflectedObjectClone(pesee) };

            // The hook looked up is "FDetFHPesees" + "Valider", that is FDetFHPeseesValider.
            bool pris = ExtendedGeneric.Extended("FDetFHPesees", FrameAction.Valider, fenetre);

            Assert.False(pris); // le crochet laisse la validation par défaut se faire
            Assert.False(pesee.Exporte);
            Assert.Equal("M", pesee.Etat);
        }

        [Fact]
        public void Un_crochet_qui_prend_la_main_rend_vrai_sans_crochet_rien_n_est_appele()
        {
            // FListeFBBadgeModifier exists and takes over, while no FListeFBBadgeConsulter exists.
            // A null window is enough for both.
            Assert.True(ExtendedGeneric.Extended("FListeFBBadge", FrameAction.Modifier, null));
            Assert.False(ExtendedGeneric.Extended("FListeFBBadge", FrameAction.Consulter, null));
        }

        [Fact]
        public void Le_nom_de_chaque_crochet_finit_par_une_action_de_FrameAction()
        {
            string[] actions = Enum.GetNames(typeof(FrameAction));
            // Only public static methods returning bool count as hooks.
            var crochets = typeof(StacksMethods).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(w => w.ReturnType == typeof(bool));

            // A hook whose name does not end with a FrameAction member can never be reached by
            // Extended.
            Assert.All(crochets, w => Assert.Contains(actions, a => w.Name.EndsWith(a)));
        }
    }
}
