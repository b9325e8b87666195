/*
 * Exports one configured view of entity type T as an in-memory file, with each row projected to S.
 * The constructor turns the Model into a projection expression, an optional free filter and an
 * ordering field. Compile picks a date-window filter from the pack's period for this model, then
 * calls Fill to query and project the rows. It encodes them as Excel, JSON, XML, PDF or CSV, and
 * hands any other output name to PWExportSpeApi along with the unprojected rows from FillBase. The
 * filter expressions live in untyped base fields, and the HistoFilter set by Compile stays in
 * force for later Fill calls.
 */
namespace PWExportService.Apis
{
    using EvbeRel.API;
    using EvbeRel.ReflectionApi;
    using EvbeRel.Work;
    using DLL_RDLCGenerateur;
    using DocumentFormat.OpenXml;
    using Microsoft.Reporting.WinForms;
    using Newtonsoft.Json;
    using PWExportModel.Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using Utils.API;

    public class ViewClass<T, S> : ViewClass
        where T : class, new()
        where S : class, new()
    {
        /// <summary>
        /// Projection from entity to export row, generated from the model in the constructor. The
        /// getter casts the base field with as, so it yields null if that field holds another
        /// expression type.
        /// </summary>
        protected Expression<Func<T, S>> TToS {
            get { return (_TToS as Expression<Func<T, S>>); }
            set { _TToS = value; }
        }
        // FreeFilters : Définit au chargement de la vue dans le fichier config
        protected Expression<Func<T, bool>> FreeFilters {
            get { return (_FreeFilters as Expression<Func<T, bool>>); }
            set { _FreeFilters = value; }
        }

        /// <summary>
        /// Date-window predicate set only by Compile. Fill and FillBase apply it as a second Where,
        /// so a row must satisfy both it and FreeFilters.
        /// </summary>
        protected Expression<Func<T, bool>> HistoFilter {
            get { return (_HistoFilter as Expression<Func<T, bool>>); }
            set { _HistoFilter = value; }
        }

        protected Field OrderField { get; set; }
        public List<S> Data { get; set; }

        public ViewClass(Model model)
        {
            try
            {
                _Id = model.Id;
                _T = typeof(T);
                _S = typeof(S);
                _Name = model.Name;
                _Model = model;
                // The selector is built before the filters, so a model whose columns cannot be
                // mapped fails here and is logged by the catch below.
                TToS = TypesApi.SelectorGen<T, S>(model);
                if (model.OrderField != null)
                {
                    OrderField = model.OrderField;
                }
                // The filter string is parsed into a predicate over T. Without it FreeFilters
                // stays null and no free filter is applied.
                if (model.Filter != null)
                    this._FreeFilters = ReflectionAPI.selectorObjectByT<T>(FilterInitApi.getSelector(model.Filter));

            }
            catch (Exception ex)
            {
                ExceptionApi.Log("ViewClass Instance", ex, ".ctor");
                // A bare throw rethrows the same exception with its stack trace after logging, so
                // a bad model still fails construction.
                throw;
            }
        }

        public override void setFreeFilter(string filter)
        {
            // Replaces any filter set from the model rather than combining with it.
            FreeFilters =  ReflectionAPI.selectorObjectByT<T>(FilterInitApi.getSelector(filter));
        }

        public override IList Fill()
        {
            List<S> list = null;
            // ToList runs inside the using block so the query executes before the context is
            // disposed.
            using (workEntities bdd = new workEntities())
            {
                IQueryable<T> query = bdd.Set<T>();
                if (FreeFilters != null)
                    query = query.Where(FreeFilters);
                if (HistoFilter != null)
                    query = query.Where(HistoFilter);
                // Ordering happens only when the model names an OrderField, with Reverse choosing
                // the direction. Otherwise row order is whatever the database returns.
                if (OrderField != null)
                    query = TypesApi.OrderGen<T>(OrderField, query, _Model.Reverse);
                query = this.buildOrder(query);
                // The projection comes after filtering and ordering, so those expressions are
                // written against T's members, not S's.
                list = query.Select(TToS).ToList();
            }
            return list;
        }

        /// <summary>
        /// Returns the query unchanged. Fill calls it after any OrderField ordering and before
        /// projection.
        /// </summary>
        public IQueryable<T> buildOrder(IQueryable<T> query)
        {
            return query;
        }

        /// <summary>
        /// Same filters as Fill, but with no ordering and no projection. It returns raw T entities
        /// for the custom exporters.
        /// </summary>
        public override IList FillBase()
        {
            List<T> list = null;
            using (workEntities bdd = new workEntities())
            {
                IQueryable<T> query = bdd.Set<T>();
                if (FreeFilters != null)
                    query = query.Where(FreeFilters);
                if (HistoFilter != null)
                    query = query.Where(HistoFilter);
                list = query.ToList();
            }
            return list;
        }

        public override MemoryStream Compile(Pack pack, bool withPeriod)
        {
            // This overwrites the shared model's field list. Forbidden fields are dropped from
            // every format, and repeated calls give the same result.
            _Model.Fields = _Model.Fields.Where(w => !w.Forbiden).ToList();
            // When the model has no DateField, HistoFilter is left as it was, which is null unless
            // set earlier.
            if (_Model.DateField != null)
            {
                if (withPeriod)
                {
                    // The pack must contain a model with this name. Otherwise FirstOrDefault
                    // returns null and reading Period throws.
                    string posibleCase = pack.Models.FirstOrDefault(w => w.Name == _Model.Name).Period;
                    string filtre = "";
                    DateTime dateBegin = DateTime.Now.Date;
                    DateTime dateEnd = DateTime.Now.Date;
                    switch (posibleCase)
                    {
                        case "Journalier":
                            // The window runs from yesterday at midnight to today at midnight
                            // exclusive, so each run covers exactly the previous calendar day.
                            dateBegin = DateTime.Now.Date.AddDays(-1);
                            dateEnd = DateTime.Now.Date;
                            // The filter string has the form Column|Operator|Value, with clauses
                            // joined by &. Dates are written with ToString, so the current
                            // culture's format is used.
                            filtre = _Model.DateField.Column + "|GreaterThanOrEqual|" + dateBegin.ToString() + "&" + _Model.DateField.Column + "|LessThan|" + dateEnd.ToString();
                            HistoFilter = ReflectionAPI.selectorObjectByT<T>(FilterInitApi.getSelector(filtre));
                            break;
                        case "Hebdomadaire":
                            DateApi.getSemaineDerniere(ref dateBegin, ref dateEnd);
                            // Adding one day lets the exclusive LessThan bound still include the
                            // last date the helper returns.
                            dateEnd = dateEnd.AddDays(1);
                            filtre = _Model.DateField.Column + "|GreaterThanOrEqual|" + dateBegin.ToString() + "&" + _Model.DateField.Column + "|LessThan|" + dateEnd.ToString();
                            HistoFilter = ReflectionAPI.selectorObjectByT<T>(FilterInitApi.getSelector(filtre));
                            break;
                        case "Mensuel":
                            DateApi.getMoisDernier(ref dateBegin, ref dateEnd);
                            dateEnd = dateEnd.AddDays(1);
                            filtre = _Model.DateField.Column + "|GreaterThanOrEqual|" + dateBegin.ToString() + "&" + _Model.DateField.Column + "|LessThan|" + dateEnd.ToString();
                            HistoFilter = ReflectionAPI.selectorObjectByT<T>(FilterInitApi.getSelector(filtre));
                            break;
                        case "Aucun":
                        default:
                            // Aucun and any unrecognised period export rows whose date is at or
                            // after the pack's last synchronisation.
                            HistoFilter = ReflectionAPI.selectorObjectByT<T>(_Model.DateField.Column, "GreaterThanOrEqual", (object)pack.LastSync);
                            break;

                    }
                }
                else
                    HistoFilter = null;
            }
            MemoryStream ret = null;
            // OfType<S> recovers a typed list from the IList that Fill returns.
            List<S> data = Fill().OfType<S>().ToList();
            string _typeExport = pack.Models.FirstOrDefault(w => w.Name == _Model.Name).Output;

            switch (_typeExport)
            {
                case "Excel":
                    // Each field becomes a column. A null Length leaves the width unset instead of
                    // converting it.
                    ret = ExcelApi.New(data, _Model.Fields.Select(w => CellForm.New(w.Column, w.Text, w.Type, w.Length.HasValue ? (DoubleValue)(double)w.Length.Value : null)), _Model.Name);
                    break;
                case "Json":
                    PropertyInfo[] props = typeof(S).GetProperties();
                    List<Dictionary<string, object>> lis = new List<Dictionary<string, object>>();
                    foreach (S item in data)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        foreach (Field prop in _Model.Fields)
                        {
                            // Keys are the display texts. Two fields with the same Text make Add
                            // throw, and a Column that is not a property of S makes First throw.
                            dic.Add(prop.Text, props.First(w => w.Name == prop.Column).GetValue(item));
                        }
                        lis.Add(dic);
                    }
                    // Ignoring reference loops keeps serialisation from failing when a value
                    // refers back to its parent.
                    string json = JsonConvert.SerializeObject(lis, new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        Formatting = Newtonsoft.Json.Formatting.Indented
                    });

                    MemoryStream msJson = new MemoryStream();
                    StreamWriter jsonWriter = new StreamWriter(msJson);
                    jsonWriter.Write(json);
                    jsonWriter.Flush();
                    // Rewinding lets the caller read the stream from the start. The writer is left
                    // undisposed, which keeps the MemoryStream open.
                    msJson.Position = 0;
                    ret = msJson;
                    break;
                case "XML":
                    XmlDocument document = new XmlDocument();
                    XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", "UTF-8", null);
                    // The document is still empty here, so DocumentElement is null and
                    // InsertBefore simply appends the declaration as the first node.
                    XmlElement root = document.DocumentElement;
                    document.InsertBefore(xmldecl, root);
                    PropertyInfo[] propsXml = typeof(S).GetProperties();
                    XmlElement xmlBody = document.CreateElement(string.Empty, "Body", string.Empty);
                    document.AppendChild(xmlBody);
                    foreach (S item in data)
                    {
                        // Each row element is named after the entity type T, not the projected
                        // type S.
                        XmlElement xml = document.CreateElement(string.Empty, typeof(T).Name, string.Empty);
                        xmlBody.AppendChild(xml);
                        foreach (Field prop in _Model.Fields)
                        {
                            // Spaces are stripped from the display text so that texts like "Date
                            // creation" become usable element names. Null values become empty text
                            // nodes.
                            XmlElement xmlitem = document.CreateElement(string.Empty, prop.Text.Replace(" ", ""), string.Empty);
                            var value = propsXml.First(w => w.Name == prop.Column).GetValue(item);
                            XmlText xmlText = document.CreateTextNode(value != null ? value.ToString() : "");
                            xmlitem.AppendChild(xmlText);
                            xml.AppendChild(xmlitem);
                        }
                    }
                    MemoryStream msXml = new MemoryStream();
                    StreamWriter xmlWriter = new StreamWriter(msXml);
                    // StreamWriter encodes as UTF-8 by default, matching the declared encoding.
                    document.Save(xmlWriter);
                    xmlWriter.Flush();
                    msXml.Position = 0;
                    ret = msXml;
                    break;
                case "PDF":
                    // Each field maps to one report column. A null Length falls back to a physical
                    // width of 4, and only the type names "int" and "decimal" count as numeric.
                    SimpleReporter reporter = new SimpleReporter(_Model.Fields.Select(w => new ColumnSelect
                    {
                        ColLength = w.Length.ToString(),
                        ColPhysicLength = w.Length ?? 4,
                        DoTot = false,
                        enTonne = false,
                        FakeLibelle = w.Column,
                        isDisplayed = true,
                        isNotReference = true,
                        isNumeric = w.Type == "int" || w.Type == "decimal",
                        isReference = false,
                        Libelle = w.Column,
                        NoLigne = 0,
                        NumberOfSelectedValues = 0,
                        Operation = null,
                        PageBreak = false,
                        SelectValues = null,
                        StringFormat = null,
                        TableLiaison = null,
                        UserLibelle = w.Text,
                        ValeurAbsolue = false,
                    }).ToList(), _Model.TypeRef, _Model.Name, _Model.Name, true, null, true);
                    reporter.setNbLignesText("Nombre lignes : ");
                    reporter.launch();
                    ReportViewer reportViewer = new ReportViewer();
                    reportViewer.LocalReport.LoadReportDefinition(reporter.Stream);
                    // The data source is registered under TypeRef, the same name passed to the
                    // reporter when it builds the report definition.
                    ReportDataSource rds = new ReportDataSource(_Model.TypeRef, data);
                    reportViewer.LocalReport.DataSources.Add(rds);
                    reportViewer.RefreshReport();
                    // Landscape letter page, 11 by 8.5 inches, with quarter-inch margins.
                    string deviceInfo = "<DeviceInfo>" +
                                        "  <OutputFormat>EMF</OutputFormat>" +
                                        "  <PageWidth>11in</PageWidth>" +
                                        "  <PageHeight>8.5in</PageHeight>" +
                                        "  <MarginTop>0.25in</MarginTop>" +
                                        "  <MarginLeft>0.25in</MarginLeft>" +
                                        "  <MarginRight>0.25in</MarginRight>" +
                                        "  <MarginBottom>0.25in</MarginBottom>" +
                                        "  <EmbedFonts>None</EmbedFonts>" +
                                        "</DeviceInfo>";
                    Warning[] warnings;
                    string[] streamIds;
                    string mimeType;
                    string encoding;
                    string extension;

                    //export RDLC to PDF
                    ret = new MemoryStream(reportViewer.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out extension, out streamIds, out warnings));
                   
                    break;
                case "CSV":
                    // Code page 1252 is Windows Western European. Characters outside it cannot be
                    // written as-is.
                    Encoding cp1252 = Encoding.GetEncoding(1252);
                    MemoryStream ms = new MemoryStream();
                    StreamWriter sw = new StreamWriter(ms, cp1252);
                    PropertyInfo[] props2 = typeof(S).GetProperties();
                    // The header is skipped only when WithoutColumnName is true. A null or false
                    // value both write it, using semicolons.
                    if (_Model.WithoutColumnName != true)
                        sw.WriteLine(string.Join(";", _Model.Fields.Select(p => p.Text)));
                    foreach (S item in data)
                    {
                        sw.WriteLine(string.Join(";", props2.Select(w =>
                        {
                            if (w.PropertyType == typeof(DateTime?) || w.PropertyType == typeof(DateTime))
                            {
                                // A date at exactly midnight is written as a short date in the
                                // current culture, while other dates keep their time. For example,
                                // midnight of a given day prints as that date only, but 14:30 on
                                // the same day prints with the time.
                                if ((w.GetValue(item) as DateTime?).HasValue && (w.GetValue(item) as DateTime?).Value.TimeOfDay == TimeSpan.Zero)
                                    return (w.GetValue(item) as DateTime?).Value.ToString("d");
                                else
                                    return w.GetValue(item);
                            }
                            return w.GetValue(item);
                        })));
                    }
                    sw.Flush();
                    ms.Position = 0;
                    ret = ms;
                    break;
                default:
                    // Any other output name goes to the custom export API, which receives the raw
                    // filtered entities from FillBase rather than the projected rows.
                    ret = PWExportSpeApi.Get().Call(_typeExport, FillBase(), _Model);
                    break;
            }
            return ret;
        }
    }
}
