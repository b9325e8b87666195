/*
 * Builds the printable layout of a lot of pieces as positioned image and text objects added to a
 * TKTicket. The layout has a header with the activity's logo, name, address and contact, then the
 * lot's title, date and period, then a bordered table with one row per piece and a final row of
 * lot totals. Callers go through a New factory, which creates the instance and calls fill. fill
 * loads the activity when none is set, sets scale and font sizes from typeFormatTicket, then calls
 * ajoutObjetsTKTicket once, or twice for a second copy placed beside the first. Two reflection
 * helpers turn chosen properties of an object or of a collection into text.
 */
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EvbeRel.Extended.ViewModel
{
  public class LotPieceRDLC
  {
    /// <summary>
    /// Property lists of the three entity types, read by reflection once when the class is first
    /// used and shared by all instances.
    /// </summary>
    public static PropertyInfo[] FHLotPieceProperties = typeof(FHLotPiece).GetProperties();
    public static PropertyInfo[] FHPieceProperties = typeof(FHPiece).GetProperties();
    public static PropertyInfo[] FHLignePieceProperties = typeof(FHLignePiece).GetProperties();
    /// <summary>
    /// Source of the header's logo, name, address and phone. fill loads it only while it is null,
    /// so a value already set is kept.
    /// </summary>
    public PAActivite PAActivite { get; set; }
    public PFFacturation PFFacturation { get; set; }
    /// <summary>
    /// Returns null for a null lot rather than an empty ticket. Otherwise the instance keeps the
    /// default A5 ticket and is filled at once.
    /// </summary>
    public static LotPieceRDLC New(FHLotPiece fHLotPiece)
    {
      LotPieceRDLC result = null;
      if (fHLotPiece != null)
      {
        result = new LotPieceRDLC();
        result?.fill(fHLotPiece);
      }
      return result;
    }

    /// <summary>
    /// Draws into the supplied ticket instead of the default one, adding to any objects it already
    /// holds. The lot goes to fill without a null check, and the layout reads its Id, so it must
    /// not be null.
    /// </summary>
    public static LotPieceRDLC New(FHLotPiece fHLotPiece, TKTicket tKTicket)
    {
      LotPieceRDLC result = new LotPieceRDLC(tKTicket);
      result?.fill(fHLotPiece);
      return result;
    }

    /// <summary>
    /// Default ticket for the parameterless path: portrait, Cambria, A5. The constructor that takes
    /// a ticket replaces it after this initializer has run.
    /// </summary>
    public TKTicket TKTicket { get; set; } = new TKTicket()
    {
      Paysage = false,
      Font = "Cambria",
      Format = (int)ArretTE.FormatA5,
    };
    /// <summary>
    /// Next image Id. Each ajoutObjetsTKTicket call takes the current value and increments it, even
    /// when no logo is drawn, so in format 2 a new instance gives its two copies 5000 and 5001.
    /// </summary>
    int idImage = 5000;

    /// <summary>
    /// Layout mode read by fill. 1 shrinks everything, 2 shrinks and adds a second copy, and any
    /// other value, including the default 0, keeps full size. Nothing in this class assigns it;
    /// being protected, a derived type can.
    /// </summary>
    protected int typeFormatTicket = 0;
    /// <summary>
    /// Scale applied to every position and size. fill sets it to 0.7 for formats 1 and 2. The
    /// second copy's 14.85 offset is added after scaling and is not itself scaled.
    /// </summary>
    protected decimal multiplicateurPosition = 1;
    protected int fontSize8 = 8;
    protected int fontSize9 = 9;
    protected int fontSize10 = 10;
    protected int fontSize12 = 12;
    protected int fontSize14 = 14;
    protected int fontSize16 = 16;
    protected int fontSize20 = 20;

    internal LotPieceRDLC(TKTicket tKTicket)
    {
      TKTicket = tKTicket;
    }
    internal LotPieceRDLC()
    {

    }

    /// <summary>
    /// Joins with single spaces the string values of those properties of the static type T whose
    /// names appear in columnsName. The result is empty when no names are given or none match. Null
    /// property values are skipped rather than printed as blanks.
    /// </summary>
    public string getFHLotPieceStringValueFromProperties<T>(T objectT, params string[] columnsName)
    {
      string result = "";
      List<string> stringReceiver = new List<string>();

      if (columnsName != null && columnsName.Count() > 0)
      {
        // Output order follows GetProperties, not columnsName, and names that match no property
        // are ignored. For example, names {"B","A"} on a type listing A before B yield A's value,
        // then B's.
        PropertyInfo[] propertiesFHlotPieceELement = typeof(T).GetProperties().Where(w => columnsName.Contains(w.Name)).ToArray();
        if (propertiesFHlotPieceELement != null && propertiesFHlotPieceELement.Count() > 0)
        {
          foreach (PropertyInfo propertyInfos in propertiesFHlotPieceELement)
          {
            var value = propertyInfos.GetValue(objectT);
            if (value != null) stringReceiver.Add(value.ToString());
          }
          result = string.Join(" ", stringReceiver) ?? "";
        }
      }
      return result;
    }

    /// <summary>
    /// Runs the single-object overload on each element and joins the results with ", ". An element
    /// with no non-null values still adds an empty entry, so three elements with an empty middle
    /// one give "x, , z".
    /// </summary>
    public string getFHLotPieceStringValueFromProperties<T>(ICollection<T> objectsT, params string[] columnsName)
    {
      string result = "";
      List<string> stringReceiver = new List<string>();
      foreach (T objectT in objectsT)
      {
        stringReceiver.Add(getFHLotPieceStringValueFromProperties(objectT, columnsName));
      }
      result = string.Join(", ", stringReceiver) ?? "";
      return result;
    }

    /// <summary>
    /// Virtual entry point called by both New overloads. Each call adds new objects to
    /// TKTicket.TKObjet, so calling it twice on one instance draws the lot twice.
    /// </summary>
    public virtual void fill(FHLotPiece fHLotPiece)
    {
      if (PAActivite == null)
      {
        workEntities entitiesParametre = new workEntities();
        // Uses the activity of the first PGParametre row. A missing row, or a row with no
        // activity, yields an empty PAActivite, so PAActivite is non-null when the layout reads
        // its fields.
        PAActivite = (entitiesParametre.PGParametre.FirstOrDefault()) == null ? new PAActivite() : (entitiesParametre.PGParametre.FirstOrDefault()).PAActivite ?? new PAActivite();
      }

      // Compact mode for formats 1 and 2: positions scale by 0.7 and fonts shrink. The layout uses
      // only the 10, 14 and 20 sizes, which become 7, 10 and 14.
      if (typeFormatTicket == 1 || typeFormatTicket == 2)
      {
        multiplicateurPosition = 0.7m;
        fontSize8 = 5;
        fontSize9 = 6;
        fontSize10 = 7;
        fontSize12 = 8;
        fontSize14 = 10;
        fontSize16 = 12;
        fontSize20 = 14;
      }
      // Format 1 and the default case both draw one copy. Format 2 draws the same lot a second
      // time with the second-copy flag, shifted right.
      switch(typeFormatTicket)
      {
        case 1:
          ajoutObjetsTKTicket(fHLotPiece);
          break;
        case 2:
          ajoutObjetsTKTicket(fHLotPiece);
          ajoutObjetsTKTicket(fHLotPiece, true);
          break;
        default:
          ajoutObjetsTKTicket(fHLotPiece);
          break;
      }
    }

    /// <summary>
    /// Adds every object for one copy of the lot. X positions are accumulated already scaled, while
    /// the table's Y is accumulated unscaled and multiplied by multiplicateurPosition only when
    /// assigned to Top. Keep that split when adding cells, or rows and columns will be misplaced.
    /// </summary>
    void ajoutObjetsTKTicket(FHLotPiece fHLotPiece, bool deuxiemeTicket = false)
    {
      decimal hauteurLigneTableau = 0.5m;
      decimal hauteurTableau = 0.2m * multiplicateurPosition;
      decimal hauteurPositionTableau = 0.2m * multiplicateurPosition;

      decimal tailleLogo = 6.6m * multiplicateurPosition;

      decimal largeurAdresse = 7.5m * multiplicateurPosition;

      decimal espacementX = 1 * multiplicateurPosition;

      string backgroundColor = "#d3d3d3";

      decimal positionDeuxiemeTicket = 0;
      // The offset applies only when the flag and format 2 are both set. Format 2 runs at scale
      // 0.7, so the first copy's table spans X 0.7 to 14.0 and the second copy's table starts at
      // 15.55.
      if (deuxiemeTicket && typeFormatTicket == 2) positionDeuxiemeTicket = 14.85m;
      int idImageCourant = idImage++;
      // The logo is drawn only when the activity has one. The text blocks below read PAActivite
      // without a check, because fill leaves it non-null.
      if ((PAActivite != null) && (PAActivite.Logo != null))
        TKTicket.TKObjet.Add(new TKImage()
        {
          Left = espacementX + positionDeuxiemeTicket,
          Top = 0,
          Height = 2.1m * multiplicateurPosition,
          Width = 6 * multiplicateurPosition,
          Image = PAActivite.Logo,
          Id = idImageCourant
        });
      // The name and address lines stack at Tops 2.38, 2.99, 3.6 and 4.21, about 0.61 apart, with
      // contact at 4.83; all are scaled, so at 0.7 the first lands at 1.666.
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize14,
        Align = "Left",
        Width = 9 * multiplicateurPosition,
        Height = 0.6m * multiplicateurPosition,
        Left = espacementX + positionDeuxiemeTicket,
        Top = 2.38m * multiplicateurPosition,
        Libelle = PAActivite.Designation
      });
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize14,
        Align = "Left",
        Width = 9 * multiplicateurPosition,
        Height = 0.61m * multiplicateurPosition,
        Left = espacementX + positionDeuxiemeTicket,
        Top = 2.99m * multiplicateurPosition,
        Libelle = PAActivite.Adresse1 ?? ""
      });
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize14,
        Align = "Left",
        Width = 9 * multiplicateurPosition,
        Height = 0.61m * multiplicateurPosition,
        Left = espacementX + positionDeuxiemeTicket,
        Top = 3.6m * multiplicateurPosition,
        Libelle = $"{PAActivite.Adresse2 ?? ""} {PAActivite.Adresse3 ?? ""}"
      });
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize14,
        Align = "Left",
        Width = 9 * multiplicateurPosition,
        Height = 0.61m * multiplicateurPosition,
        Left = espacementX + positionDeuxiemeTicket,
        Top = 4.21m * multiplicateurPosition,
        Libelle = $"{PAActivite.CodePostal} {PAActivite.Ville}"
      });

      // Phone line with the localized label of message 11062. The fax part, labeled by message
      // 11030, is appended only for a non-empty fax number.
      string contactCoordonner = $"{EvbeRel.API.Messages.getMessage(11062)} : {PAActivite.Telephone}";
      if ((PAActivite.Fax != null) && (PAActivite.Fax.Length > 0)) contactCoordonner += $@" - {EvbeRel.API.Messages.getMessage(11030)} : {PAActivite.Fax}";
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Left",
        Width = 9 * multiplicateurPosition,
        Height = 0.5m * multiplicateurPosition,
        Left = espacementX + positionDeuxiemeTicket,
        Top = 4.83m * multiplicateurPosition,
        Libelle = contactCoordonner
      });

      // Right-hand block at X 11 before scaling: the lot title with its Id in the largest font,
      // then the date and the period below it.
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize20,
        Align = "Left",
        Width = 8 * multiplicateurPosition,
        Height = 0.8m * multiplicateurPosition,
        Left = 11 * multiplicateurPosition + positionDeuxiemeTicket,
        Top = 0,
        Libelle = $"{EvbeRel.API.Messages.getMessage(10125)} N° {fHLotPiece.Id.ToString()}"
      });
      // Dates use the current culture's "d" short-date pattern. The date line is skipped when
      // DateHeure has no value.
      if (fHLotPiece.DateHeure.HasValue) TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = false,
        FontStyle = "Bold",
        FontSize = fontSize14,
        Align = "Left",
        Width = 8 * multiplicateurPosition,
        Height = 0.6m * multiplicateurPosition,
        Left = 11 * multiplicateurPosition + positionDeuxiemeTicket,
        Top = 0.8m * multiplicateurPosition,
        Libelle = $"{EvbeRel.API.Messages.getMessage(24032)} {fHLotPiece.DateHeure.Value.ToString("d")}"
      });
      // The period line needs both bounds. If either is missing, nothing is drawn at this Top.
      if (fHLotPiece.DateDebut.HasValue && fHLotPiece.DateFin.HasValue)
        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = false,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Left",
          Width = 9 * multiplicateurPosition,
          Height = 0.6m * multiplicateurPosition,
          Left = 11 * multiplicateurPosition + positionDeuxiemeTicket,
          Top = 2.38m * multiplicateurPosition,
          Libelle = $"{EvbeRel.API.Messages.getMessage(24009)} {EvbeRel.API.Messages.getMessage(24032)} {fHLotPiece.DateDebut.Value.ToString("d")} {EvbeRel.API.Messages.getMessage(24033)} {fHLotPiece.DateFin.Value.ToString("d")}"
        });
      // Unscaled top of the table: 2.28 + 3.15 + 2 × 0.5 = 6.43. It is scaled at each Top, giving
      // 4.501 at 0.7.
      decimal positionYTableauDevis = 2.28m + 3.15m + (hauteurLigneTableau * 2);
      // Unscaled column widths for piece type, number, third party, HT, VAT and TTC. The six used
      // widths sum to 19, so at full scale the table runs from X 1 to 20.
      decimal[] coefDesT = { 2, 2, 6, 3, 3, 3,0,0 };
      decimal positionXTableauDevis = espacementX;
      // Header cells are bordered, centered and grey. Each cell's left edge is the running X plus
      // the copy offset.
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[0] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = EvbeRel.API.Messages.getMessage(11010),
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[0] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[1] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = EvbeRel.API.Messages.getMessage(11002),
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[1] * multiplicateurPosition;
      // Third-party column header: the message 10014 label, unless the Z_PersoTable row with Id
      // "FGTiers" has a non-blank Libelle. A database context is opened on every call, so format 2
      // queries twice.
      string libelleTiers = EvbeRel.API.Messages.getMessage(10014);
      using (var entities = new workEntities())
      {
        var z_PersoTableTiers = entities.Z_PersoTable.FirstOrDefault(w => w.Id == "FGTiers");
        if (z_PersoTableTiers != null) libelleTiers = string.IsNullOrWhiteSpace(z_PersoTableTiers.Libelle) ? EvbeRel.API.Messages.getMessage(10014) : z_PersoTableTiers.Libelle;
      }
      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[2] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = libelleTiers,
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[2] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[3] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = EvbeRel.API.Messages.getMessage(11691),
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[3] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[4] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = "Total TVA",
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[4] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Default",
        FontSize = fontSize10,
        Align = "Center",
        Width = coefDesT[5] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = EvbeRel.API.Messages.getMessage(11692),
        BackgroundColor = backgroundColor
      });
      positionXTableauDevis += coefDesT[5] * multiplicateurPosition;
      // Data rows start one header row lower. This increment is unscaled, like every Y step.
      positionYTableauDevis += hauteurLigneTableau;
      // One row per piece. All six cells of a row share the row's height so their borders line up.
      foreach (FHPiece fHPieceElement in fHLotPiece.FHPiece)
      {
        // X restarts at the left margin for each row, while Y keeps advancing from the previous
        // row.
        positionXTableauDevis = espacementX;
        int indexcoefDesT = 0;
        int multiplyCoefHauteur = 1;
        // Third-party cell text: id and designation, then each non-blank address line, then postal
        // code and city on one line when either is present.
        string title = $"{fHPieceElement.FGTiers_Id} - {fHPieceElement.FGTiers_Designation}";
        title += string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_Adresse1) ? "" : "\n" + fHPieceElement.FGTiers_Adresse1;
        title += string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_Adresse2) ? "" : "\n" + fHPieceElement.FGTiers_Adresse2;
        title += string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_Adresse3) ? "" : "\n" + fHPieceElement.FGTiers_Adresse3;
        if (!string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_CodePostal) || !string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_Ville))
        {
          title += "\n";
          if (!string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_CodePostal)) title += fHPieceElement.FGTiers_CodePostal + " ";
          if (!string.IsNullOrWhiteSpace(fHPieceElement.FGTiers_Ville)) title += fHPieceElement.FGTiers_Ville;
        }
        // Row height grows with the line count. Id plus Adresse1 plus a city line contains two
        // newlines, giving factor 3 and height 1.5 before scaling.
        multiplyCoefHauteur = title.Count(w => (w == '\n')) + 1;

        // The type label defaults to the CommandeFournisseur message. Only the Devis and Facture
        // piece types replace it; any other type keeps the default.
        string type = EvbeRel.API.Messages.getMessage((int)TypesMessage.CommandeFournisseur);
        switch (fHPieceElement.Type)
        {
          case (int)TypePieceFH.Devis:
            type = EvbeRel.API.Messages.getMessage((int)TypesMessage.Devis);
            break;
          case (int)TypePieceFH.Facture:
            type = EvbeRel.API.Messages.getMessage((int)TypesMessage.Facture);
            break;
        }
        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Left",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = type,
        });
        // The post-increment reads the width just used and then moves to the next column, so the
        // cells must be added in coefDesT order.
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;

        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Right",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = fHPieceElement.Numero.ToString(),
        });
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;

        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Left",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = title,
        });
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;

        // Amounts use the current culture's currency format. A null total leaves its cell blank.
        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Right",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = fHPieceElement.TotalHT != null ? $"{fHPieceElement.TotalHT:C}" : "",
        });
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;

        decimal? TVA = null;
        // Per-piece VAT is TTC minus HT, and stays null, so its cell is blank, when either amount
        // is null.
        if (fHPieceElement.TotalHT != null && fHPieceElement.TotalTTC != null) TVA = fHPieceElement.TotalTTC - fHPieceElement.TotalHT;
        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Right",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = TVA != null ? $"{TVA:C}" : "",
        });
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;

        TKTicket.TKObjet.Add(new TKTextBlockValeur()
        {
          Cadre = true,
          FontStyle = "Default",
          FontSize = fontSize10,
          Align = "Right",
          Width = coefDesT[indexcoefDesT] * multiplicateurPosition,
          Height = hauteurLigneTableau * multiplyCoefHauteur * multiplicateurPosition,
          Left = positionXTableauDevis + positionDeuxiemeTicket,
          Top = positionYTableauDevis * multiplicateurPosition,
          Libelle = fHPieceElement.TotalTTC != null ? $"{fHPieceElement.TotalTTC:C}" : "",
        });
        positionXTableauDevis += coefDesT[indexcoefDesT++] * multiplicateurPosition;
        // The next row starts below this row's full multi-line height.
        positionYTableauDevis += hauteurLigneTableau * multiplyCoefHauteur;
      }

      decimal? totalHTLot = null;
      decimal? totalTVALot = null;
      decimal? totalTTCLot = null;

      // Enumerable.Sum over decimal? skips nulls and returns 0 when there are no values. Pieces
      // with HT 100 and null therefore total 100, while the null piece's own cell stays blank.
      // Only an exception, such as decimal overflow, leaves a total null and its cell blank. If
      // TTC fails after HT succeeded, HT is printed and the VAT and TTC cells stay blank.
      try
      {
        totalHTLot = fHLotPiece.FHPiece.Sum(w => w.TotalHT);
        totalTTCLot = fHLotPiece.FHPiece.Sum(w => w.TotalTTC);
      }
      catch (Exception)
      {

      }

      if (totalHTLot != null && totalTTCLot != null) totalTVALot = totalTTCLot - totalHTLot;

      // The totals row skips the first three columns (2 + 2 + 6 = 10 units, starting at X 11 at
      // full scale), so it sits under the HT, VAT and TTC columns. It is bold and one row high.
      positionXTableauDevis = espacementX;
      positionXTableauDevis += coefDesT[0] * multiplicateurPosition;
      positionXTableauDevis += coefDesT[1] * multiplicateurPosition;
      positionXTableauDevis += coefDesT[2] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Bold",
        FontSize = fontSize10,
        Align = "Right",
        Width = coefDesT[3] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = totalHTLot != null ? $"{totalHTLot:C}" : ""
      });
      positionXTableauDevis += coefDesT[3] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Bold",
        FontSize = fontSize10,
        Align = "Right",
        Width = coefDesT[4] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = totalTVALot != null ? $"{totalTVALot:C}" : ""
      });
      positionXTableauDevis += coefDesT[4] * multiplicateurPosition;

      TKTicket.TKObjet.Add(new TKTextBlockValeur()
      {
        Cadre = true,
        FontStyle = "Bold",
        FontSize = fontSize10,
        Align = "Right",
        Width = coefDesT[5] * multiplicateurPosition,
        Height = hauteurLigneTableau * multiplicateurPosition,
        Left = positionXTableauDevis + positionDeuxiemeTicket,
        Top = positionYTableauDevis * multiplicateurPosition,
        Libelle = totalTTCLot != null ? $"{totalTTCLot:C}" : ""
      });
      positionXTableauDevis += coefDesT[5] * multiplicateurPosition;
    }

  }
}
