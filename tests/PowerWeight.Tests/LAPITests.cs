/*
 * Checks the plate-reading queue of the LAPI base class through a small subclass that feeds
 * readings directly. Readings come out of the queue oldest first, while a separate history of
 * recent readings survives Clear and is returned newest first.
 */
using System.Linq;
using RALVALIN_LAPI;
using RalroTix;
using Xunit;

namespace PowerWeight.Tests
{
    public class LAPITests
    {
        /// <summary>
        /// The subclass exists only to reach AjoutLecture, so plates can be queued without a real
        /// camera; each plate gets a photo name built from its registration.
        /// </summary>
        private class Camera : LAPI
        {
            public Camera() : base(1, "LAPI", null, 1, true, ModeFonctionnement.Entrant) { }
            public void Lire(string immatriculation) => AjoutLecture(new Plaque { Immatriculation = immatriculation, FichierPhoto = immatriculation + ".jpg", Direction = 1 });
        }

        [Fact]
        public void La_file_des_plaques_se_depile_dans_l_ordre_et_garde_les_dernieres_lectures()
        {
            var camera = new Camera();
            Assert.Equal(ETypePeripherique.LAPI, camera.TypePeripherique);
            // An empty queue gives null rather than throwing.
            Assert.Null(camera.Dequeue());
            camera.Lire("AB-123-CD");
            camera.Lire("EF-456-GH");
            camera.Lire("IJ-789-KL");
            Assert.Equal(3, camera.Count());
            Assert.Equal(new[] { "AB-123-CD", "EF-456-GH", "IJ-789-KL" }, camera.ToList().Select(p => p.Immatriculation));

            Assert.Equal("AB-123-CD.jpg", camera.Dequeue().FichierPhoto);
            Assert.Equal(2, camera.Count());
            // Clear empties the queue only; the history read below still holds all three readings.
            camera.Clear();
            Assert.Equal(0, camera.Count());
            // les dernières lectures restent, la plus récente d'abord
            Assert.Equal(new[] { "IJ-789-KL", "EF-456-GH" }, camera.GetDernieresLectures(2).Select(p => p.Immatriculation));
            // Asking for 5 when only 3 plates were read returns 3, so the count is capped by what
            // was actually read.
            Assert.Equal(3, camera.GetDernieresLectures(5).Count);
        }
    }
}
