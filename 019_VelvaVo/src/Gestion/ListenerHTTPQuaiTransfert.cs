using RalroTix;
using EvbeRel.API;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Peripherique = VelvaVo.Peripheriques.Peripherique;

namespace VelvaVo.Gestion
{
    /// <summary>
    /// Takes HTTP commands from the transfer quay to change location and bucket state, change
    /// products, move buckets, and end a load either onto one bucket or split between two.
    /// </summary>
    public class ListenerHTTPQuaiTransfert : HTTP.ListenerHTTP
    {
        /// <summary>
        /// The listening task is created and started here, so requests are served as soon as the
        /// object is built.
        /// </summary>
        public ListenerHTTPQuaiTransfert(string[] prefixes)
            : base(prefixes)
        {
            taskListener = new Task(new Action(() =>
           {
               // Requests are handled one at a time on this loop. GetContext blocks until a
               // request arrives, so stopTask is checked only between requests.
               while (!stopTask)
               {
                   try
                   {
                       var context = listener.GetContext();
                       HttpListenerRequest request = context.Request;
                       string dataContent;
                       // The body is read in full as UTF-8 before any command is handled,
                       // including for unknown paths.
                       using (Stream receiveStream = request.InputStream)
                       {
                           using (StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8))
                               dataContent = readStream.ReadToEnd();
                       }

                       // The reply is always { "result": "true" } or { "result": "false" }, with
                       // the value as a JSON string. It stays "false" for unknown commands,
                       // missing keys and unknown ids.
                       HttpListenerResponse response = context.Response; response.ContentType = "application/json"; string resultat = "false";
                       var responseString = new StringBuilder();
                       responseString.Append("{ \"result\": \"");
                       // For a URL like "/etatBenne/" the segments are "/" and "etatBenne/", so
                       // segment 1 is the command. Uri keeps trailing slashes, which is why each
                       // command is listed both with and without one. The match is case-sensitive.
                       if (request.Url.Segments.Count() > 1)
                       {
                           switch (request.Url.Segments[1])
                           {
                                   case "interdireEmplacement/":
                               case "autoriserEmplacement/":
                               case "interdireEmplacement":
                               case "autoriserEmplacement":
                                   // Exactly two segments are required, so a longer path such as
                                   // "/etatBenne/x" is ignored and answers "false".
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       string sIdEmplacement = getValue(dataContent, "Emplacement");
                                       if (sIdEmplacement != null)
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               var _emplacement = VelvaVo.Donnees.Repository<PMEmplacement>.GetFirstOrDefault(_db, w => w.Id == sIdEmplacement);
                                               if (_emplacement != null)
                                               {
                                                   // Any command containing "interdire" sets Etat 0,
                                                   // and the authorise variants set Etat 1.
                                                   if (request.Url.Segments[1].Contains("interdire"))
                                                       _emplacement.Etat = 0;

                                                   else
                                                       _emplacement.Etat = 1;

                                                   try
                                                   {
                                                       if (VelvaVo.Donnees.Repository<PMEmplacement>.Update(_db, _emplacement))
                                                           resultat = "true";
                                                   }
                                                   catch (Exception ex)
                                                   { }

                                                   // Bucket states are recomputed after the location's
                                                   // state changes, and saved only if at least one of
                                                   // them differs. This runs even when the location
                                                   // save above failed.
                                                   try
                                                   {
                                                       var _benneCharger = Donnees.Repository<FGBenne>.Get(_db, w => w.PMEmplacement.Id == sIdEmplacement);
                                                       if (_benneCharger != null)
                                                       {
                                                           bool IsUpdate = false;
                                                           foreach (FGBenne _benne in _benneCharger)
                                                           {
                                                               int etatOrigine = _benne.Etat;
                                                               // The state is recomputed against the same context,
                                                               // so it sees the changes made above before saving.
                                                               int etat = GestionQuaiTransfert.GetInstance().CalculEtatBenne(_db, _benne);
                                                               if (etat != etatOrigine)
                                                               {
                                                                   _benne.Etat = etat;
                                                                   IsUpdate = true;
                                                               }
                                                           }
                                                           if (IsUpdate)
                                                               VelvaVo.Donnees.Repository<FGBenne>.Update(_db, _benneCharger);
                                                       }
                                                   }
                                                   catch (Exception ex)
                                                   {
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                               case "changerProduit/":
                               case "changerProduit":
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       var kvs = getKeysValues(dataContent);
                                       string sIdEmplacement = getValue(kvs, "Emplacement");
                                       string sIdProduit = getValue(kvs, "Produit");
                                       if ((sIdEmplacement != null) && (sIdProduit != null))
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               var _emplacement = VelvaVo.Donnees.Repository<PMEmplacement>.GetFirstOrDefault(_db, w => w.Id == sIdEmplacement);
                                               if (_emplacement != null)
                                               {
                                                   try
                                                   {
                                                       var _benneCharger = Donnees.Repository<FGBenne>.Get(_db, w => w.PMEmplacement.Id == sIdEmplacement);
                                                       if (_benneCharger != null)
                                                       {
                                                           // A product change is refused if any bucket at the
                                                           // location already holds weight (CumulPoids > 0)
                                                           // under a different product. Empty buckets, and
                                                           // buckets without a product, do not block it. For
                                                           // example, a bucket holding 400 of product A blocks
                                                           // a change to B, but the same bucket at 0 does not.
                                                           bool isUpdate = true;
                                                           foreach (FGBenne _benne in _benneCharger)
                                                           {
                                                               if (_benne.CumulPoids > 0)
                                                               {
                                                                   if ((_benne.FGProduit != null) && (_benne.FGProduit.Id != sIdProduit))
                                                                       isUpdate = false;
                                                               }
                                                           }
                                                           if (isUpdate)
                                                           {
                                                               // An unknown product id yields null, which then
                                                               // clears the product on the location and on all its
                                                               // buckets.
                                                               _emplacement.FGProduit = VelvaVo.Donnees.Repository<FGProduit>.GetFirstOrDefault(_db, w => w.Id == sIdProduit);
                                                               foreach (FGBenne _benne in _benneCharger)
                                                                   _benne.FGProduit = _emplacement.FGProduit;

                                                               // The buckets are saved only after the location save
                                                               // succeeds. The reply is "true" only when both saves
                                                               // succeed.
                                                               if (VelvaVo.Donnees.Repository<PMEmplacement>.Update(_db, _emplacement))
                                                                   if (VelvaVo.Donnees.Repository<FGBenne>.Update(_db, _benneCharger))
                                                                       resultat = "true";
                                                           }
                                                       }

                                                   }
                                                   catch (Exception ex)
                                                   {
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                               case "etatBenne/":
                               case "etatBenne":
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       var kvs = getKeysValues(dataContent);
                                       string sIdBenne = getValue(kvs, "Benne");
                                       string sEtat = getValue(kvs, "Etat");
                                       int iEtat = 0;
                                       // Etat must parse as an integer, otherwise nothing is
                                       // changed.
                                       if ((sIdBenne != null) && (int.TryParse(sEtat, out iEtat)))
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               FGBenne _benne = VelvaVo.Donnees.Repository<FGBenne>.GetFirstOrDefault(_db, w => w.Id == sIdBenne);
                                               if (_benne != null)
                                               {
                                                   try
                                                   {
                                                       // A bucket already in Etat 2 cannot be changed
                                                       // through this call, and the reply is "false". Any
                                                       // other integer sent in Etat is stored as is.
                                                       if (_benne.Etat != 2)
                                                       {
                                                           _benne.Etat = iEtat;

                                                           if (VelvaVo.Donnees.Repository<FGBenne>.Update(_db, _benne))
                                                               resultat = "true";
                                                       }
                                                   }
                                                   catch (Exception ex)
                                                   {
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                               case "positionnerBenne/":
                               case "positionnerBenne":
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       var kvs = getKeysValues(dataContent);
                                       string sIdEmplacement = getValue(kvs, "Emplacement");
                                       string sIdBenne = getValue(kvs, "Benne");
                                       if ((sIdEmplacement != null) && (sIdBenne != null))
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               var _emplacement = VelvaVo.Donnees.Repository<PMEmplacement>.GetFirstOrDefault(_db, w => w.Id == sIdEmplacement);
                                               var _benne = Donnees.Repository<FGBenne>.GetFirstOrDefault(_db, w => w.Id == sIdBenne);
                                               if ((_emplacement != null) && (_benne != null))
                                               {
                                                   try
                                                   {
                                                       // Neither the location nor the bucket may be in Etat
                                                       // 2. When the move is allowed, the bucket is also
                                                       // attached to the configured site.
                                                       if ((_emplacement.Etat != 2) && (_benne.Etat != 2))
                                                       {
                                                           _benne.PMEmplacement = _emplacement;
                                                           _benne.V_Site = VelvaVo.Donnees.Repository<V_Site>.GetFirstOrDefault(_db, w => w.Id == Parametres.V_SiteId);

                                                           if (Donnees.Repository<FGBenne>.Update(_db, _benne))
                                                               resultat = "true";
                                                       }
                                                   }
                                                   catch (Exception ex)
                                                   {
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                               case "finChargementPartage/":
                               case "finChargementPartage":
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       var kvs = getKeysValues(dataContent);
                                       // This command uses different body keys from the others:
                                       // dock, bucket and percent.
                                       string sIdEmplacement = getValue(kvs, "dock");
                                       string sIdBenneNo2 = getValue(kvs, "bucket");
                                       string ssDistance = getValue(kvs, "percent");
                                       // All three keys must be present, but percent need not be
                                       // numeric; see the fallback below.
                                       if ((sIdEmplacement != null) && (sIdBenneNo2 != null) && (ssDistance != null))
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               var _emplacement = VelvaVo.Donnees.Repository<PMEmplacement>.GetFirstOrDefault(_db, w => w.Id == sIdEmplacement);
                                               if (_emplacement != null)
                                               {
                                                   // Ending a load is accepted only when the location
                                                   // is in Etat 2. Otherwise nothing changes and the
                                                   // reply is "false".
                                                   if (_emplacement.Etat == 2)
                                                   {
                                                       try
                                                       {
                                                           // The location is set back to Etat 1 and saved
                                                           // first. If that save fails, no bucket, lot or relay
                                                           // is touched and the reply stays "false".
                                                           _emplacement.Etat = 1;
                                                           // The weighing id is read only from the bucket at
                                                           // the dock, on pass 0, and is then reused on pass 1.
                                                           // The named bucket's own FHPesees_Id is never read,
                                                           // so the loop order matters. If no bucket sits at
                                                           // the dock, this stays null and neither bucket
                                                           // receives any weight.
                                                           Guid? FHPeseesId = null;
                                                           if (VelvaVo.Donnees.Repository<PMEmplacement>.Update(_db, _emplacement))
                                                           {
                                                               // Index 0 is the bucket currently at the dock, and
                                                               // index 1 is the bucket named in the request.
                                                               for (int index = 0; index < 2; index++)
                                                               {
                                                                   FGBenne _benne = null;
                                                                   int iPartageEmplacement = 0;
                                                                   if (index == 0)
                                                                   {
                                                                       // This is the bucket currently linked to the dock
                                                                       // location. If several are linked, the first one
                                                                       // returned is used.
                                                                       _benne = VelvaVo.Donnees.Repository<FGBenne>.GetFirstOrDefault(_db, w => w.PMEmplacement.Id == sIdEmplacement);
                                                                       if (_benne != null)
                                                                           FHPeseesId = _benne.FHPesees_Id;
                                                                   }
                                                                   else
                                                                       _benne = VelvaVo.Donnees.Repository<FGBenne>.GetFirstOrDefault(_db, w => w.Id == sIdBenneNo2);

                                                                   if (int.TryParse(ssDistance, out iPartageEmplacement))
                                                                   {
                                                                       // The requested percentage is clamped to 0..100
                                                                       // before it is split. The bucket at the dock (index
                                                                       // 0) gets the remainder and the named bucket gets
                                                                       // the percentage. For example, percent "30" gives 70
                                                                       // and 30, "150" gives 0 and 100, and "-5" gives 100
                                                                       // and 0.
                                                                       if (iPartageEmplacement > 100)
                                                                           iPartageEmplacement = 100;
                                                                       else if (iPartageEmplacement < 0)
                                                                           iPartageEmplacement = 0;
                                                                       if (index == 0)
                                                                           iPartageEmplacement = 100 - iPartageEmplacement;
                                                                   }
                                                                   else
                                                                   {
                                                                       // A percent value that does not parse as an integer
                                                                       // sends the whole weight to the bucket at the dock
                                                                       // and none to the named bucket. The request still
                                                                       // counts as valid.
                                                                       if (index == 0)
                                                                           iPartageEmplacement = 100;
                                                                       else
                                                                           iPartageEmplacement = 0;
                                                                   }
                                                                   FHPesees _pesees = null;
                                                                   decimal poidsTheorique = 0;

                                                                   // Once the location has been saved, the reply is
                                                                   // "true" even if neither bucket is found or a later
                                                                   // step fails.
                                                                   resultat = "true";
                                                                   if (_benne != null)
                                                                   {
                                                                       if (FHPeseesId != null)
                                                                       {
                                                                           _pesees = VelvaVo.Donnees.Repository<FHPesees>.GetFirstOrDefault(_db, w => w.Id == FHPeseesId);
                                                                           poidsTheorique = GestionQuaiTransfert.GetInstance().CalculPoidsTheorique(_db, _pesees);

                                                                           // poidsTheorique is decimal, so the share is
                                                                           // computed without integer truncation, multiplying
                                                                           // before dividing. For example, 1250 * 70 / 100 =
                                                                           // 875 for the dock bucket and 1250 * 30 / 100 = 375
                                                                           // for the other, so together they always add back to
                                                                           // the full weight. A zero or negative theoretical
                                                                           // weight adds nothing.
                                                                           if (poidsTheorique > 0)
                                                                               _benne.CumulPoids += (poidsTheorique) * iPartageEmplacement / 100;

                                                                           // This is cleared on both passes, so after this call
                                                                           // neither bucket still references the weighing. Pass
                                                                           // 1 clears it on the named bucket even though that
                                                                           // bucket's value was never used.
                                                                           _benne.FHPesees_Id = null;
                                                                       }

                                                                       _benne.Etat = GestionQuaiTransfert.GetInstance().CalculEtatBenne(_db, _benne);

                                                                       FHLotPeseesBenne FHLotPB = null;
                                                                       // A lot is opened only when the bucket has none. Its
                                                                       // id is linked to the bucket only if Add reports
                                                                       // success.
                                                                       if (_benne.FHLotPeseesBenne_Id == null)
                                                                       {
                                                                           FHLotPB = new FHLotPeseesBenne();
                                                                           // DateCreation keeps the day only, while
                                                                           // DateHeureDebut keeps the time truncated to whole
                                                                           // seconds.
                                                                           FHLotPB.DateCreation = DateTime.Now.Date;
                                                                           FHLotPB.DateHeureDebut = DateTime.Now.TruncateMilliseconds();
                                                                           FHLotPB.FGBenne_Id = _benne.Id;
                                                                           FHLotPB.FGBenne_Tare = _benne.Tare;
                                                                           FHLotPB.FGBenne_PTAC = _benne.PTAC;
                                                                           FHLotPB.V_SiteCreation_Id = Parametres.V_SiteId;
                                                                           FHLotPB.V_SiteCreation_Designation = Parametres.V_SiteDesignation;
                                                                           if (_benne.FGTypeBenne != null)
                                                                               FHLotPB.FGTypeBenne_Id = _benne.FGTypeBenne.Id;
                                                                           if (VelvaVo.Donnees.Repository<FHLotPeseesBenne>.Add(_db, FHLotPB))
                                                                               _benne.FHLotPeseesBenne_Id = FHLotPB.Id;

                                                                       }
                                                                       // A failed bucket save is only logged. The lot and
                                                                       // the detail below are still written.
                                                                       try
                                                                       {
                                                                           VelvaVo.Donnees.Repository<FGBenne>.Update(_db, _benne);
                                                                       }
                                                                       catch (Exception ex)
                                                                       {
                                                                           Console.WriteLine(ex.Message);
                                                                       }

                                                                       try
                                                                       {
                                                                           // The lot is reloaded by id after the bucket is
                                                                           // saved, so the same code covers both a lot created
                                                                           // just above and one that already existed. It takes
                                                                           // the bucket's cumul after this share has been
                                                                           // added. If the lot could not be created, FHLotPB is
                                                                           // null here.
                                                                           FHLotPB = VelvaVo.Donnees.Repository<FHLotPeseesBenne>.GetFirstOrDefault(_db, w => w.Id == _benne.FHLotPeseesBenne_Id);
                                                                           if (FHLotPB != null)
                                                                           {
                                                                               FHLotPB.FGBenne_CumulPoids = _benne.CumulPoids;
                                                                               if (_benne.FGProduit != null)
                                                                                   FHLotPB.FGProduit_Id = _benne.FGProduit.Id;
                                                                           }

                                                                           FHLotPeseesBenneDetail _detail = new FHLotPeseesBenneDetail();
                                                                           _detail.DateCreation = DateTime.Now.TruncateMilliseconds();
                                                                           _detail.FHLotPeseesBenne = FHLotPB;
                                                                           if (_pesees != null)
                                                                           {
                                                                               _detail.FHPesees_Guid = _pesees.Id;
                                                                               // The detail records the same share that was added
                                                                               // to CumulPoids. It is added whenever a weighing was
                                                                               // loaded, even when poidsTheorique is zero or
                                                                               // negative and the cumul was left unchanged.
                                                                               _detail.PoidsNet = poidsTheorique * iPartageEmplacement / 100;
                                                                               VelvaVo.Donnees.Repository<FHLotPeseesBenneDetail>.Add(_db, _detail);
                                                                           }
                                                                       }
                                                                       catch (Exception ex)
                                                                       {
                                                                           Console.WriteLine(ex.Message);
                                                                       }
                                                                   }
                                                               }
                                                               try
                                                               {
                                                                   // The relay is reset both on the I/O modules of the
                                                                   // high-dock access point and on every bridge that
                                                                   // has quay-transfer handling. This happens only
                                                                   // after the location has been saved, and only when
                                                                   // it has a relay number.
                                                                   if (GestionQuaiTransfert.GetInstance().PMPointPassageHautQuai != null)
                                                                   {

                                                                       if (_emplacement.NoRelais.HasValue)
                                                                       {
                                                                           GroupePeripherique _gpPointAcces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(GestionQuaiTransfert.GetInstance().PMPointPassageHautQuai.Id);
                                                                           if (_gpPointAcces != null)
                                                                           {
                                                                               foreach (Peripherique per in _gpPointAcces.ListePeripheriques)
                                                                               {
                                                                                   if (per is ModuleES)
                                                                                   {
                                                                                       // Each module gets up to three attempts to switch
                                                                                       // the location's output NoRelais off, and stops at
                                                                                       // the first success. A 250 ms pause follows every
                                                                                       // failure, including the last one. This blocks the
                                                                                       // single request loop for up to 750 ms per module,
                                                                                       // so every other request waits.
                                                                                       for (int i = 0; i < 3; i++)
                                                                                       {
                                                                                           TelneTec.ModuleES _moduleES = (per as ModuleES).RalroTix as TelneTec.ModuleES;
                                                                                           if (_moduleES.EcritureSortie((int)_emplacement.NoRelais, false) == EReponseFonction.FonctionReussie)
                                                                                               break;
                                                                                           System.Threading.Thread.Sleep(250);
                                                                                       }
                                                                                   }
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                                   // Every bridge is checked. Bridges without a loaded
                                                                   // peripheral group, without quay-transfer handling
                                                                   // or without an I/O module are skipped.
                                                                   foreach (PMPont _pont in VelvaVo.Donnees.Repository<PMPont>.Get())
                                                                   {
                                                                       Pont _gp = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(_pont.Id) as Pont;
                                                                       if (_gp != null)
                                                                       {
                                                                           if ((_gp.AvecGestionQuaiTransfert) && (_gp.ModuleES_QuaiTransfert != null) && _emplacement.NoRelais.HasValue)
                                                                           {
                                                                               for (int i = 0; i < 3; i++)
                                                                               {
                                                                                   TelneTec.ModuleES _moduleES = _gp.ModuleES_QuaiTransfert.RalroTix as TelneTec.ModuleES;
                                                                                   if (_moduleES.EcritureSortie((int)_emplacement.NoRelais, false) == EReponseFonction.FonctionReussie)
                                                                                       break;
                                                                                   System.Threading.Thread.Sleep(250);
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                               }
                                                               catch (Exception ex)
                                                               {
                                                               }
                                                           }
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                       }
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                               case "finChargement/":
                               case "finChargement":
                                   if (request.Url.Segments.Count() == 2)
                                   {
                                       var kvs = getKeysValues(dataContent);
                                       string sIdEmplacement = getValue(kvs, "Emplacement");
                                       if (sIdEmplacement != null)
                                       {
                                           using (workEntities _db = new workEntities())
                                           {
                                               var _emplacement = VelvaVo.Donnees.Repository<PMEmplacement>.GetFirstOrDefault(_db, w => w.Id == sIdEmplacement);
                                               if (_emplacement != null)
                                               {
                                                   // As in the shared case, only a location in Etat 2
                                                   // can end a load.
                                                   if (_emplacement.Etat == 2)
                                                   {
                                                       try
                                                       {
                                                           // The location is saved before the bucket is
                                                           // processed. If the save fails, the reply stays
                                                           // "false" and the bucket and relay are left
                                                           // untouched.
                                                           _emplacement.Etat = 1;
                                                           if (VelvaVo.Donnees.Repository<PMEmplacement>.Update(_db, _emplacement))
                                                           {
                                                               var _benne = Donnees.Repository<FGBenne>.GetFirstOrDefault(_db, w => w.PMEmplacement.Id == sIdEmplacement);

                                                               FHPesees _pesees = null;
                                                               decimal poidsTheorique = 0;

                                                               // The reply is "true" as soon as the location is
                                                               // saved, even if no bucket is found at the location.
                                                               resultat = "true";
                                                               if (_benne != null)
                                                               {
                                                                   if (_benne.FHPesees_Id != null)
                                                                   {
                                                                       _pesees = VelvaVo.Donnees.Repository<FHPesees>.GetFirstOrDefault(_db, w => w.Id == _benne.FHPesees_Id);
                                                                       poidsTheorique = GestionQuaiTransfert.GetInstance().CalculPoidsTheorique(_db, _pesees);

                                                                       // Here the single bucket at the location receives
                                                                       // the full theoretical weight. This matches the
                                                                       // shared case with a percent of 0.
                                                                       if (poidsTheorique > 0)
                                                                           _benne.CumulPoids += poidsTheorique;
                                                                       _benne.FHPesees_Id = null;
                                                                   }
                                                                   _benne.Etat = GestionQuaiTransfert.GetInstance().CalculEtatBenne(_db, _benne);

                                                                   FHLotPeseesBenne FHLotPB = null;
                                                                   if (_benne.FHLotPeseesBenne_Id == null)
                                                                   {
                                                                       FHLotPB = new FHLotPeseesBenne();
                                                                       FHLotPB.DateCreation = DateTime.Now.Date;
                                                                       FHLotPB.DateHeureDebut = DateTime.Now.TruncateMilliseconds();
                                                                       FHLotPB.FGBenne_Id = _benne.Id;
                                                                       FHLotPB.FGBenne_Tare = _benne.Tare;
                                                                       FHLotPB.FGBenne_PTAC = _benne.PTAC;
                                                                       FHLotPB.V_SiteCreation_Id = Parametres.V_SiteId;
                                                                       FHLotPB.V_SiteCreation_Designation = Parametres.V_SiteDesignation;
                                                                       if (_benne.FGTypeBenne != null)
                                                                           FHLotPB.FGTypeBenne_Id = _benne.FGTypeBenne.Id;
                                                                       if (VelvaVo.Donnees.Repository<FHLotPeseesBenne>.Add(_db, FHLotPB))
                                                                           _benne.FHLotPeseesBenne_Id = FHLotPB.Id;

                                                                   }
                                                                   try
                                                                   {
                                                                       // A failed bucket save is only logged, and the lot
                                                                       // update and detail still follow.
                                                                       VelvaVo.Donnees.Repository<FGBenne>.Update(_db, _benne);
                                                                   }
                                                                   catch (Exception ex)
                                                                   {
                                                                       Console.WriteLine(ex.Message);
                                                                   }

                                                                   try
                                                                   {
                                                                       FHLotPB = VelvaVo.Donnees.Repository<FHLotPeseesBenne>.GetFirstOrDefault(_db, w => w.Id == _benne.FHLotPeseesBenne_Id);
                                                                       if (FHLotPB != null)
                                                                       {
                                                                           FHLotPB.FGBenne_CumulPoids = _benne.CumulPoids;
                                                                           if (_benne.FGProduit != null)
                                                                               FHLotPB.FGProduit_Id = _benne.FGProduit.Id;
                                                                       }

                                                                       FHLotPeseesBenneDetail _detail = new FHLotPeseesBenneDetail();
                                                                       _detail.DateCreation = DateTime.Now.TruncateMilliseconds();
                                                                       _detail.FHLotPeseesBenne = FHLotPB;
                                                                       if (_pesees != null)
                                                                       {
                                                                           _detail.FHPesees_Guid = _pesees.Id;
                                                                           _detail.PoidsNet = poidsTheorique;
                                                                           VelvaVo.Donnees.Repository<FHLotPeseesBenneDetail>.Add(_db, _detail);
                                                                       }
                                                                   }
                                                                   catch (Exception ex)
                                                                   {
                                                                       Console.WriteLine(ex.Message);
                                                                   }
                                                               }
                                                               try
                                                               {
                                                                   if (GestionQuaiTransfert.GetInstance().PMPointPassageHautQuai != null)
                                                                   {

                                                                       if (_emplacement.NoRelais.HasValue)
                                                                       {
                                                                           GroupePeripherique _gpPointAcces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(GestionQuaiTransfert.GetInstance().PMPointPassageHautQuai.Id);
                                                                           if (_gpPointAcces != null)
                                                                           {
                                                                               foreach (Peripherique per in _gpPointAcces.ListePeripheriques)
                                                                               {
                                                                                   if (per is ModuleES)
                                                                                   {
                                                                                       // The retry rule is the same as in the shared case:
                                                                                       // up to three writes, with 250 ms after each
                                                                                       // failure.
                                                                                       for (int i = 0; i < 3; i++)
                                                                                       {
                                                                                           TelneTec.ModuleES _moduleES = (per as ModuleES).RalroTix as TelneTec.ModuleES;
                                                                                           if (_moduleES.EcritureSortie((int)_emplacement.NoRelais, false) == EReponseFonction.FonctionReussie)
                                                                                               break;
                                                                                           System.Threading.Thread.Sleep(250);
                                                                                       }
                                                                                   }
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                                   foreach (PMPont _pont in VelvaVo.Donnees.Repository<PMPont>.Get())
                                                                   {
                                                                       Pont _gp = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(_pont.Id) as Pont;
                                                                       if (_gp != null)
                                                                       {
                                                                           if ((_gp.AvecGestionQuaiTransfert) && (_gp.ModuleES_QuaiTransfert != null) && _emplacement.NoRelais.HasValue)
                                                                           {
                                                                               for (int i = 0; i < 3; i++)
                                                                               {
                                                                                   TelneTec.ModuleES _moduleES = _gp.ModuleES_QuaiTransfert.RalroTix as TelneTec.ModuleES;
                                                                                   if (_moduleES.EcritureSortie((int)_emplacement.NoRelais, false) == EReponseFonction.FonctionReussie)
                                                                                       break;
                                                                                   System.Threading.Thread.Sleep(250);
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                               }
                                                               catch (Exception ex)
                                                               {
                                                               }
                                                           }
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                       }
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   break;
                           }
                       }
                       responseString.Append(resultat);
                       responseString.Append("\" }");
                       Stream output;

                       // The length is the UTF-8 byte count, set before anything is written to the
                       // output stream.
                       byte[] buffer = Encoding.UTF8.GetBytes(responseString.ToString());
                       response.ContentLength64 = buffer.Length;
                       output = response.OutputStream;
                       output.Write(buffer, 0, buffer.Length);
                       output.Close();
                   }
                   catch (Exception ex)
                   {

                   }
               }
           }));
            taskListener.Start();
        }
    }
}
