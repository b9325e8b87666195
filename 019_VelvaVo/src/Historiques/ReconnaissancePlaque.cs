/*
 * Decides whether a plate read by a LAPI camera matches the plate held by the system, then records
 * the attempt. comparaisonPlaques tries exact equality first, then case-insensitive equality. For
 * equal lengths only, it then checks position by position, and a differing character passes if the
 * Z_CaractereCameraLAPI table lists the read character as a variant of the expected one.
 * AjoutFHCameraLAPI then stores an FHCameraLAPI history row with the camera details and optionally
 * the photo, and its id comes back through the ref parameter.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Peripheriques;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace VelvaVo.Historiques
{
    public class ReconnaissancePlaque
    {
        public static bool comparaisonPlaques(CameraLAPI cameraLAPI, string immatFichier, string immatLue, string fichierPhoto, ref Nullable<Guid> fhCameraLAPIId)
        {
            // Both plate strings must be non-null, since ToUpper and Length are called on them
            // unchecked. A length mismatch after the case-insensitive test leaves the result
            // false.
            bool comparaisonReussie = false;

            if (immatFichier == immatLue)
            {
                comparaisonReussie = true;
            }
            else
            {
                if (immatFichier.ToUpper() == immatLue.ToUpper())
                {
                    comparaisonReussie = true;
                }
                else
                {
                    if (immatFichier.Length == immatLue.Length)
                    {
                        bool BAucunCaractereDifferent = false;
                        #region Verif caractere par caractere
                        for (int i = 0; i < immatLue.Length; i++)
                        {
                            bool CaractereIdentique = false;

                            // Example: expected O and read 0 at the same index pass only if a row
                            // has CaracterePlaque "O" and CaractereReconnu "0". The reverse
                            // pairing is not looked up.
                            if (immatFichier.ToUpper()[i] == immatLue.ToUpper()[i])
                            {
                                CaractereIdentique = true;
                            }
                            // recherche si CaractereReconnu est connu dans la liste des caractères confondus possibles de la Camera_LAPI
                            else
                            {
                                string recherche = immatFichier.ToUpper()[i].ToString();
                                // Runs one repository query per mismatched position. Several rows
                                // may share the same expected character, and any one of them
                                // matching is enough.
                                foreach (Z_CaractereCameraLAPI pc in Repository<Z_CaractereCameraLAPI>.Get(
                                    w => w.CaracterePlaque == recherche
                                ))
                                {
                                    if (immatLue.ToUpper()[i].ToString() == pc.CaractereReconnu)
                                    {
                                        CaractereIdentique = true;
                                    }
                                }
                            }
                            // Despite its name, the flag turns true at the first position with no
                            // accepted match, and the loop stops there.
                            if (CaractereIdentique == false)
                            {
                                BAucunCaractereDifferent = true;
                                break;
                            }
                        }
                        comparaisonReussie = !BAucunCaractereDifferent;
                        #endregion
                    }
                }
            }

            // The history row is written whatever the outcome. The id stays null if saving fails.
            fhCameraLAPIId = AjoutFHCameraLAPI(cameraLAPI, comparaisonReussie, immatFichier, immatLue, fichierPhoto);

            return comparaisonReussie;
        }
        public static Nullable<Guid> AjoutFHCameraLAPI(CameraLAPI cameraLAPI, bool comparaisonReussie, string immatFichier, string immatLue, string fichierPhoto)
        {
            Nullable<Guid> fhCameraLAPIId = null;
            try
            {
                FHCameraLAPI fhCameraLAPI = new FHCameraLAPI();
                fhCameraLAPI.ComparaisonReussie = comparaisonReussie;
                fhCameraLAPI.DateHeure = DateTime.Now;
                fhCameraLAPI.ImmatriculationReconnue = immatLue;
                fhCameraLAPI.ImmatriculationSysteme = immatFichier;
                // Without a camera the row is still saved, but it has no camera fields and no
                // photo.
                if (cameraLAPI != null)
                {
                    fhCameraLAPI.PMCameraLAPI_Designation = cameraLAPI.Designation;
                    fhCameraLAPI.PMCameraLAPI_Id = cameraLAPI.Id;
                    fhCameraLAPI.PMCameraLAPI_ModeFonctionnement = cameraLAPI.ModeFonctionnement;
                    fhCameraLAPI.PMCameraLAPI_PMPointPassage_Designation = cameraLAPI.PMPointPassage_Designation;
                    fhCameraLAPI.PMCameraLAPI_PMPointPassage_Id = cameraLAPI.PMPointPassage_Id;

                    // Photo errors are caught here, so an unreadable image still lets the row be
                    // saved without a photo.
                    try
                    {
                        if (cameraLAPI != null)
                        {
                            if (cameraLAPI.EnregistrementImage)
                            {
                                // An empty file name skips the photo. The path is DossierImage,
                                // plus a backslash, plus the file name.
                                if (fichierPhoto.Length > 0)
                                {
                                    string adr = cameraLAPI.DossierImage;
                                    adr += "\\" + fichierPhoto;
                                    if (File.Exists(adr))
                                    {
                                        using (Image image = Image.FromFile(adr))
                                        {
                                        byte[] arr = new byte[0];

                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            // The image is decoded and re-encoded as JPEG whatever
                                            // its file format. ToArray still returns the bytes
                                            // after Close.
                                            image.Save(ms, ImageFormat.Jpeg);
                                            ms.Close();
                                            arr = ms.ToArray();
                                            fhCameraLAPI.Photo = arr;
                                        }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }

                // The id is taken only when Add reports success. Any exception while building or
                // saving the row is printed, and the method returns null.
                if (Donnees.Repository<FHCameraLAPI>.Add(fhCameraLAPI))
                {
                    fhCameraLAPIId = fhCameraLAPI.Id;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }

            return fhCameraLAPIId;
        }
    }
}
