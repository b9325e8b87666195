/*
 * Builds a WCF data-contract snapshot of a plate-reading camera from a CameraLAPI. The snapshot
 * holds the device type, the communication and out-of-service flags, the plates returned by
 * GetDernieresLectures(5) and a pending plate. Data is read only when the camera's RalroTix is a
 * RALVALIN_LAPI.LAPI; otherwise every field keeps its default. When EnregistrementImage is set,
 * each read's photo is loaded from DossierImage and re-encoded as a JPEG MemoryStream. Any failure
 * to find or load a photo is logged through GestionEvenement, and the read is still added without
 * a photo.
 */
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Peripheriques;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class DataCameraLAPI
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool HorsService;
        [DataMember]
        public string ImmatriculationEnAttente = "";
        [DataMember]
        public List<DataDernieresLecturesLAPI> DernieresPlaques = new List<DataDernieresLecturesLAPI>();

        /// <summary>
        /// Keeps the defaults: null Type, both flags false, an empty pending plate and an empty
        /// plate list.
        /// </summary>
        public DataCameraLAPI()
        {
        }

        /// <summary>
        /// A null camera, a null RalroTix or a RalroTix of another type leaves the object exactly
        /// as the parameterless constructor would.
        /// </summary>
        public DataCameraLAPI(CameraLAPI cameraLAPI)
        {
            if (cameraLAPI != null && cameraLAPI.RalroTix != null)
            {
                RALVALIN_LAPI.LAPI lapi = cameraLAPI.RalroTix as RALVALIN_LAPI.LAPI;
                if (lapi != null)
                {
                    // The frame is the current method, so fullname resolves to
                    // "DataCameraLAPI..ctor" and is the source label on every event logged below.
                    StackFrame sf = new StackFrame();
                    string fullname = sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name;

                    Type = lapi.GetType().ToString();
                    ErreurCommunication = lapi.ErreurCommunication;
                    // HorsService is the inverse of the device's Actif flag, so an inactive device
                    // reports true.
                    HorsService = !lapi.Actif;

                    foreach (RALVALIN_LAPI.Plaque plaque in lapi.GetDernieresLectures(5))
                    {
                        MemoryStream photo = null;
                        if (cameraLAPI.EnregistrementImage)
                        {
                            try
                            {
                                // An empty file name skips the photo silently; a null name throws
                                // on Length and that exception is logged by the catch below.
                                if (plaque.FichierPhoto.Length > 0)
                                {
                                    string fichier = cameraLAPI.DossierImage;
                                    // The path is joined with a literal backslash, so folder
                                    // C:\Img and file p1.jpg give C:\Img\p1.jpg.
                                    fichier = fichier + "\\" + plaque.FichierPhoto;
                                    if (Directory.Exists(cameraLAPI.DossierImage))
                                    {
                                        if (File.Exists(fichier))
                                        {
                                            photo = new MemoryStream();
                                            // Disposing the Image releases the file, and the
                                            // stream is rewound afterwards so whoever reads Photo
                                            // starts from the first byte.
                                            using (Image image = Image.FromFile(fichier))
                                            {
                                                image.Save(photo, ImageFormat.Jpeg);
                                            }
                                            photo.Position = 0;
                                        }
                                        else
                                        {
                                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Action, "File Not Exist: " + fichier, fullname);
                                        }
                                    }
                                    else
                                    {
                                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Action, "Directory Not Exist: " + cameraLAPI.DossierImage, fullname);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Action, ex.Message, fullname);
                            }
                        }

                        // With no photo, the two-argument constructor leaves Photo null.
                        if (photo == null)
                        {
                            DernieresPlaques.Add(new DataDernieresLecturesLAPI(plaque.Immatriculation, plaque.dateHeureServeur));
                        }
                        else
                        {
                            DernieresPlaques.Add(new DataDernieresLecturesLAPI(plaque.Immatriculation, plaque.dateHeureServeur, photo));
                        }
                    }

                    // Only mode 1 can report a pending plate; every other mode clears it below.
                    if (cameraLAPI.ModeFonctionnement == 1)
                    {
                        // It starts as true, so a lookup that throws is treated like a missing
                        // access point and the pending plate is still reported.
                        bool pointAccesAbsent = true;
                        try
                        {
                            pointAccesAbsent = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(cameraLAPI.PMPointPassage_Id) == null;
                        }
                        catch (Exception)
                        {
                        }

                        // The pending plate is copied only when no PointAcces group exists for
                        // PMPointPassage_Id; otherwise it is cleared.
                        if (pointAccesAbsent)
                        {
                            ImmatriculationEnAttente = cameraLAPI.ImmatriculationEnAttente;
                            return;
                        }
                        ImmatriculationEnAttente = "";
                        return;
                    }
                    ImmatriculationEnAttente = "";
                }
            }
        }
    }

    /// <summary>
    /// Carries one plate read: the plate text, the server timestamp and an optional JPEG photo.
    /// </summary>
    [DataContract]
    public class DataDernieresLecturesLAPI
    {
        [DataMember]
        public string Plaque { get; private set; }
        [DataMember]
        public DateTime DateHeure { get; private set; }
        [DataMember]
        public MemoryStream Photo { get; private set; }

        /// <summary>
        /// Used when no read data is given: empty plate, DateTime.MinValue and no photo.
        /// </summary>
        public DataDernieresLecturesLAPI()
        {
            Plaque = "";
            DateHeure = DateTime.MinValue;
            Photo = null;
        }

        public DataDernieresLecturesLAPI(string plaque, DateTime dateHeure)
        {
            Plaque = plaque;
            DateHeure = dateHeure;
            Photo = null;
        }

        public DataDernieresLecturesLAPI(string plaque, DateTime dateHeure, MemoryStream photo)
        {
            Plaque = plaque;
            DateHeure = dateHeure;
            Photo = photo;
        }
    }
}
