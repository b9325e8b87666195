/*
 * Licence state serialised to JSON. Annotated properties travel in keys as hex fields of the given
 * width. The unannotated ones hold the runtime counter, reset day, limit and mode.
 */
using System;

namespace AldaBex
{
    public class Proprietes
    {
        public DateTime InitDay { get; set; }
        public Utils.API.ModeApplication ModeApplication { get; set; } = Utils.API.ModeApplication.Inconnu;
        public int FluxActuel { get; set; } = 0;
        public int LimitationFlux { get; set; } = 100;

        /// <summary>
        /// Widths limit the values: two hex digits allow up to 255 users, and one digit allows up
        /// to 15.
        /// </summary>
        [AnnotationLicence("1", 2)]
        public int NombreUtilisateurs { get; set; } = 1;

        [AnnotationLicence("2", 1)]
        public int NombrePonts { get; set; } = 1;

        [AnnotationLicence("3", 1)]
        public int NombreGroupesAcces { get; set; } = 0;

        [AnnotationLicence("4", 1)]
        public int NombreCameras { get; set; } = 0;

        [AnnotationLicence("5", 1)]
        public int NombrePortiquesRadioactivite { get; set; } = 0;

        [AnnotationLicence("6", 1)]
        public int NombreCamerasLAPI { get; set; } = 0;

        /// <summary>
        /// Five hex digits allow site numbers up to 1048575.
        /// </summary>
        [AnnotationLicence("7", 5)]
        public int NumeroSite { get; set; } = 0;

        [AnnotationLicence("8", 1)]
        public int NombreTagRFID { get; set; } = 0;

        /// <summary>
        /// ReadLicence treats 1 as demo mode and any other value as standard.
        /// </summary>
        [AnnotationLicence("9", 1)]
        public int Version { get; set; } = 0;

    }
}
