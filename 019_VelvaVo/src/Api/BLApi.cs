/*
 * Builds one FHPiece from an FHPesees record, plus the detail rows of an FHApport when one is
 * given, and adds it through Repository inside a single workEntities context. The piece number
 * comes from a PFNumeroPiece counter keyed by the piece type, which is read and advanced in the
 * same context before the piece is added. The first line carries the net weight of the FHPesees;
 * each apport detail follows with its own quantity, numbered in order. On any exception the
 * message is printed and null is returned, as it is when FGTiers_Id is empty or the add is not
 * reported as successful.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace VelvaVo.Api
{
    public static class BLApi
    {
        public static Guid? creationBL(FHPesees fHPesees, FHApport fHApport)
        {
            Guid? id = null;
            try
            {
                // New pieces are always created with Etat 0.
                int etatPiece = 0;
                using (workEntities pwBDD = new workEntities())
                {
                    // The is test is false for null, so a null FHPesees or a null or empty
                    // FGTiers_Id skips everything and returns null without an exception.
                    if (fHPesees is FHPesees && !string.IsNullOrEmpty(fHPesees.FGTiers_Id))
                    {
                        // A null PAActivite here, or a DateHeure without a value in the
                        // initializer below, throws; the catch then returns null.
                        PAActivite peseesActivite = Repository<PAActivite>.GetFirstOrDefault(pwBDD, w => w.Id == fHPesees.PAActivite.Id);
                        // DateDebut and DateFin both take the calendar day of the FHPesees, while
                        // DatePiece and DateEcheance take today.
                        FHPiece piece = new FHPiece()
                        {
                            Etat = etatPiece,
                            DateDebut = fHPesees.DateHeure.Value.Date,
                            DateFin = fHPesees.DateHeure.Value.Date,
                            DatePiece = DateTime.Now.Date,
                            DateEcheance = DateTime.Now.Date,
                            FGTiers_Adresse1 = fHPesees.FGTiers_Adresse1,
                            FGTiers_Adresse2 = fHPesees.FGTiers_Adresse2,
                            FGTiers_Adresse3 = fHPesees.FGTiers_Adresse3,
                            FGTiers_CodePostal = fHPesees.FGTiers_CodePostal,
                            FGTiers_Designation = fHPesees.FGTiers_Designation,
                            FGTiers_FGPays_Id = fHPesees.FGTiers_FGPays_Id,
                            FGTiers_Id = fHPesees.FGTiers_Id,
                            FGTiers_Siret = fHPesees.FGTiers_Siret,
                            FGTiers_Ville = fHPesees.FGTiers_Ville,
                            FGTypeTiers_Designation = fHPesees.FGTypeTiers_Designation,
                            FGTypeTiers_Id = fHPesees.FGTypeTiers_Id,
                            FHLotPiece = null,
                            Type = 100,
                            PAActivite = peseesActivite
                        };
                        // The numbering counter is the PFNumeroPiece row whose Id equals the piece
                        // type.
                        PFNumeroPiece numeroPiece = Repository<PFNumeroPiece>.GetFirstOrDefault(pwBDD, z => z.Id == piece.Type);
                        if (numeroPiece == null)
                        {
                            // The first piece of a type gets 1, and the counter is created at 2 so
                            // the next call hands out 2.
                            piece.Numero = 1;
                            Repository<PFNumeroPiece>.Add(pwBDD, new PFNumeroPiece
                            {
                                Id = piece.Type,
                                Numero = 2
                            });
                        }
                        else
                        {
                            // Postfix increment: if the counter holds 7, the piece gets 7 and the
                            // counter is updated to 8.
                            piece.Numero = numeroPiece.Numero++;
                            Repository<PFNumeroPiece>.Update(pwBDD, numeroPiece);
                        }

                        List<FHLignePiece> lignes = new List<FHLignePiece>();

                        FHLignePiece ligne = new FHLignePiece();
                        ligne.FHPiece_DatePiece = piece.DatePiece.Value;
                        ligne.FHPiece_Numero = piece.Numero;
                        ligne.FHPiece_Type = piece.Type;
                        ligne.FGProduit_Id = fHPesees.FGProduit_Id;
                        ligne.FGProduit_Designation = fHPesees.FGProduit_Designation;
                        ligne.FGProduit_DesignationComp1 = fHPesees.FGProduit_DesignationComp1;
                        ligne.FGProduit_DesignationComp2 = fHPesees.FGProduit_DesignationComp2;
                        ligne.FGProduit_DesignationComp3 = fHPesees.FGProduit_DesignationComp3;
                        ligne.FHPesees_DateHeure = fHPesees.DateHeure;
                        ligne.FHPesees_Id = fHPesees.Id;
                        ligne.FHPesees_Numero = fHPesees.Numero;
                        // Math.Abs stores a net weight of -1500 as 1500; a null PoidsNet throws
                        // and ends in the catch.
                        ligne.Quantite = Math.Abs(fHPesees.PoidsNet.Value);
                        // Always 1 for this first line.
                        ligne.Ordre = lignes.Count + 1;

                        lignes.Add(ligne);
                        // Null or absent FHApport leaves the piece with the single line from the
                        // FHPesees.
                        if (fHApport is FHApport)
                        {
                            // Only details of this apport are read; a null result adds nothing.
                            List<FHApportDetail> fHApportDetailList = Repository<FHApportDetail>.Get(pwBDD, w => w.FHApport.Id == fHApport.Id);
                            if (fHApportDetailList != null)
                            {
                                foreach (var fHApportDetail in fHApportDetailList)
                                {
                                    ligne = new FHLignePiece();
                                    ligne.FHPiece_DatePiece = piece.DatePiece.Value;
                                    ligne.FHPiece_Numero = piece.Numero;
                                    ligne.FHPiece_Type = piece.Type;
                                    ligne.FHApportDetail_Id = fHApportDetail.Id;
                                    ligne.FHApportDetail_DateHeure = fHApportDetail.DateHeure;
                                    ligne.FHApportDetail_Numero = fHApportDetail.Numero;
                                    ligne.FHApport_DateHeure = fHApport.DateHeure;
                                    ligne.FHApport_Numero = fHApport.Numero;
                                    ligne.FGProduit_Id = fHApportDetail.FGProduit_Id;
                                    ligne.FGProduit_Designation = fHApportDetail.FGProduit_Designation;
                                    ligne.FGProduit_DesignationComp1 = fHApportDetail.FGProduit_DesignationComp1;
                                    ligne.FGProduit_DesignationComp2 = fHApportDetail.FGProduit_DesignationComp2;
                                    ligne.FGProduit_DesignationComp3 = fHApportDetail.FGProduit_DesignationComp3;
                                    // Quantite is not set when the detail has none; otherwise its
                                    // absolute value is used.
                                    if (fHApportDetail.Quantite != null) ligne.Quantite = Math.Abs(fHApportDetail.Quantite.Value);
                                    // Detail lines continue the order after the first line: 2, 3,
                                    // and so on.
                                    ligne.Ordre = lignes.Count + 1;
                                    lignes.Add(ligne);
                                }
                            }

                        }
                        // Lines are attached only after all are built, so they share the piece
                        // number and type set above.
                        foreach (FHLignePiece item in lignes)
                        {
                            piece.FHLignePiece.Add(item);
                        }
                        // id is assigned only when Add reports success, and is read from the piece
                        // after the add.
                        if (Repository<FHPiece>.Add(pwBDD, piece))
                        {
                            id = piece.Id;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; the caller only sees a null result.
                Console.WriteLine(ex.Message);
            }
            return id;
        }
    }
}
