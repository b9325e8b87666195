/*
 * Builds a report definition (RDL) XML document for one grouped table from a list of ColumnSelect
 * column descriptions, and leaves it in Stream as UTF-8 bytes. launch does the preparation first.
 * It copies the columns, settles colour and orientation, rescales widths to the printable width,
 * turns each column's Operation into an expression fragment and derives per-level total flags. It
 * then hands one XmlTextWriter down a chain of methods that nest like the XML they emit: skull,
 * construction, the body and tablix writers, and the page writer. Every column but the last
 * becomes a nested row group, and the last column is summed in the single data column. The writers
 * share state through fields: couleur darkens as total rows are written, and textInc keeps every
 * textbox and group name unique.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Utils;


namespace DLL_RDLCGenerateur
{
    /// <summary>
    /// launch reads the public inputs and fills the private arrays that every XML-writing method
    /// indexes, so those methods only work once launch has run its preparation steps.
    /// </summary>
    public class Reporter
    {
        /// <summary>
        /// Optional logo. When its Path names an existing file or Icone holds bytes, construction
        /// embeds the image and pageXML places it in the header.
        /// </summary>
        public Logo logo { get; set; }
        /// <summary>
        /// Working copy of ListOfColumns built by launch. It may gain the zero-width fakeCol entry
        /// and its widths are rescaled, and every index into the column arrays refers to this list.
        /// </summary>
        private List<ColumnSelect> ListOfCols { get; set; }
        /// <summary>
        /// Input column descriptions in display order. Every column but the last becomes a nested
        /// row group, and the last one supplies the values summed in the single data column.
        /// </summary>
        public List<ColumnSelect> ListOfColumns { get; set; }
        /// <summary>
        /// Grey level (0 to 255) used for body cell backgrounds. It is reset to 255 around
        /// tablixrowsXML and lowered by CouleurDecr for each total row.
        /// </summary>
        private int couleur = 255;
        /// <summary>
        /// Grey level of header cells, computed once in launch by currentColorOfTotEnTete from the
        /// number of total levels.
        /// </summary>
        private int icouleur = 255;

        /// <summary>
        /// Counter appended to textbox and group names; each writer increments it before use, so
        /// names do not repeat within one document.
        /// </summary>
        private int textInc = 1;
        /// <summary>
        /// Name used for the DataSource, the DataSet, the tablix DataSetName and the CountRows call
        /// in the header, so all of them refer to the same data.
        /// </summary>
        public string dtsName { get; set; }
        public string creatPath { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Operation of each column, rewritten by launch into the text placed between Fields! and
        /// .Value in the expressions.
        /// </summary>
        public string[] columnsName { get; set; }
        /// <summary>
        /// Libelle of each column, used as the prefix of group names.
        /// </summary>
        public string[] columnsTrueName { get; set; }
        /// <summary>
        /// UserLibelle of each column, written as header text.
        /// </summary>
        public string[] columnsLabel { get; set; }
        /// <summary>
        /// Title placed inside a quoted literal of the centred header expression.
        /// </summary>
        public string TitreRapport { get; set; }
        /// <summary>
        /// Labels written before the row count, the start date and the end date in the header
        /// expression; they sit inside quoted literals there.
        /// </summary>
        public string NbLignes { get; set; }
        public string Du { get; set; }
        public string Au { get; set; }
        /// <summary>
        /// Per column: true divides the shown value by 1000 in value cells and in the sum.
        /// </summary>
        public bool[] columnsTonneOrNot { get; set; }
        /// <summary>
        /// Per column: true wraps the group, sort, value and sum expressions in Abs(...).
        /// </summary>
        private bool[] columnsValeurAbsolue { get; set; }
        /// <summary>
        /// Page width and height. pageXML writes longueur as PageWidth and hauteur as PageHeight,
        /// and landscape swaps the two fields.
        /// </summary>
        private string longueur = "21cm";
        private string hauteur = "29.7cm";

        /// <summary>
        /// One entry per recursion depth of tablixMemberVal; a 1 adds a total row at that depth.
        /// launch fills it so that index 0 is 0 and the last index is 1, the grand total.
        /// </summary>
        public List<int> columnsTotal = new List<int>();
        /// <summary>
        /// Distinct field names collected from the column operations, written as the DataSet
        /// fields.
        /// </summary>
        private string[] columnsDataSet { get; set; }
        private List<double> columnsPhyLength { get; set; }
        /// <summary>
        /// Sum of the requested column widths in cm, compared with 17 when choosing the orientation
        /// automatically.
        /// </summary>
        private double totSize { get; set; }
        /// <summary>
        /// Colour flags set by ColorSelectorFunction. In styleXML a true flag forces its RGB
        /// channel to 255, which tints the grey toward that colour.
        /// </summary>
        private bool gris = false;
        private bool vert = false;
        private bool bleu = false;
        private bool rouge = false;
        /// <summary>
        /// 0 grey, 1 red, 2 green, 3 blue; any other value falls back to grey.
        /// </summary>
        public int ColorSelector = 0;
        /// <summary>
        /// 0 portrait, 1 landscape; OrientationSelect turns values outside 0 to 2 into 0.
        /// </summary>
        public int OrientationSelector = 0;
        /// <summary>
        /// Set by launch from the orientation. pageXML uses it to shift the header and footer
        /// textboxes on the wider page.
        /// </summary>
        public bool landscape = false;
        /// <summary>
        /// When true, no fakeCol is added and the header shows only the row count.
        /// </summary>
        public bool OnlyDataLine = false;
        /// <summary>
        /// When true, the grand total row keeps its place but gets an empty label and an empty
        /// value, and styleXML paints it white.
        /// </summary>
        public bool SansTotalGeneral = false;
        /// <summary>
        /// Extra field names appended to the DataSet after those taken from the columns; null means
        /// none.
        /// </summary>
        public List<string> columnsAdditionalForDataSet { get; set; }
        /// <summary>
        /// Period bounds printed after Du and Au in the header through DateTime.ToString, so their
        /// format follows the current culture.
        /// </summary>
        public DateTime Debut { get; set; }
        public DateTime Fin { get; set; }
        /// <summary>
        /// Output of launch: the finished definition as UTF-8 bytes, in a new MemoryStream at
        /// position 0.
        /// </summary>
        public Stream Stream { get; set; }


        //Fonction principale, initilisation, traffic de donnée et structure de controle principale
        public void launch()
        {
            // A fresh working list on each run, so a fakeCol or rescaled widths from an earlier
            // run are not carried over.
            ListOfCols = new List<ColumnSelect>();
            //All the data manipulation and formating are gathered into this function


                              foreach(ColumnSelect c in ListOfColumns)
                              {
                                  // decimal and double are both mapped to float. The rename is
                                  // applied to the caller's item c before copying, so
                                  // ListOfColumns sees it as well.
                                  if (c.TypeOfColumn.ToLower() == "decimal" || c.TypeOfColumn.ToLower() == "double")
                                  c.TypeOfColumn = "float";
                                  // Copies the properties into a new ColumnSelect, so WidthModder,
                                  // which changes ColPhysicLength in place, alters only the
                                  // working list.
                                  ListOfCols.Add(new ColumnSelect { 
                                      ColLength= c.ColLength,
                                      ColPhysicLength=c.ColPhysicLength,
                                      DoTot=c.DoTot,
                                      enTonne = c.enTonne,
                                      unite = c.unite,
                                      FakeLibelle = c.FakeLibelle,
                                      Libelle=c.Libelle,
                                      Operation = c.Operation,
                                      PageBreak = c.PageBreak,
                                      TypeOfColumn=c.TypeOfColumn,
                                      ValeurAbsolue=c.ValeurAbsolue,
                                      UserLibelle=c.UserLibelle
                                  });
                              }

            // The catch only rethrows, so any exception, such as Last() on an empty column list,
            // reaches the caller unchanged and Stream keeps its previous value.
            try
            {
                // Colour flags and the orientation selector are settled before widths and page
                // size are computed below.
                ColorSelectorFunction();
                OrientationSelect();
                List<bool> tempTot = new List<bool>();

                ArrayList columnsQuote = new ArrayList();
                ArrayList columnsReal = new ArrayList();
                //TypeOfColumn
                string typeOfLastCol = ListOfCols.Last().TypeOfColumn;
                // The last column feeds the summed data cell, so it has to be int or float. When
                // it is not, a zero-width int column named fakeCol is appended to take that place,
                // and the real last column becomes one more group. OnlyDataLine skips this.
                if (typeOfLastCol != "int" && typeOfLastCol != "float" && !OnlyDataLine)
                {
                    ListOfCols.Add(new ColumnSelect { FakeLibelle = "fake\u00A0Col", ValeurAbsolue=false, Operation = "fakeCol", TypeOfColumn = "int", ColLength = "0", ColPhysicLength = 0, DoTot = false, Libelle = "fakeCol" });

                }
                // These arrays share indexes with ListOfCols, because no column is added or
                // removed after this point.
                columnsTonneOrNot = ListOfCols.Select(w => w.enTonne).ToArray();
                columnsName = ListOfCols.Select(w => w.Operation).ToArray();
                columnsValeurAbsolue = ListOfCols.Select(w => w.ValeurAbsolue).ToArray();
                columnsTrueName = ListOfCols.Select(w => w.Libelle).ToArray();
              totSize=  ListOfCols.Select(w => w.ColPhysicLength).Sum();
                string tempLenHau = "";
                // Out-of-range selector: landscape when the columns need more than 17 cm, the
                // portrait width used by WidthModder, and portrait otherwise.
                if (OrientationSelector > 2 || OrientationSelector < 0)
                {

                    if (totSize > 17)
                    {
                        landscape = true;
                        // Swaps the fields themselves: 21cm wide by 29.7cm high becomes 29.7cm
                        // wide by 21cm high.
                        tempLenHau = longueur;
                        longueur = hauteur;
                        hauteur = tempLenHau;
                        ListOfCols = WidthModder(ListOfCols, landscape);
                    }
                    else
                    {
                        landscape = false;
                        ListOfCols = WidthModder(ListOfCols, landscape);

                    }
                }
                //Portrait
                else if (OrientationSelector == 0)//Portrait
                {
                    // Portrait keeps 21cm by 29.7cm. A selector of 2 matches none of these
                    // branches, so the page stays portrait and the widths are left as given.
                    landscape = false;
                    ListOfCols = WidthModder(ListOfCols, landscape);
                }
                else if (OrientationSelector == 1)//Landscape
                {
                    // Landscape swaps the page fields and rescales the widths to 25.7 cm.
                    landscape = true;
                    tempLenHau = longueur;
                    longueur = hauteur;
                    hauteur = tempLenHau;
                    ListOfCols = WidthModder(ListOfCols, landscape);

                }



                // Operations written as operand|operator|operand become one fragment. For "A|+|B"
                // the parts are A, +, B and LenSplited is 2. The inner loop runs once with j=0 and
                // the name becomes "A.Value+Fields!B", which the writers wrap as
                // "Fields!A.Value+Fields!B.Value". j advances by two per pass, loop step plus the
                // extra increment, so each pass consumes one operator and the operand after it.
                for (int i = 0; i < columnsName.ToArray().Length; i++)
                {
                    //"/A|/B|/C|/D";
                    int LenSplited = columnsName[i].Split('|').Length - 1;
                    //if modulo superieur a 1 -1 donc plusieurs cellule decimales
                    if (LenSplited > 0)
                    {
                        //columnName decimal{A,B,C,D}
                        string[] columnzero = columnsName[i].Split('|').ToArray();

                        //columnName decimal
                        columnsName[i] = columnzero[0];

                        //pour chaque colonne
                        for (int j = 0; j < LenSplited - 1; j++)
                        {
                            //reelName =  A
                            columnsReal.Add(columnzero[j]);

                            // Only the operand before each operator is collected here, so
                            // "A|+|B|-|C" yields A and B. A name already present is skipped, so
                            // each field is declared once.
                            if (!columnsQuote.Contains(columnzero[j]))
                                columnsQuote.Add(columnzero[j]);
                            //columnName = >>>decimal.A

                            columnsName[i] += ".Value" + columnzero[j + 1] + "Fields!" + columnzero[j + 2];
                            j += 1;
                        }

                    }
                    else {
                        // A plain operation is itself the field name and is used as is.
                        columnsReal.Add(columnsName[i]);


                        if (!columnsQuote.Contains(columnsName[i]))
                            columnsQuote.Add(columnsName[i]);

                    }

                }

                // Writes the number of collected operand entries to the console.
                Console.Write(columnsReal.Count);

                columnsLabel = ListOfCols.Select(w => w.UserLibelle).ToArray();
                int tempLimit = ListOfCols.Count();
                List<bool> tempTotal = ListOfCols.Select(w => w.DoTot).ToList();
                List<bool> tempTotalb = new List<bool>();
                List<int> LstUsedInOrder = new List<int>();
                // Takes DoTot of every column except the last two. For four columns A, B, C, V
                // with flags t0 to t3 this gives [t0, t1].
                for (int i = 0; i < tempTotal.Count - 2; i++)
                {
                    tempTotalb.Add(tempTotal[i]);
                }
                // Inserting each flag at the front reverses the order, giving [t1, t0].
                tempTotalb.ForEach(delegate (bool w) {
                    if (w)
                        LstUsedInOrder.Insert(0, 1);
                    else
                        LstUsedInOrder.Insert(0, 0);
                }
                );
                // Index 0 is the innermost depth, where no total is written, and the appended 1 at
                // the last index forces the grand total. The example becomes [0, t1, t0, 1]. Depth
                // 2 is group B nested in A, so t0 (A's flag) gives a subtotal per A value, and
                // depth 1 uses t1 for B.
                LstUsedInOrder.Insert(0, 0);//Fake Col
                LstUsedInOrder.Add(1);//Last Row and must becalculated 
                columnsTotal = LstUsedInOrder;


                // Copies the distinct names into the string array that datasetXML reads.
                columnsDataSet = new string[columnsQuote.Count];
                for (int i = 0; i < columnsQuote.Count; i++)
                {
                    columnsDataSet[i] = columnsQuote[i].ToString();

                }


                // Header grey is 255 minus one step of 145/column count (integer division) per
                // total level. With 4 columns and 2 flagged levels, grand total included, the step
                // is 36 and the grey is 255-72=183. That equals what couleur reaches on the last
                // total row when CouleurDecr applies no wrap or floor.
                icouleur = currentColorOfTotEnTete(255, ListOfCols.Count, columnsTotal.Where(w => w == 1).Count());
                MemoryStream memoryS = new MemoryStream();
                // Any byte order mark the writer emits is detected and consumed by the
                // StreamReader below.
                XmlTextWriter cw = new XmlTextWriter(memoryS, System.Text.Encoding.UTF8);
                cw.Indentation = 2;
                cw.Formatting = Formatting.Indented;
            


                // Writes the whole document through this one writer; the returned value is the
                // same writer.
                var CW = skull(cw);
                
                // Flush so all buffered output is in memoryS before it is read back.
                cw.Flush();
                StreamReader m = new StreamReader(cw.BaseStream, System.Text.Encoding.UTF8, true);
                // Rewinds after the reader is created but before ReadToEnd; the reader has not
                // read yet, so it starts at the first byte.
                cw.BaseStream.Seek(0, SeekOrigin.Begin);
                string xmlInStringFormat = m.ReadToEnd();
                // GetBytes re-encodes the text without a byte order mark, and the new MemoryStream
                // starts at position 0 for the caller.
                var byteArray = System.Text.Encoding.UTF8.GetBytes(xmlInStringFormat);

                MemoryStream stream = new MemoryStream(byteArray);
                Stream = stream;
            }

            catch (Exception)
            {
                throw;
            }


        }
        //function qui affecte largeur
        private List<ColumnSelect> WidthModder(List<ColumnSelect> ColumnToFromat, bool isLandScape)
        {
            List<double> formatedColunmList = new List<double>();
            double freeSpace = isLandScape ? 25.7 : 17.0;
            int NbCols = ColumnToFromat.Count();
            double totalColWidth = ColumnToFromat.Select(w => w.ColPhysicLength).Sum();
            // Factor 1+(free-total)/total equals free/total, so the scaled widths add up to the
            // printable width. Portrait widths 4, 4 and 2 (total 10) give factor 1.7 and widths
            // 6.8, 6.8 and 3.4, summing to 17. A zero-width fakeCol stays 0. If every width is 0,
            // the double division gives NaN widths instead of an exception.
            double TotalColWithExtraSpace = 1.0 + ((freeSpace - totalColWidth) / totalColWidth);
            foreach (var i in ColumnToFromat)
            {
                formatedColunmList.Add(i.ColPhysicLength * TotalColWithExtraSpace);
                i.ColPhysicLength = (i.ColPhysicLength * TotalColWithExtraSpace);

            }

            // Returns the same list, whose ColumnSelect items were changed in place.
            return ColumnToFromat;
        }



        //Fonction traffiquant les variables publics booleans
        private void ColorSelectorFunction()
        {

            // All four flags are cleared first, so only the selected one is true even after a
            // second call.
            rouge = false;
            vert = false;
            bleu = false;
            gris = false;
            switch (ColorSelector)
            {
                case 0:
                    gris = true;
                    break;
                case 1:
                    rouge = true;
                    break;
                case 2:
                    vert = true;
                    break;
                case 3:
                    bleu = true;
                    break;

                default:
                    gris = true;
                    break;

            }




        }

        private void OrientationSelect()
        {
            // launch calls this before the orientation branches, so later code sees only 0, 1 or
            // 2.
            if (this.OrientationSelector > 2 || this.OrientationSelector < 0)
                this.OrientationSelector = 0;//portrait par défault
        }

        private int currentColorOfTotEnTete(int nbr, int count, int nbrCycle)
        {
            // Subtracts the integer step 145/count nbrCycle times; count must not be zero. With
            // more than 145 columns the step is 0 and nbr comes back unchanged.
            for (int i = 0; i < nbrCycle; i++)
                nbr -= 145 / count;
            return nbr;
        }

        //First xml writing point
        private XmlTextWriter skull(XmlTextWriter XTW)
        {
            // Root Report element with the default and rd namespaces; construction writes
            // everything else inside it.
            XTW.WriteStartElement("Report");
            XTW.WriteAttributeString("xmlns:rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            XTW.WriteAttributeString("xmlns", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");


            construction(XTW);

            XTW.WriteEndElement();//report
            return XTW;
        }
        //Mélange en branche
        private XmlTextWriter construction(XmlTextWriter XTW)
        {
            // Children are written in a fixed order: DataSources, DataSets, Body, Width, Page,
            // then the optional EmbeddedImages and the rd elements.
            XTW.WriteStartElement("DataSources");
            //DataAccess
            dtXML(XTW);
            XTW.WriteEndElement();//data source

            XTW.WriteStartElement("DataSets");

            datasetXML(XTW);

            XTW.WriteEndElement();//data set



            XTW.WriteStartElement("Body");
            ////Height
            ////Vertical
            ////TableauVertical




            bodyXML(XTW);
            XTW.WriteEndElement();//body
            ////Width

            XTW.WriteElementString("Width", "6.5in");

            XTW.WriteStartElement("Page");
            ////Header
            ////Hauteur
            ////Affiché titre
            ////Rapport affiché
            ////Filtres affiché
            ////Footer
            ////page number
            ////page width
            ////page leftmargin
            pageXML(XTW);
            XTW.WriteEndElement();

            //LogoImage
            if (logo != null)
            {
                // Same test as in pageXML, so the header Image that refers to quarelor and this
                // EmbeddedImage are written together.
                if (System.IO.File.Exists(logo.Path) || logo.Icone != null)
                {
                    byte[] imageData = new byte[1];
                    // The file is read only when no Icone bytes are given; when both exist, Icone
                    // is used.
                    if (System.IO.File.Exists(logo.Path) && logo.Icone == null)
                    {
                        using (Stream str = System.IO.File.OpenRead(logo.Path))
                        {
                            // Reads in 1024-byte chunks and keeps only the count actually read
                            // from each chunk. An empty file leaves imageData as its one-byte
                            // initial array.
                            byte[] data = new byte[1024];
                            List<byte> listB = new List<byte>();
                            int read;
                            while ((read = str.Read(data, 0, data.Length)) > 0)
                            {
                                listB.AddRange(data.Take(read));
                                imageData = listB.ToArray();
                            }
                        }
                    }
                    else
                    {
                        imageData = logo.Icone;

                    }

                    XTW.WriteStartElement("EmbeddedImages");
                    XTW.WriteStartElement("EmbeddedImage");
                    // The header Image's Value points at this name. The MIME type is written as
                    // JPEG whatever format the bytes are in.
                    XTW.WriteAttributeString("Name", "quarelor");
                    XTW.WriteElementString("MIMEType", "image/jpeg");
                    XTW.WriteElementString("ImageData", Convert.ToBase64String(imageData));


                    XTW.WriteEndElement();//EmbedImage
                    XTW.WriteEndElement();//EmbedImages




                }
            }




            // Fixed identifiers, identical in every generated report.
            XTW.WriteElementString("rd:ReportID", "a6bdc26e-e6b5-4440-a4da-4369315d7c28");
            XTW.WriteElementString("rd:ReportUnitType", "Cm");

            return XTW;
        }

        private XmlTextWriter dtXML(XmlTextWriter XTW)
        {
            // A single data source named dtsName with the DataSet provider; no real connection
            // string or query is written.
            XTW.WriteStartElement("DataSource");
            XTW.WriteAttributeString("Name", dtsName);


            XTW.WriteStartElement("ConnectionProperties");
            XTW.WriteElementString("DataProvider", "System.Data.DataSet");
            XTW.WriteElementString("ConnectString", "/* Local Connection */");

            XTW.WriteEndElement();//connectionProperties

            XTW.WriteElementString("rd:DataSourceID", "6f7debc4-9add-4eee-b17d-17d69c29276b");


            XTW.WriteEndElement();//DataSource        

            return XTW;
        }

        private XmlTextWriter datasetXML(XmlTextWriter XTW)
        {
            // Writes one Field for each distinct operand name, then one for each extra name. Name
            // and DataField are the same string, so each operand must match a column of the
            // supplied data.
            var maximum = columnsDataSet.Length;
            int numero;
            var total = columnsName.Length;
            //ROW fields datasets
            XTW.WriteStartElement("DataSet");
            XTW.WriteAttributeString("Name", dtsName);

            XTW.WriteStartElement("Fields");

            for (numero = 0; numero < maximum; numero++)
            {
                string tempColumnsName = columnsDataSet[numero];
                XTW.WriteStartElement("Field");
                XTW.WriteAttributeString("Name", tempColumnsName);

                XTW.WriteElementString("DataField", tempColumnsName);
                // GetType is taken on the name string itself, so every field's rd:TypeName is
                // System.String whatever the column type.
                XTW.WriteElementString("rd:TypeName", tempColumnsName.GetType().ToString());
                XTW.WriteEndElement();//Field
            }
            // The extra names are not checked against columnsDataSet.
            if (columnsAdditionalForDataSet != null)
                foreach (string tempColumnsNameBis in columnsAdditionalForDataSet)
                {
                    string columnsNameBis = tempColumnsNameBis;
                    XTW.WriteStartElement("Field");
                    XTW.WriteAttributeString("Name", columnsNameBis);

                    XTW.WriteElementString("DataField", columnsNameBis);
                    XTW.WriteElementString("rd:TypeName", columnsNameBis.GetType().ToString());
                    XTW.WriteEndElement();//Field
                }


            XTW.WriteEndElement();//Fields


            XTW.WriteStartElement("Query");
            XTW.WriteElementString("DataSourceName", dtsName);
            XTW.WriteElementString("CommandText", "/* Local Query */");
            XTW.WriteEndElement();//Query

            XTW.WriteStartElement("rd:DataSetInfo");
            XTW.WriteElementString("rd:DataSetName", dtsName);
            XTW.WriteElementString("rd:SchemaPath", "");
            // Designer metadata with fixed table and adapter names, the same for every report.
            XTW.WriteElementString("rd:TableName", "Pesee");
            XTW.WriteElementString("rd:TableAdapterFillMethod", "Fill");
            XTW.WriteElementString("rd:TableAdapterGetDataMethod", "GetData");
            XTW.WriteElementString("rd:TableAdapterName", "PeseeTableAdapter");
            XTW.WriteEndElement();//DatasetInfo
            XTW.WriteEndElement();//Dataset

            return XTW;
        }
        private XmlTextWriter bodyXML(XmlTextWriter XTW)
        {
            // The body holds the single Tablix named Tablix1.
            XTW.WriteStartElement("ReportItems");


            RPIXML(XTW);
            XTW.WriteEndElement();//reportitems
            ////Height
            XTW.WriteElementString("Height", "0in");
            ////Style
            XTW.WriteElementString("Style", "");


            return XTW;
        }
        private XmlTextWriter RPIXML(XmlTextWriter XTW)
        {
            XTW.WriteStartElement("Tablix");
            XTW.WriteAttributeString("Name", "Tablix1");

            tablixXML(XTW);

            XTW.WriteEndElement();//TableauVertical
            return XTW;
        }
        private XmlTextWriter tablixXML(XmlTextWriter XTW)
        {
            // Body first, then a column hierarchy with one empty member matching the single
            // TablixColumn, then the row hierarchy that carries the groups.
            XTW.WriteStartElement("TablixBody");

            tablixbody(XTW);

            XTW.WriteEndElement();//body 

            XTW.WriteStartElement("TablixColumnHierarchy");
            XTW.WriteStartElement("TablixMembers");
            XTW.WriteStartElement("TablixMember");
            XTW.WriteEndElement();//TablixMember

            XTW.WriteEndElement();//TablixMembers

            XTW.WriteEndElement();//TablixColumnHierarchy


            XTW.WriteStartElement("TablixRowHierarchy");
            tablixrowshierarchie(XTW);
            XTW.WriteEndElement();//TablixRowHierarchy



            XTW.WriteElementString("DataSetName", dtsName);
            // Fixed tablix size and offset, independent of the scaled column widths.
            XTW.WriteElementString("Height", "2.4cm");
            XTW.WriteElementString("Width", "10cm");
            XTW.WriteElementString("Left", "0.5cm");


            XTW.WriteStartElement("Style");
            XTW.WriteStartElement("Border");
            XTW.WriteElementString("Style", "None");
            XTW.WriteEndElement();//border
            XTW.WriteEndElement();//style

            return XTW;

        }
        private XmlTextWriter tablixrowshierarchie(XmlTextWriter XTW)
        {
            // Starts both recursions with the full column count: first the header chain, then the
            // grouped value members with their totals. Their leaf members line up one to one with
            // the TablixRows from tablixrowsXML: header leaf, detail leaf, then one leaf per
            // total.
            int tmpTotalCols = columnsName.Length;
            XTW.WriteStartElement("TablixMembers");
            tablixMemberLabelVal(XTW, tmpTotalCols);

            tablixMemberVal(XTW, tmpTotalCols);

            XTW.WriteEndElement();




            return XTW;

        }
        private XmlTextWriter groupXML(XmlTextWriter XTW, string valeur, string label, bool valeurAbsolue, bool breakPage)
        {

            // Incrementing textInc keeps the group name unique even when two columns share a
            // Libelle. For example, valeur A.Value+Fields!B with valeurAbsolue gives
            // =Abs(Fields!A.Value+Fields!B.Value).
            textInc++;
            var absoluteAddOn = valeurAbsolue == true ? "=Abs(" : "=";
            var closingBracket = valeurAbsolue == true ? ")" : "";
            XTW.WriteStartElement("Group");
            XTW.WriteAttributeString("Name", label + textInc.ToString());
            XTW.WriteStartElement("GroupExpressions");
            XTW.WriteElementString("GroupExpression", absoluteAddOn + "Fields!" + valeur + ".Value" + closingBracket);
            XTW.WriteEndElement();//groupExpressions
            // Each new value of this group then starts on a new page.
            if (breakPage)
            {
                XTW.WriteStartElement("PageBreak");
                XTW.WriteElementString("BreakLocation", "Between");
                XTW.WriteEndElement();

            }


            XTW.WriteEndElement();//Group

            return XTW;
        }
        private XmlTextWriter sortXML(XmlTextWriter XTW, string valeur, bool valeurAbsolue)
        {
            // Sorts the group by the same expression it groups on; no Direction element is
            // written.
            var fileName = valeurAbsolue == true ? "=Abs(" : "=";
            var closingBracket = valeurAbsolue == true ? ")" : "";
            XTW.WriteStartElement("SortExpressions");
            XTW.WriteStartElement("SortExpression");
            XTW.WriteElementString("Value", fileName + "Fields!" + valeur + ".Value" + closingBracket);
            XTW.WriteEndElement();
            XTW.WriteEndElement();
            return XTW;
        }
        private XmlTextWriter tablixbody(XmlTextWriter XTW)
        {

            XTW.WriteStartElement("TablixColumns");
            XTW.WriteStartElement("TablixColumn");
            // One data column, as wide as the last column. columnsLabel has one entry per
            // ListOfCols item, so Length - 1 is the last index. ToString follows the current
            // culture, so a decimal comma is turned into a point.
            XTW.WriteElementString("Width", ListOfCols[columnsLabel.Length - 1].ColPhysicLength.ToString().Replace(',', '.') + "cm");
            XTW.WriteEndElement();//tablixColumn
            XTW.WriteEndElement();//tablixColumns


            XTW.WriteStartElement("TablixRows");

            // Rows show the last column's value, divided by 1000 when its enTonne is set, followed
            // by its unite.
            tablixrowsXML(XTW, ListOfCols[columnsLabel.Length - 1].enTonne, ListOfCols[columnsLabel.Length - 1].unite);


            XTW.WriteEndElement();//TablixRows


            return XTW;
        }
        private XmlTextWriter tablixrowsXML(XmlTextWriter XTW, bool enTonne, string unite)
        {
            // Suffix that closes the CStr call. For column Weight, unite kg and no Abs:
            // =CStr(Sum(Fields!Weight.Value)) + " kg". With enTonne set it becomes
            // =CStr(Sum(Fields!Weight.Value)/1000 ) + " kg".
            var tonneOrNot = enTonne == true ? "/1000 ) + \" " + unite + "\" " : ") + \" " + unite + "\"";
            var nbrCol = Array.FindAll(columnsTotal.ToArray(), v => v == 1).Length;
            // Row count is the header row, the detail row and one row per 1 in columnsTotal. With
            // [0,1,0,1] that gives 4 rows.
            int total = 2 + nbrCol;
            int numero;
           var Abs =columnsValeurAbsolue[columnsName.Length-1]== true ? "Abs(" : "";
            var closingBrac = columnsValeurAbsolue[columnsName.Length - 1] == true ? ")" : "";
            // Reset so the detail row is white. Each non-header row lowers the grey after it is
            // written, so each total row is darker than the previous one, within CouleurDecr's
            // limits.
            couleur = 255;
            for (numero = 0; numero < total; numero++)
            {
                XTW.WriteStartElement("TablixRow");

                if (numero != 0)
                {
                    // The last row is the grand total, left empty under SansTotalGeneral. Other
                    // rows share the same Sum expression, and the row member each one lines up
                    // with sets the scope of that sum.
                    if(SansTotalGeneral && numero+1==total)
                    tablixrowDRTXML(XTW,"", false);
                    else
                        tablixrowDRTXML(XTW, "=CStr(Sum(" + Abs + "Fields!" + columnsName[columnsName.Length - 1] + ".Value" + closingBrac +")" + tonneOrNot, false);
                    CouleurDecr();

                }
                else
                {
                    // Row 0 is the header cell of the last column, styled with icouleur.
                    tablixrowDRTXML(XTW, columnsLabel[columnsLabel.Length - 1], true);

                }

                XTW.WriteEndElement();
            }
            // Reset again because tablixrowshierarchie, which runs next, starts its own darkening
            // from white.
            couleur = 255;
            return XTW;

        }

        private void CouleurDecr()
        {
            // Lowers couleur by 145/column count (integer division). A result of 0 or less wraps
            // back to 255, and a value from 1 to 109 is raised to 110. With 4 columns the step is
            // 36: 255, 219, 183, 147, 111, then 75 is raised to 110 and stays there.
            couleur = (couleur - 145 / ListOfCols.Count) > 0 ? (couleur - 145 / ListOfCols.Count) : 255;
            if (couleur < 0)
                couleur = 0;
            else if (couleur > 255)
                couleur = 255;
           else if (couleur < 110 && couleur > 0)
                couleur = 110;
        }

        private XmlTextWriter tablixrowDRTXML(XmlTextWriter XTW, string val, bool enTete)
        {
            // Fixed row height; one cell per row because the tablix has one column.
            XTW.WriteElementString("Height", "0.23622in");
            XTW.WriteStartElement("TablixCells");
            tablixcellsDRTXML(XTW, val, enTete);
            XTW.WriteEndElement();
            return XTW;
        }
        /// <summary>
        /// Row holding a single placeholder cell from tablixcellXML.
        /// </summary>
        private XmlTextWriter tablixrowXML(XmlTextWriter XTW)
        {
            XTW.WriteElementString("Height", "0.23622in");
            XTW.WriteStartElement("TablixCells");
            tablixcellsXML(XTW);
            XTW.WriteEndElement();

            return XTW;
        }
        private XmlTextWriter tablixcellsXML(XmlTextWriter XTW)
        {
            XTW.WriteStartElement("TablixCell");
            tablixcellXML(XTW);
            XTW.WriteEndElement();

            return XTW;
        }
        private XmlTextWriter tablixcellsDRTXML(XmlTextWriter XTW, string val, bool enTete)
        {
            XTW.WriteStartElement("TablixCell");
            tablixcellDRTXML(XTW, val, enTete);
            XTW.WriteEndElement();

            return XTW;
        }
        private XmlTextWriter tablixcellXML(XmlTextWriter XTW)
        {
            // Textbox showing a literal ? in bold 9pt, styled with the current body grey.
            textInc++;
            XTW.WriteStartElement("CellContents");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "Textbox" + textInc.ToString());
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            XTW.WriteElementString("Value", "?");
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "9pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteElementString("Color", "#000000");
            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun
            XTW.WriteEndElement();//TextRuns
            XTW.WriteEndElement();//Paragraph
            XTW.WriteEndElement();//paragraphs



            XTW.WriteElementString("rd:DefaultName", "Textbox" + textInc.ToString());//TextBoxQuelcquestin
            styleXML(XTW, false);
            XTW.WriteEndElement();//Textbox
            XTW.WriteEndElement();//cellcontent

            return XTW;
        }

        private XmlTextWriter styleXML(XmlTextWriter XTW, bool enTete)
        {
            // Headers use icouleur and other cells couleur. A non-header cell whose grey equals
            // icouleur is the grand total row when no wrap or floor applied, and SansTotalGeneral
            // paints it white instead.
            int variablecolor = enTete == false ? couleur : icouleur;
            if (enTete == false)
            {
                if (couleur == icouleur && SansTotalGeneral == true)
                    variablecolor = 255;
            }
            XTW.WriteStartElement("Style");
            // Only cells written at full white get a solid border, coloured with the header grey
            // and tint.
            if (couleur == 255)
            {
                XTW.WriteStartElement("Border");
                XTW.WriteElementString("Color", ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(rouge == false ? icouleur : 255, vert == false ? icouleur : 255, bleu == false ? icouleur : 255)));
                XTW.WriteElementString("Style", "Solid");

                XTW.WriteEndElement();//Border
            }
            // Channel rule: a true colour flag sets its channel to 255 and the others keep the
            // grey. Red with grey 183 gives #FFB7B7, and grey mode gives #B7B7B7.
            XTW.WriteElementString("BackgroundColor", ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(rouge==false ?variablecolor:255, vert==false ? variablecolor:255, bleu==false ? variablecolor:255)));
            XTW.WriteElementString("PaddingLeft", "5pt");
            XTW.WriteElementString("PaddingRight", "5pt");
            XTW.WriteElementString("PaddingTop", "5pt");
            XTW.WriteElementString("PaddingBottom", "5pt");
            XTW.WriteEndElement();//Style

            return XTW;
        }

        private XmlTextWriter pageXML(XmlTextWriter XTW)
        {
            // Page header: a right-hand info textbox, a centred title and the optional logo. The
            // footer with the page number follows, then page size and margins.
            XTW.WriteStartElement("PageHeader");
            XTW.WriteElementString("Height", "2.5cm");
            XTW.WriteElementString("PrintOnFirstPage", "true");
            XTW.WriteElementString("PrintOnLastPage", "true");
            XTW.WriteStartElement("ReportItems");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "TxtBHeadPageNumber");
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            //CountRows
            if (!OnlyDataLine)
                XTW.WriteElementString("Value", "=\" \" & Format(Today(),\"dd/MM/yyyy\")  & vbcrlf & \" " + NbLignes + " \" & CountRows(\"" + dtsName + "\") & vbcrlf & \"" + Du + " " + Debut.ToString() + "\" & vbcrlf & \"" + Au + " " + Fin.ToString() + "\"");
            else
                XTW.WriteElementString("Value", "= CountRows(\"" + dtsName + "\")");

            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "10pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun
            XTW.WriteEndElement();//TextRuns
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("TextAlign", "Right");
            XTW.WriteEndElement();//paragraph
            XTW.WriteEndElement();//paragraphs
            XTW.WriteEndElement();//paragraph

            XTW.WriteElementString("rd:DefaultName", "TxtBHeadPageNumber");
            XTW.WriteElementString("Top", "0.6cm");
            // Landscape pages are 8.7cm wider (29.7 against 21), and this offset moves by the same
            // 8.7cm (17.7 against 9).
            if (landscape)
                XTW.WriteElementString("Left", "17.7cm");
            else
                XTW.WriteElementString("Left", "9cm");
            XTW.WriteElementString("Height", "2.0cm");
            XTW.WriteElementString("Width", "8.5cm");
            XTW.WriteEndElement();//Textbox
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "TxtBHeadPageNumber1");
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            XTW.WriteElementString("Value", "=\"" + TitreRapport + " \"");
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "14pt");
            XTW.WriteElementString("FontWeight", "Bold");

            XTW.WriteEndElement();//Style

            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRuns
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("TextAlign", "Center");
            XTW.WriteEndElement();
            XTW.WriteEndElement();//Paragraph
            XTW.WriteEndElement();//paragraphs
            XTW.WriteEndElement();//Paragraph

            XTW.WriteElementString("rd:DefaultName", "TxtBHeadPageNumber1");
            XTW.WriteElementString("Top", "1cm");
            // Moves by half the extra width, 4.35cm, so the title stays centred.
            if (landscape)
                XTW.WriteElementString("Left", "8.85cm");
            else
                XTW.WriteElementString("Left", "4.5cm");
            XTW.WriteElementString("Height", "2.0cm");
            XTW.WriteElementString("Width", "8.5cm");
            XTW.WriteEndElement();//Textbox


            //LogoImage
            if (logo != null)
            {
                // Written under the same test construction uses to embed the image, so Value
                // quarelor has an image to refer to.
                if (System.IO.File.Exists(logo.Path) || logo.Icone != null)
                {
                    XTW.WriteStartElement("Image");
                    XTW.WriteAttributeString("Name", "imageTest");
                    //Source
                    XTW.WriteElementString("Source", "Embedded");
                    //Value
                    XTW.WriteElementString("Value", "quarelor");
                    //Sizing
                    XTW.WriteElementString("Sizing", "FitProportional");
                    //Top
                    XTW.WriteElementString("Top", "0.42016cm");
                    //Height
                    XTW.WriteElementString("Height", "2.0cm");
                    //Width
                    XTW.WriteElementString("Width", "4.5cm");
                    XTW.WriteElementString("Left", "0.5cm");
            XTW.WriteStartElement("Style");
                    XTW.WriteStartElement("Border");
                    XTW.WriteElementString("Style", "None");


                    XTW.WriteEndElement();
                    XTW.WriteEndElement();
                    XTW.WriteEndElement();//EmbedImage
                }
            }
            XTW.WriteEndElement();//ReportItems
            XTW.WriteStartElement("Style");
            XTW.WriteStartElement("Border");
            XTW.WriteElementString("Style", "None");
            XTW.WriteEndElement();
            XTW.WriteEndElement();//Style
            XTW.WriteEndElement();//PageHeader


            XTW.WriteStartElement("PageFooter");
            XTW.WriteElementString("Height", "1.7cm");
            XTW.WriteElementString("PrintOnFirstPage", "true");
            XTW.WriteElementString("PrintOnLastPage", "true");
            XTW.WriteStartElement("ReportItems");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "TxtBFooterPageNumber");
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            // Page number, right-aligned in the footer.
            XTW.WriteElementString("Value", "=Globals!PageNumber");
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "14pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun
            XTW.WriteEndElement();//TextRuns
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("TextAlign", "Right");
            XTW.WriteEndElement();//paragraph
            XTW.WriteEndElement();//paragraphs
            XTW.WriteEndElement();//paragraph

            XTW.WriteElementString("rd:DefaultName", "TxtBFooterPageNumber");
            if (landscape)
                XTW.WriteElementString("Left", "17.7cm");
            else
                XTW.WriteElementString("Left", "9cm");
            XTW.WriteElementString("Height", "0.8cm");
            XTW.WriteElementString("Width", "8.5cm");
            XTW.WriteEndElement();//Textbox
            XTW.WriteEndElement();//ReportItems
            XTW.WriteStartElement("Style");
            XTW.WriteStartElement("Border");
            XTW.WriteElementString("Style", "None");
            XTW.WriteEndElement();
            XTW.WriteEndElement();//Style

            XTW.WriteEndElement();//PageFooter

            // hauteur and longueur reflect the orientation swap made in launch; the margins are
            // fixed at 1cm.
            XTW.WriteElementString("PageHeight", hauteur);
            XTW.WriteElementString("PageWidth", longueur);
            XTW.WriteElementString("LeftMargin", "1cm");
            XTW.WriteElementString("RightMargin", "1cm");
            XTW.WriteElementString("TopMargin", "1cm");
            XTW.WriteElementString("BottomMargin", "1cm");
            XTW.WriteElementString("ColumnSpacing", "0.13cm");

            XTW.WriteStartElement("Style");
            XTW.WriteEndElement();//Style
            return XTW;
        }
        private XmlTextWriter tablixMemberLabelVal(XmlTextWriter XTW, int deci)
        {
            // Builds the header row as nested members. Called with n columns, deci runs from n-1
            // down to 1 and picks column n-deci-1, so columns 0 to n-2. At deci 0 the chain ends
            // with the empty leaf that lines up with TablixRow 0.
            deci -= 1;

            if (deci > 0)
            {
               
                XTW.WriteStartElement("TablixMember");


                XTW.WriteStartElement("TablixHeader");
                // columnsLabel.Length equals the column count, so this is the same index n-deci-1
                // used for the label.
                XTW.WriteElementString("Size", ListOfCols[columnsLabel.Length - deci - 1].ColPhysicLength.ToString().Replace(',', '.') + "cm");
                tablixcellDRTXML(XTW, columnsLabel[columnsLabel.Length - deci - 1], true);

                XTW.WriteEndElement();//TablixHeader

                XTW.WriteStartElement("TablixMembers");

                tablixMemberLabelVal(XTW, deci);


                XTW.WriteEndElement();//TablixMembers

                ////boolean

                XTW.WriteElementString("KeepWithGroup", "After");
                XTW.WriteElementString("RepeatOnNewPage", "true");
                XTW.WriteElementString("KeepTogether", "true");
                XTW.WriteEndElement();
            }
            else
            {

                XTW.WriteStartElement("TablixMember");
                XTW.WriteEndElement();
            }
           
                        

            return XTW;
        }
        private XmlTextWriter tablixcellDRTXML(XmlTextWriter XTW, string val, bool enTete)
        {
            Random rndc = new Random();

            // val is written as the Value, so header labels show as literal text, while values
            // that start with = (the sums) are evaluated as expressions.
            textInc++;
            XTW.WriteStartElement("CellContents");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "Textbox" + textInc.ToString());
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            XTW.WriteElementString("Value", val);


            XTW.WriteStartElement("Style");

            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "9pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteElementString("Color", "#000000");

            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun
            XTW.WriteEndElement();//TextRuns
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("TextAlign", "Right");
            XTW.WriteEndElement();
            XTW.WriteEndElement();//Paragraph
            XTW.WriteEndElement();//paragraphs
            XTW.WriteElementString("rd:DefaultName", "Textbox" + textInc.ToString());//TextBoxQuelcquestin
            styleXML(XTW, enTete);
            XTW.WriteEndElement();//Textbox
            XTW.WriteEndElement();//cellcontent
            return XTW;
        }

        //Pour chaque groupe imbrqué valeurs rows
        private XmlTextWriter tablixMemberVal(XmlTextWriter XTW, int deci)
        {
            // Mirrors tablixMemberLabelVal. deci runs from n-1 down to 1 and picks column
            // n-deci-1, and each member groups, sorts and shows that column's value, with deeper
            // columns nested inside. deci 0 gives the detail leaf.
            textInc++;


            deci -= 1;
            if (deci > 0)
            {

                XTW.WriteStartElement("TablixMember");
                // Group name prefix, Abs use and page break all come from the same column index as
                // the expression.
                groupXML(XTW, columnsName[columnsName.Length - deci - 1].ToString(), columnsTrueName[columnsName.Length - deci - 1].ToString(), columnsValeurAbsolue[columnsName.Length - deci - 1], ListOfCols[columnsName.Length - deci - 1].PageBreak);


                sortXML(XTW, columnsName[columnsName.Length - deci - 1].ToString(), columnsValeurAbsolue[columnsName.Length - deci - 1]);


                XTW.WriteStartElement("TablixHeader");
                XTW.WriteElementString("Size", ListOfCols[columnsName.Length - deci - 1].ColPhysicLength.ToString().Replace(',', '.') + "cm");
                // Value cells are written on the way down, before any total lowers couleur, so
                // they come out white with a border.
                tablixcellValXML(XTW, columnsName[columnsName.Length - deci - 1], columnsValeurAbsolue[columnsName.Length - deci - 1], columnsTonneOrNot[columnsName.Length - deci - 1]);
                XTW.WriteEndElement();



                XTW.WriteStartElement("TablixMembers");
                ////Récursive deci-1
                tablixMemberVal(XTW, deci);





                XTW.WriteEndElement();//TablixMembers
                XTW.WriteEndElement();
            }
            else
            {
                XTW.WriteStartElement("TablixMember");
                XTW.WriteEndElement();
            }
            ///Total


            if (columnsTotal[deci] > 0)
            {
                // Totals are written after the recursion returns, so the innermost subtotal comes
                // first and the grand total last. At deci n-1, columnsTotal is always 1. This
                // member sits beside the group of column n-deci-1 inside its parent group, so its
                // row totals that parent. Each total first darkens couleur by one step.
                if (deci > 0)
                {
                    CouleurDecr();
                    XTW.WriteStartElement("TablixMember");
                    XTW.WriteStartElement("TablixHeader");
                    XTW.WriteElementString("Size", ListOfCols[columnsName.Length - deci - 1].ColPhysicLength.ToString().Replace(',', '.') + "cm");
                    // deci equal to columnsTotal.Count - 1 is the outermost level, the grand
                    // total.
                    if (SansTotalGeneral && deci == columnsTotal.Count - 1)
                        tablixcellTotXML(XTW, "");
                    else
                        tablixcellTotXML(XTW, "Total");



                    // tablixMemberTot fills the rest of the total row with blank cells for the
                    // remaining inner columns, ending in the leaf that matches one TablixRow.
                    XTW.WriteEndElement();
                    ////tablixCellForrows



                    XTW.WriteStartElement("TablixMembers");
                    ////Récursive deci-1
                    tablixMemberTot(XTW, deci);
                    ////"Fonction d'opération"



                    XTW.WriteEndElement();//TablixMembers
                    XTW.WriteEndElement();
                }
                else
                {

                }
            }

            return XTW;
        }
        private XmlTextWriter tablixcellValXML(XmlTextWriter XTW, string val, bool valeurAbsolue, bool enTonne)
        {
            // For column Weight with valeurAbsolue and enTonne this gives
            // =Abs(Fields!Weight.Value/1000), with /1000 inside Abs. funct2 to funct5 are empty
            // and add nothing.
            string tonneOrNot=enTonne == true ? "/1000" : "";
            var funct1 = valeurAbsolue == true ? "=Abs(" : "=";
            string funct2 = "";
            string funct3 = "";
            string funct4 = "";
            string funct5 = "";
            var closingBracket = valeurAbsolue == true ? ")" : "";
            textInc++;
            XTW.WriteStartElement("CellContents");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "Textbox" + textInc.ToString());
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            XTW.WriteElementString("Value", funct1 + funct2 + funct3 + "Fields!" + val + ".Value"+tonneOrNot + closingBracket + funct5 + funct4);
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "9pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteElementString("Color", "#000000");

            // This Border and BackgroundColor belong to the TextRun's Style and use plain grey
            // without the colour tint; styleXML writes the textbox style separately.
            XTW.WriteStartElement("Border");
            XTW.WriteElementString("Color", "#000000");
            XTW.WriteElementString("Style", "Solid");

            XTW.WriteEndElement();


            XTW.WriteElementString("BackgroundColor", ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(couleur, couleur, couleur)));

            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun

            XTW.WriteEndElement();//TextRuns
            XTW.WriteEndElement();//Paragraph
            XTW.WriteEndElement();//paragraphs



            XTW.WriteElementString("rd:DefaultName", "Textbox" + textInc.ToString());//TextBoxQuelcquestin
            styleXML(XTW, false);
            XTW.WriteEndElement();//Textbox
            XTW.WriteEndElement();//cellcontent
            return XTW;
        }
        // Total de valeurs
        private XmlTextWriter tablixMemberTot(XmlTextWriter XTW, int deci)
        {
            // Continues a total row. deci counts down from the caller's level, and each step
            // writes a blank header cell for column n-deci-1 at that column's width, until deci
            // reaches 0 and the empty leaf closes the chain.
            deci -= 1;
            if (deci > 0)
            {
                XTW.WriteStartElement("TablixMember");
                XTW.WriteStartElement("TablixHeader");
                XTW.WriteElementString("Size", ListOfCols[columnsName.Length - deci - 1].ColPhysicLength.ToString().Replace(',', '.') + "cm");
                if (deci != columnsName.Length - 1)
                    tablixcellTotXML(XTW, "");
                else
                {
                    tablixcellTotXML(XTW, "Total");
                }

                XTW.WriteEndElement();//XTW Endelement Tablixheader
                                      ////tablixCellForrows

                XTW.WriteStartElement("TablixMembers");
                ////Récursive deci-1
                tablixMemberTot(XTW, deci);
                ////

                XTW.WriteEndElement();//TablixMembers
                XTW.WriteEndElement();//XTW endelement TablixMember
            }
            else
            {
                XTW.WriteStartElement("TablixMember");
                XTW.WriteEndElement();
            }

            return XTW;
        }
        private XmlTextWriter tablixcellTotXML(XmlTextWriter XTW, string val)
        {

            // Text cell for a total label, "Total" or blank, in the current body grey.
            textInc++;
            XTW.WriteStartElement("CellContents");
            XTW.WriteStartElement("Textbox");
            XTW.WriteAttributeString("Name", "Textbox" + textInc.ToString());
            XTW.WriteElementString("CanGrow", "true");
            XTW.WriteElementString("KeepTogether", "true");
            XTW.WriteStartElement("Paragraphs");
            XTW.WriteStartElement("Paragraph");
            XTW.WriteStartElement("TextRuns");
            XTW.WriteStartElement("TextRun");
            XTW.WriteElementString("Value", val);
            XTW.WriteStartElement("Style");
            XTW.WriteElementString("FontFamily", "Cambria");
            XTW.WriteElementString("FontSize", "9pt");
            XTW.WriteElementString("FontWeight", "Bold");
            XTW.WriteElementString("Color", "#000000");
            XTW.WriteEndElement();//TextRun Style
            XTW.WriteEndElement();//TextRun
            XTW.WriteEndElement();//TextRuns
            XTW.WriteEndElement();//Paragraph
            XTW.WriteEndElement();//paragraphs



            XTW.WriteElementString("rd:DefaultName", "Textbox" + textInc.ToString());//TextBoxQuelcquestin
            styleXML(XTW, false);
            XTW.WriteEndElement();//Textbox
            XTW.WriteEndElement();//cellcontent
            return XTW;
        }



    }








}
