/*
 * Turns a sequence of objects into an in-memory .xlsx workbook with a single worksheet: a styled
 * header row of column captions, then one row per object whose cells are read by reflection along
 * property paths. Column descriptions (CellForm) are either passed in or built from PDicoChamp
 * rows matched on T's simple name, then kept only when their first path segment is a property of
 * T. Each data cell goes through getValue and then both switchType overloads, the string one
 * mapping a type name to a CellTypes case. The File overloads write the resulting stream to disk,
 * and the StyleIndex values 1 and 2 depend on the order of cell formats built in
 * GenerateStylesheet.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Reflection;
using System.Linq;
using EvbeRel.Param;
using EvbeRel.API;

namespace Utils.API
{
    public static class ExcelApi
    {
        /// <summary>
        /// Builds the columns from PDicoChamp, or from all of T's properties, through New, then
        /// writes the workbook to path.
        /// </summary>
        public static void File<T>(string path, IEnumerable<T> objects, bool withAllProperties = false, string name = "")
        {
            var stream = New(objects, withAllProperties, name);
            
            File(path, stream);
        }

        /// <summary>
        /// Same as above, but with a caller-supplied column list.
        /// </summary>
        public static void File<T>(string path, IEnumerable<T> objects, IEnumerable<CellForm> cellForms, string name = "")
        {
            var stream = New(objects, cellForms, name);
            
            File(path, stream);    
        }

        /// <summary>
        /// Reads from the stream's current position, which is zero for streams returned by New.
        /// FileMode.Create replaces any existing file. memoryStream is closed afterwards, so the
        /// caller cannot read it again.
        /// </summary>
        public static void File(string path, MemoryStream memoryStream)
        {
            using(var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var buffer = new byte[memoryStream.Length];
                memoryStream.Read(buffer, 0, (int)memoryStream.Length);
                stream.Write(buffer, 0, buffer.Length);
                memoryStream.Close();
            }            
        }

        /// <summary>
        /// Without withAllProperties, every PDicoChamp row whose RefTable equals T's simple name
        /// becomes a column, whether or not T has that property, because New filters those out
        /// later. With it, each public property of T gets a column in reflection order, described
        /// by its PDicoChamp row when one exists.
        /// </summary>
        public static MemoryStream New<T>(IEnumerable<T> objects, bool withAllProperties = false, string name = "")
        {
            Type typeClass = typeof(T);
            List<CellForm> cells = new List<CellForm>();
            // All lookups finish inside this block, before the context is disposed and New runs.
            using(paramsEntities param = new paramsEntities())
            {
                // ToList materialises the filtered rows before the projection, so
                // Messages.getMessage and CellForm.New run over in-memory objects. Width is
                // floored at 20: a Taille of 12 gives 20, while a Taille of 35 stays 35.
                if(!withAllProperties)
                    cells = param.PDicoChamp.Where(w => w.RefTable == typeClass.Name).ToList().Select(w => CellForm.New(w.RefChamp, Messages.getMessage(w.PMessage_Id), w.PTypeChamp_Id, w.Taille > 20 ? w.Taille : 20)).ToList();
                else
                    typeClass.GetProperties().ToList().ForEach(w => {
                        // One lookup per property, matched on both table name and property name.
                        var cell = param.PDicoChamp.FirstOrDefault(z => z.RefTable == typeClass.Name && z.RefChamp == w.Name);
                        if(cell != null)
                            cells.Add(CellForm.New(cell.RefChamp, Messages.getMessage(cell.PMessage_Id), cell.PTypeChamp_Id, (cell.Taille > 20 ? cell.Taille : 20)));
                        else cells.Add(CellForm.New(w.Name, w.Name, w.PropertyType.Name, 30));
                    });
            }

            var stream = New(objects, cells, name);

            return stream;
        }

        /// <summary>
        /// The column order of cellForms is kept and drives the column widths, the header and every
        /// data row.
        /// </summary>
        public static MemoryStream New<T>(IEnumerable<T> objects, IEnumerable<CellForm> cellForms, string name = "")
        {
            // A null list yields no columns: the header row is empty and each object gets an empty
            // row.
            if(cellForms == null)
                cellForms = new CellForm[] {};
            else
            {
                // For a path such as "Address.City", only "Address" must be a property of T. The
                // filter is lazy, so it is re-evaluated each time cellForms is enumerated below.
                var properties = typeof(T).GetProperties().Select(w => w.Name);
                cellForms = cellForms
                    .Select(w => new { property = w.PropertyPath.Contains('.') ? w.PropertyPath.Split('.').FirstOrDefault() : w.PropertyPath, w = w })
                    .Where(w => properties.Contains(w.property))
                    .Select(w => w.w);
            }

            MemoryStream stream = new MemoryStream();
            var spreadsheetDocument = (SpreadsheetDocument)null;
            {
                // The package is written into stream. It is complete only after the Close call
                // further down.
                spreadsheetDocument = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);
                var workbookPart = spreadsheetDocument.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet();

                // The stylesheet supplies the formats that cells reference by StyleIndex 1 (data)
                // and 2 (header).
                var stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = ExcelApi.GenerateStylesheet();
                stylesPart.Stylesheet.Save();

                {
                    var columns = new Columns();
                    // Columns are 1-based: the third CellForm gets Min = Max = 3 with its own
                    // Width.
                    UInt32Value increm = (UInt32Value)0U;
                    cellForms.ToList().ForEach(w => 
                    {
                        increm = (uint)increm + 1U;
                        columns.Append(new Column()
                                {
                                    Min = increm,
                                    Max = increm,
                                    Width = w.Width,
                                    CustomWidth = true
                                });
                    });

                    // Columns is appended before SheetData, the element order the worksheet schema
                    // requires.
                    worksheetPart.Worksheet.AppendChild(columns);
                }

                var workbook = workbookPart.Workbook;

                // The sheet name falls back to the first ten characters of T's name, so
                // "PurchaseOrderLine" becomes "PurchaseOr".
                var sheets = workbook.AppendChild(new Sheets());

                // Append a new worksheet and associate it with the workbook.
                var sheet = new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = !string.IsNullOrWhiteSpace(name) ? name : new String(typeof(T).Name.Take(10).ToArray())
                };

                sheets.Append(sheet);
                workbookPart.Workbook.Save();


                ////////////////////////
                //Bapteme des colonnes
                var sheetData = worksheetPart.Worksheet.AppendChild(new SheetData());
                Row row = new Row();
                // Header cells carry the captions and use StyleIndex 2, the header format.
                row.Append(cellForms.Select(w => ExcelApi.ConstructCell(w.DisplayValue, CellValues.String)));
                sheetData.AppendChild(row);

                ////////////////////////

                objects.ToList().ForEach(w => {
                    // One row per object, in enumeration order. Rows get no RowIndex, so their
                    // position comes from document order.
                    row = new Row();
                    row.Append(
                        cellForms.Select(z => ExcelApi.getCellValue(w, z))
                    );
                    sheetData.AppendChild(row);
                });

                // Save the new worksheet.
                worksheetPart.Worksheet.Save();
                workbookPart.Workbook.Save();

                // Closing the document flushes all parts into stream. ToArray must come after this
                // step.
                spreadsheetDocument.Close();
            }

            

            // Copies the finished bytes into a new, non-writable stream positioned at zero, ready
            // for File to read.
            return new MemoryStream(stream.ToArray(), false);
        }       

        /// <summary>
        /// Used for header cells. StyleIndex 2 is cellFormat2 in GenerateStylesheet.
        /// </summary>
        public static Cell ConstructCell(string value, CellValues dataType)
        {
            return new Cell()
            {
                CellValue = new CellValue(value),
                DataType = new EnumValue<CellValues>(dataType),
                StyleIndex = (UInt32Value)2U
            };
        }

        public static Cell CellBuilder()
        {
            return new Cell();
        }

        public static CellValues CellType()
        {
            return CellValues.String;
        }

        /// <summary>
        /// typeCell defaults to String and valueCell to null until switchType sets them from the
        /// column type and the resolved value. StyleIndex 1 is the bordered normal format.
        /// </summary>
        public static Cell getCellValue<T>(T objet, CellForm cellForm)
        {         
            CellValues typeCell = CellValues.String;   
            string valueCell = null;

            switchType(cellForm.Type, getValue(objet, cellForm.PropertyPath), ref typeCell, ref valueCell);

            return new Cell()
            {
                CellValue = new CellValue(valueCell),
                DataType = new EnumValue<CellValues>(typeCell),
                StyleIndex = (UInt32Value)1U
            };
        }

        

        /// <summary>
        /// Resolves dotted paths recursively. "Address.City" reads Address on objet, then City on
        /// that result. A null object, including a null intermediate value, or a missing property
        /// at any step yields null.
        /// </summary>
        public static object getValue<T>(T objet, string path)
        {
            if(objet == null && !string.IsNullOrWhiteSpace(path))
                return null;
            else if(path.Contains('.'))
            {
                var x = path.Split('.');
                // Properties are looked up on the runtime type rather than on T, so properties
                // declared only on a derived type are found.
                var property = objet.GetType().GetProperty(x.FirstOrDefault());
                if(property != null)
                    return getValue(property.GetValue(objet), string.Join(".", x.Skip(1).ToArray()));
                else return null;
            }
            else
            {
                var property = objet?.GetType().GetProperty(path);
                if(property != null)
                    return property.GetValue(objet);
                else return null;
            }
        }

        /// <summary>
        /// Index order is what matters here: fonts 0–1, fills 0–2, borders 0–1 and cell formats
        /// 0–2. Cell formats refer to fonts, fills and borders by these positions, and cells refer
        /// to cell formats by StyleIndex.
        /// </summary>
        public static Stylesheet GenerateStylesheet()
        {
                    Stylesheet styleSheet = null;

                    Font font0 = new Font(
                        new FontSize() { Val = 10 }
                    );

                    Font font1 = new Font(
                        new FontSize() { Val = 10 },
                        new Bold(),
                        new Color() { Rgb = "FFFFFF" }
                    );

                    Fonts fonts = new Fonts(
                        font0,
                        font1
                    );

                    // default fill
                    Fill fill0 = new Fill(
                        new PatternFill() { PatternType = PatternValues.None }
                    );

                    // default fill
                    Fill fill1 = new Fill(
                        new PatternFill() { PatternType = PatternValues.Gray125 }
                    );

                    // header fill
                    Fill fill2 = new Fill(
                        new PatternFill(
                            new ForegroundColor { Rgb = new HexBinaryValue() { Value = "66666666" } }
                        )
                        { PatternType = PatternValues.Solid }
                    );

                    Fills fills = new Fills(
                        fill0,
                        fill1,
                        fill2
                    );

                    // default border
                    Border border0 = new Border();

                    // thin border
                    Border border1 = new Border(
                        new LeftBorder(
                            new Color() { Auto = true }
                        )
                        { Style = BorderStyleValues.Thin },
                        new RightBorder(
                            new Color() { Auto = true }
                        )
                        { Style = BorderStyleValues.Thin },
                        new TopBorder(
                            new Color() { Auto = true }
                        )
                        { Style = BorderStyleValues.Thin },
                        new BottomBorder(
                            new Color() { Auto = true }
                        )
                        { Style = BorderStyleValues.Thin },
                        new DiagonalBorder()
                    );

                    Borders borders = new Borders(
                        border0,
                        border1
                    );

                    // default cell format
                    CellFormat cellFormat0 = new CellFormat();

                    // normal cell format
                    CellFormat cellFormat1 = new CellFormat()
                    {
                        FontId = 0,
                        FillId = 0,
                        BorderId = 1,
                        ApplyBorder = true
                    };

                    // header cell format
                    CellFormat cellFormat2 = new CellFormat()
                    {
                        FontId = 1,
                        FillId = 2,
                        BorderId = 1,
                        ApplyFill = true
                    };

                    CellFormats cellFormats = new CellFormats(
                        cellFormat0,
                        cellFormat1,
                        cellFormat2
                    );   

                    styleSheet = new Stylesheet(
                        fonts,
                        fills,
                        borders,
                        cellFormats
                    );

            return styleSheet;
        }

        /// <summary>
        /// Matching uses the lowercased name, so "DateTime" arrives as "datetime" and "Int32" as
        /// "int32" (Number). An unrecognised name is printed to the console and keeps t as String.
        /// </summary>
        public static void switchType(string type, object value, ref CellValues typeCell, ref string valueCell)
        {
            CellTypes t = CellTypes.String;
            switch(type.ToLower()) {
                case "string": 
                case "String":
                case "varchar":
                    t = CellTypes.String;
                    break;

                // Nullable has no case of its own in the CellTypes overload, so such values fall
                // to its default branch and appear as their ToString text.
                case "nullable`1":
                    t = CellTypes.Nullable;
                    break;

                case "int":
                case "int16":
                case "int32":
                case "int64":
                case "uint16":
                case "uint32":
                case "uint64":
                case "decimal":
                case "float":
                case "double":
                case "numeric":
                    t = CellTypes.Number;
                    break;

                case "bool":
                case "boolean":
                case "bit":
                    t = CellTypes.Boolean;
                    break;

                case "datetime":
                case "DateTime":
                    t = CellTypes.DateTime;
                    break;

                case "Date":
                case "date":
                    t = CellTypes.Date;
                    break;

                case "Time":
                case "time":
                    t = CellTypes.Time;
                    break;

                case "ListeTable":
                case "listetable":
                    t = CellTypes.ListeTable;
                    break;

                case "ICollection`1":
                case "icollection`1":
                    t = CellTypes.ICollection;
                    break;

                default:
                    Console.WriteLine(@"switchType inconnu :" + type.ToLower());
                    break;
            }

            switchType(t, value, ref typeCell, ref valueCell);
        }

        /// <summary>
        /// valueCell starts as value's ToString, or empty for null. The branches below then set the
        /// Open XML type and may replace the text.
        /// </summary>
        public static void switchType(CellTypes type, object value, ref CellValues typeCell, ref string valueCell)
        {
            valueCell = (value ?? "").ToString();

            switch(type) {
                case CellTypes.Number:
                    typeCell = CellValues.Number;
                    // A decimal comma becomes a point, so "12,5" becomes "12.5", the form a
                    // numeric cell value takes.
                    valueCell = valueCell.Contains(',') ? valueCell.Replace(',', '.') : valueCell;
                    break;
                case CellTypes.Boolean:
                    typeCell = CellValues.String;
                    // A boxed true gives "Oui". False or null gives "Non".
                    valueCell = (value as Nullable<Boolean>).HasValue ? ((bool)value ? "Oui" : "Non") : "Non";
                    break;
                case CellTypes.DateTime:
                    // DateTime values stay as their ToString text in a string cell.
                    typeCell = CellValues.String;
                    break;
                case CellTypes.Date:
                    typeCell = CellValues.String;
                    // Date shows the short date string, and null gives an empty cell. Time below
                    // does the same with the short time string.
                    valueCell = (value as Nullable<DateTime>).HasValue ? ((DateTime)value).ToShortDateString() : "";
                    break;
                case CellTypes.Time:
                    typeCell = CellValues.String;
                    valueCell = (value as Nullable<DateTime>).HasValue ? ((DateTime)value).ToShortTimeString() : "";
                    break;
                case CellTypes.String:
                    typeCell = CellValues.String;
                    break;
                            
                case CellTypes.ListeTable:
                   // Shows the value's CalcReference property. If the value is null or has no such
                   // property, the cell is empty.
                   valueCell = (getValue<object>(value, "CalcReference") ?? "").ToString();
                   typeCell = CellValues.String;
                   break;
                case CellTypes.ICollection:
                    // Collections become a comma-separated list of their elements' CalcReference
                    // values.
                    valueCell = getConcatCollection(value as IEnumerable);
                    typeCell = CellValues.String;
                    break;
                default:
                    typeCell = CellValues.String;
                    break;
            }
        }

        /// <summary>
        /// Only the first element's type is checked for CalcReference, then every element is read
        /// dynamically. Three elements with CalcReference "A", "B" and "C" give "A, B, C". A null
        /// or empty collection, or one whose first element lacks the property, gives "". The
        /// sequence is enumerated up to three times: by Count, FirstOrDefault and Select.
        /// </summary>
        public static string getConcatCollection(IEnumerable objects)
        {
            var transformation = "";
            var objectsAsEnumerable = objects?.OfType<object>();
            if(objectsAsEnumerable != null && objectsAsEnumerable.Count() > 0)
                if(objectsAsEnumerable.FirstOrDefault().GetType().GetProperty("CalcReference") != null)
                        transformation = 
                            string.Join(", ", objectsAsEnumerable.Select(w => ((dynamic)w).CalcReference));
            return transformation;
        }
    }
}
