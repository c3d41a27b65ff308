/*
 * Fills office templates kept as XML files, either WordprocessingML (root worddocument) or
 * SpreadsheetML (root workbook), with JSON data and returns .doc, .xls or HTML output.
 * Placeholders in the template text take the forms {name}, {group|field} and {table|field|row},
 * where row is a 1-based number or x; pictures carry theirs in the o:title of their image. Detail
 * scans a template and returns a JSON skeleton with document, properties, tables and pictures keys
 * for the caller to fill. The caller posts the filled skeleton to Download, DownloadWordCopy2Mult
 * or DownloadHtml. The fill methods first write document properties, then copy repeating rows,
 * then replace every placeholder, then embed pictures and barcodes. The HTML route fills the Word
 * XDocument in place and then walks its body with HtmlWriteWordElement.
 */
#region Using Directives

using System;
using System.Json;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Newtonsoft.Json.Linq;

#endregion

namespace Robot
{
    /// <summary>
    /// Holds no instance fields: every operation reloads its template from disk, and the nested
    /// classes at the end only hold results for a single call.
    /// </summary>
    public class OfficeTemplate
    {
        public string[] List()
        {
            var names = new List<string>();
            // Only *.xml files in the template folder are listed, with the extension stripped.
            // These are exactly the names that TemplateFilePath turns back into paths by appending
            // '.xml'.
            foreach (var path in Directory.EnumerateFiles(EnvironmentTool.ConfCenterCityInterface + "Conf/Peldavia_MapGISCitySvr_OfficeTemplate/", "*.xml"))
                names.Add(Path.GetFileNameWithoutExtension(path));
            return names.ToArray();
        }

        /// <summary>
        /// Returns the JSON skeleton of what the named template expects. The caller fills in the
        /// null values and sends the object back to one of the download operations.
        /// </summary>
        public Stream Detail(string template)
        {
            // The content type is set before the template is loaded, so even the null result for
            // an unknown root is labelled as JSON.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
            var doc = XDocument.Load(TemplateFilePath(template));

            // The lower-cased local name of the root decides the format: worddocument or workbook.
            // Any other root gives a null stream.
            switch (doc.Root.Name.LocalName.ToLower())
            {
                case "worddocument":
                    return DetailWord(doc);
                case "workbook":
                    return DetailExcel(doc);
                default:
                    return null;
            }

        }


        /// <summary>
        /// Builds the skeleton from a SpreadsheetML workbook: document properties from
        /// o:DocumentProperties, then placeholders from the text of every ss:Cell.
        /// </summary>
        public Stream DetailExcel(XDocument doc)
        {
            // The prefixes ss and o must be declared on the root element, because the namespaces
            // are looked up from the root's declarations.
            var ss = doc.Root.GetNamespaceOfPrefix("ss");
            var o = doc.Root.GetNamespaceOfPrefix("o");

            var jorel = new JsonObject();

            // Each property is copied only when its element exists, and the three date fields are
            // parsed and reprinted in the server's current culture. Any exception, such as a
            // missing DocumentProperties element or a date that cannot be parsed, ends the
            // property copy silently without stopping the placeholder scan.
            try
            {
                var docproperties = doc.Root.Element(o + "DocumentProperties");
                if (docproperties.Element(o + "Title") != null) jorel["document"]["title"] = docproperties.Element(o + "Title").Value;
                if (docproperties.Element(o + "Subject") != null) jorel["document"]["subject"] = docproperties.Element(o + "Subject").Value;
                if (docproperties.Element(o + "Author") != null) jorel["document"]["author"] = docproperties.Element(o + "Author").Value;
                if (docproperties.Element(o + "LastAuthor") != null) jorel["document"]["lastAuthor"] = docproperties.Element(o + "LastAuthor").Value;
                if (docproperties.Element(o + "Keywords") != null) jorel["document"]["keywords"] = docproperties.Element(o + "Keywords").Value;
                if (docproperties.Element(o + "Description") != null) jorel["document"]["description"] = docproperties.Element(o + "Description").Value;
                if (docproperties.Element(o + "Company") != null) jorel["document"]["company"] = docproperties.Element(o + "Company").Value;
                if (docproperties.Element(o + "Created") != null) jorel["document"]["created"] = DateTime.Parse(docproperties.Element(o + "Created").Value).ToString();
                if (docproperties.Element(o + "LastSaved") != null) jorel["document"]["lastSaved"] = DateTime.Parse(docproperties.Element(o + "LastSaved").Value).ToString();
                if (docproperties.Element(o + "LastPrinted") != null) jorel["document"]["lastPrinted"] = DateTime.Parse(docproperties.Element(o + "LastPrinted").Value).ToString();
            }
            catch { }


            // Descendants finds cells at any depth in every worksheet, so placeholders from all
            // sheets merge into one skeleton.
            foreach (var sscell in doc.Root.Descendants(ss + "Cell"))
            {
                // sb is non-null only while the scan is inside an open brace. It is shared by all
                // child elements of the cell, so a placeholder split between them is still joined.
                StringBuilder sb = null;
                foreach (var data in sscell.Elements())
                {
                    // Value joins all the descendant text of the element, so formatting runs
                    // inside a cell do not break a placeholder apart.
                    string s = data.Value;
                    for (int i = 0; i < s.Length; ++i)
                    {
                        char c = s[i];
                        // A '{' always starts collection afresh and drops any earlier unclosed
                        // text, so '{a{b}' yields just 'b'.
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            sb.Append(c);
                            continue;
                        }

                        // The text between the braces is split on '|'. One part names a plain
                        // property, two parts a grouped property and three parts a table column;
                        // other counts add nothing. For '{orders| price |x}' the trimmed table
                        // name is 'orders' and the column is 'price'.
                        string[] arg = sb.ToString().Split('|');
                        if (arg.Length == 1)
                        {
                            // A plain property is listed with a null value, which the caller
                            // replaces with the text to insert.
                            jorel["properties"][arg[0].Trim()] = null;
                        }
                        else if (arg.Length == 2)
                        {
                            // A grouped property records its second part as a key inside an object
                            // stored under its first part, so the fill methods can read
                            // properties.group.field.
                            if (!jorel["properties"].IsJsonObject)
                                jorel["properties"][arg[0].Trim()] = new JsonObject();
                            jorel["properties"][arg[0].Trim()][arg[1].Trim()] = null;
                        }
                        else if (arg.Length == 3)
                        {
                            // A table is shown as an array holding one sample row object, and
                            // every column found is added to that first row whatever its row
                            // marker. So '{t|a|1}' and '{t|a|x}' both produce tables.t[0].a.
                            if (!jorel["tables"][arg[0].Trim()].IsArray)
                            {
                                jorel["tables"][arg[0].Trim()] = new List<JsonProperty>();
                                jorel["tables"][arg[0].Trim()].Add(new JsonObject());
                            }
                            jorel["tables"][arg[0].Trim()][0][arg[1].Trim()] = null;
                        }

                        // The closing brace ends the placeholder, and characters up to the next
                        // '{' are skipped.
                        sb = null;
                    }
                }
            }

            // The skeleton is encoded as UTF-8 into a new MemoryStream, which starts at position 0
            // and can be returned as it is.
            return new MemoryStream(Encoding.UTF8.GetBytes(jorel.ToString()));

        }

        /// <summary>
        /// Builds the same skeleton from a WordprocessingML document. It scans the text runs of
        /// every body paragraph, then the titles of the embedded pictures.
        /// </summary>
        public Stream DetailWord(XDocument doc)
        {
            var w = doc.Root.GetNamespaceOfPrefix("w");
            var wx = doc.Root.GetNamespaceOfPrefix("wx");
            var o = doc.Root.GetNamespaceOfPrefix("o");
            var v = doc.Root.GetNamespaceOfPrefix("v");

            var jorel = new JsonObject();

            try
            {
                var docproperties = doc.Root.Element(o + "DocumentProperties");
                if (docproperties.Element(o + "Title") != null) jorel["document"]["title"] = docproperties.Element(o + "Title").Value;
                if (docproperties.Element(o + "Subject") != null) jorel["document"]["subject"] = docproperties.Element(o + "Subject").Value;
                if (docproperties.Element(o + "Author") != null) jorel["document"]["author"] = docproperties.Element(o + "Author").Value;
                if (docproperties.Element(o + "LastAuthor") != null) jorel["document"]["lastAuthor"] = docproperties.Element(o + "LastAuthor").Value;
                if (docproperties.Element(o + "Keywords") != null) jorel["document"]["keywords"] = docproperties.Element(o + "Keywords").Value;
                if (docproperties.Element(o + "Description") != null) jorel["document"]["description"] = docproperties.Element(o + "Description").Value;
                if (docproperties.Element(o + "Company") != null) jorel["document"]["company"] = docproperties.Element(o + "Company").Value;
                if (docproperties.Element(o + "Created") != null) jorel["document"]["created"] = DateTime.Parse(docproperties.Element(o + "Created").Value).ToString();
                if (docproperties.Element(o + "LastSaved") != null) jorel["document"]["lastSaved"] = DateTime.Parse(docproperties.Element(o + "LastSaved").Value).ToString();
                if (docproperties.Element(o + "LastPrinted") != null) jorel["document"]["lastPrinted"] = DateTime.Parse(docproperties.Element(o + "LastPrinted").Value).ToString();
            }
            catch { }

            // Descendants reaches paragraphs inside table cells as well as top-level paragraphs.
            foreach (var p in doc.Root.Element(w + "body").Descendants(w + "p"))
            {
                // sb lives for one paragraph and spans its runs, because one typed placeholder may
                // be stored across several w:r elements. A placeholder that crosses a paragraph
                // boundary is never closed and is dropped.
                StringBuilder sb = null;

                // Only the direct w:r children of the paragraph are read, so runs nested under
                // other paragraph children are not scanned.
                foreach (var r in p.Elements(w + "r"))
                {
                    var t = r.Element(w + "t");
                    // Runs without a w:t element add no characters to the placeholder being
                    // collected.
                    if (t == null) continue;


                    string text = t.Value;
                    for (int i = 0; i < text.Length; ++i)
                    {
                        char c = text[i];
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            sb.Append(c);
                            continue;
                        }

                        // Parsed into the same three forms as in DetailExcel, and the results go
                        // into the same properties and tables entries.
                        string[] arg = sb.ToString().Split('|');
                        if (arg.Length == 1)
                        {
                            jorel["properties"][arg[0].Trim()] = null;
                        }
                        else if (arg.Length == 2)
                        {
                            if (!jorel["properties"].IsJsonObject)
                                jorel["properties"][arg[0].Trim()] = new JsonObject();
                            jorel["properties"][arg[0].Trim()][arg[1].Trim()] = null;
                        }
                        else if (arg.Length == 3)
                        {
                            if (!jorel["tables"][arg[0].Trim()].IsArray)
                            {
                                jorel["tables"][arg[0].Trim()] = new List<JsonProperty>();
                                jorel["tables"][arg[0].Trim()].Add(new JsonObject());
                            }
                            jorel["tables"][arg[0].Trim()][0][arg[1].Trim()] = null;
                        }

                        sb = null;
                    }

                }


            }

            // This counter gives each picture that has inline binary data a distinct name, in
            // document order: the first gets index 0, the next 1, and so on.
            int pictArrayList = 0;
            // Walks every w:pict in the whole document, not only those under the body element.
            foreach (var pict in doc.Descendants(w + "pict"))
            {
                var imagedata1 = pict.Element(w + "binData");
                if (imagedata1 == null) continue;



                string newImageName = string.Format("wordml://0300000{0}.png", pictArrayList);

                // The binData w:name and the v:imagedata src are both set to the same new name, so
                // the shape still refers to its own data after renaming.
                pict.Element(w + "binData").Attribute(w + "name").Value = newImageName;
                pict.Element(v + "shape").Element(v + "imagedata").Attribute("src").Value = newImageName;

                pictArrayList++;






                // The o:title of the picture's image holds its placeholder, for example '{photo}'
                // or '{code$BARCODE}'. A missing title becomes an empty string and is skipped by
                // the check below.
                var ss = ((string)pict.Element(v + "shape").Element(v + "imagedata").Attribute(o + "title") ?? "").Trim();

                // A title needs at least three characters and must be wrapped in braces, so '{}'
                // is not treated as a placeholder here.
                if (ss.Length < 3 || !ss.StartsWith("{") || !ss.EndsWith("}"))
                    continue;

                // Inside the braces, '$' separates the parameter name from an optional mode, and
                // with no '$' the mode stays PICTURE. '{code$BC}' gives param 'code' and mode
                // 'BC'.
                var arg = ss.Substring(1, ss.Length - 2).Split('$');
                var param = arg[0];
                var mode = "PICTURE";
                if (arg.Length > 1)
                    mode = arg[1];

                // Modes are matched exactly and case-sensitively; a mode with no case here adds
                // nothing to the skeleton.
                switch (mode) //Picture UI;Barcode/Bar code/Bc UI
                {
                    case "":
                    case "PIC":
                    case "PICTURE":
                        // Each picture entry gives the caller the height-to-width ratio of the
                        // template box and defaults to keeping that ratio. binData is left for the
                        // caller to fill with base64 data or a file path.
                        jorel["pictures"][param] = new JsonObject();
                        var fWidth = 1.0;
                        var fHeight = 1.0;
                        // The style of v:shape is a list of 'key:value' pairs separated by ';',
                        // and only width and height are read. Trailing 'p', 't' and spaces are
                        // trimmed before parsing, so 'width:150pt;height:100pt' gives an
                        // aspectRatio of 100/150, about 0.667. A missing dimension counts as 1.
                        var style = pict.Element(v + "shape").Attribute("style").Value.Split(';');
                        for (int i = 0; i < style.Length; ++i)
                        {
                            string s = style[i];
                            var fp = s.Split(':');
                            if (fp.Length < 2) continue;
                            switch (fp[0])
                            {
                                case "width":
                                    fWidth = double.Parse(fp[1].TrimEnd('p', 't', ' '));
                                    break;
                                case "height":
                                    fHeight = double.Parse(fp[1].TrimEnd('p', 't', ' '));
                                    break;
                            }
                        }
                        jorel["pictures"][param]["aspectRatio"] = fHeight / fWidth;
                        jorel["pictures"][param]["maintainAspectRatio"] = true;
                        jorel["pictures"][param]["binData"] = null;
                        break;
                    // These barcode modes ask for the text to encode as a plain property of the
                    // same name; WordDownload later turns that text into an image.
                    case "条码":
                    case "条形码":
                    case "BARCODE":
                    case "BAR CODE":
                    case "BC":
                        jorel["properties"][param] = null;
                        break;
                }

            }

            {
                // The skeleton is returned in a new MemoryStream positioned at 0.
                return new MemoryStream(Encoding.UTF8.GetBytes(jorel.ToString()));
            }

        }

        /// <summary>
        /// Fills the named template with the posted JSON and streams the result as a .doc or .xls
        /// file.
        /// </summary>
        public Stream Download(string filename, string template, Stream stream)
        {
            var doc = XDocument.Load(TemplateFilePath(template));

            var sr = new StreamReader(stream, Encoding.UTF8);
            // The body is read as form-encoded text: '+' becomes a space before percent-decoding,
            // then everything before the first '{', such as a 'json=' prefix, is cut off. So
            // 'json=%7B%7D' becomes '{}'. A body with no '{' makes IndexOf return -1, and Remove
            // throws.
            string text = Uri.UnescapeDataString(sr.ReadToEnd().Replace('+', ' '));
            var json = text.Remove(0, text.IndexOf('{'));


            // The parsed object must follow the Detail skeleton, because the fill methods index
            // its document, properties, tables and pictures keys.
            var jo = JsonObject.Parse(json);

            Stream relStr = null;

            string contentType = "";
            string fileExt = "";
            // The template's root must be one of these two kinds. For any other root relStr stays
            // null, and reading its Length below throws.
            switch (doc.Root.Name.LocalName.ToLower())
            {
                case "worddocument":
                    relStr = WordDownload(doc, jo);
                    contentType = "application/msword";
                    fileExt = ".doc";
                    break;
                case "workbook":
                    relStr = ExcelDownload(doc, jo);
                    contentType = "application/vnd.ms-excel";
                    fileExt = ".xls";
                    break;
                default:
                    break;
            }


            // The Content-Disposition header with the escaped file name is added only when the
            // user agent contains 'Chrome', in any case; other clients get only the content type.
            // The extension always comes from the template kind, so a filename of 'report.txt' is
            // sent as 'report.doc'.
            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent)
                && (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0))
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(filename) + fileExt));
            WebOperationContext.Current.OutgoingResponse.ContentType = contentType;
            // The fill methods leave their stream at its end after saving. The length is read
            // first, then the stream is rewound so the response is sent from the start.
            WebOperationContext.Current.OutgoingResponse.ContentLength = relStr.Length;
            relStr.Seek(0, SeekOrigin.Begin);

            return relStr;
        }

        /// <summary>
        /// Fills one Word template once for each JSON object in a posted array and returns all the
        /// filled copies joined into a single .doc file.
        /// </summary>
        public Stream DownloadWordCopy2Mult(string filename, string template, Stream stream)
        {
            var doc = XDocument.Load(TemplateFilePath(template));

            var sr = new StreamReader(stream, Encoding.UTF8);
            // Uses the same form decoding as Download. Then everything before the first '[' is cut
            // off, and all leading and trailing '[' and ']' characters are trimmed, leaving the
            // objects separated by commas.
            string text = Uri.UnescapeDataString(sr.ReadToEnd().Replace('+', ' '));
            var sarr = text.Remove(0, text.IndexOf('[')).Trim(new char[] { ']', '[' });

            // The objects are split only at commas that directly follow '}}', so each object must
            // end with a nested object's closing brace followed by its own. For example
            // {"p":{"a":1}},{"p":{"a":2}} splits into two objects, and commas elsewhere are left
            // alone.
            string[] strArr = Regex.Split(sarr, @"(?<=\}\}),");

            List<JsonObject> jArr = new List<JsonObject>();
            for (int i = 0; i < strArr.Length; i++)
                jArr.Add(JsonObject.Parse(strArr[i]));

            Stream relStr = null;

            string contentType = "";
            string fileExt = "";
            // Only Word templates are handled here. A workbook template leaves relStr null, and
            // reading its Length below throws.
            switch (doc.Root.Name.LocalName.ToLower())
            {
                case "worddocument":
                    relStr = WordDownloadMult(doc, jArr);
                    contentType = "application/msword";
                    fileExt = ".doc";
                    break;            
            }

            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent)
               && (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0))
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(filename) + fileExt));
            WebOperationContext.Current.OutgoingResponse.ContentType = contentType;
            // As in Download, the length is read while the stream sits at its end, and the stream
            // is then rewound before it is returned.
            WebOperationContext.Current.OutgoingResponse.ContentLength = relStr.Length;
            relStr.Seek(0, SeekOrigin.Begin);


            return relStr;
        }

        /// <summary>
        /// Fills a SpreadsheetML workbook in three passes over one XDocument. The first pass
        /// records the repeating-row placeholders, the second copies those rows for each extra data
        /// item, and the third replaces every placeholder with its value. The order matters: the
        /// copied rows carry numbered placeholders that only the last pass resolves.
        /// </summary>
        private Stream ExcelDownload(XDocument doc, JsonObject jo)
        {
            //DocumentProperties
            var o = doc.Root.GetNamespaceOfPrefix("o");
            var ss = doc.Root.GetNamespaceOfPrefix("ss");

            // A property is overwritten only when its key is present in jo.document. Dates are
            // parsed and written in the 'yyyy-MM-ddTHH:mm:ssZ' pattern with a literal Z and no
            // time-zone conversion. Any exception, such as a missing target element or a date that
            // cannot be parsed, ends the property copy silently.
            var docproperties = doc.Root.Element(o + "DocumentProperties");
            try
            {
                if (jo["document"].HasProperty("title"))
                    docproperties.Element(o + "Title").Value = (string)jo["document"]["title"];

                if (jo["document"].HasProperty("subject"))
                    docproperties.Element(o + "Subject").Value = (string)jo["document"]["subject"];

                if (jo["document"].HasProperty("author"))
                    docproperties.Element(o + "Author").Value = (string)jo["document"]["author"];

                if (jo["document"].HasProperty("lastAuthor"))
                    docproperties.Element(o + "LastAuthor").Value = (string)jo["document"]["lastAuthor"];

                if (jo["document"].HasProperty("keywords"))
                    docproperties.Element(o + "Keywords").Value = (string)jo["document"]["keywords"];

                if (jo["document"].HasProperty("description"))
                    docproperties.Element(o + "Description").Value = (string)jo["document"]["description"];

                if (jo["document"].HasProperty("company"))
                    docproperties.Element(o + "Company").Value = (string)jo["document"]["company"];

                if (jo["document"].HasProperty("created"))
                    docproperties.Element(o + "Created").Value = DateTime.Parse((string)jo["document"]["created"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastSaved"))
                    docproperties.Element(o + "LastSaved").Value = DateTime.Parse((string)jo["document"]["lastSaved"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastPrinted"))
                    docproperties.Element(o + "LastPrinted").Value = DateTime.Parse((string)jo["document"]["lastPrinted"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");
            }
            catch { }

            // xTables maps each table name to its scan result. It lives across all cells, so the
            // markers of one table found in different rows are gathered together.
            var xTables = new Dictionary<string, XTable>();
            foreach (var sscell in doc.Root.Descendants(ss + "Cell"))
            {
                // For each character collected inside the braces, xCellValues keeps its XText node
                // and xCellValueIndices keeps its index within that node. Any position in the
                // placeholder text can then be traced back to where it sits in the XML.
                List<XText> xCellValues = null;
                List<int> xCellValueIndices = null;
                StringBuilder sb = null;
                // DescendantNodes also visits text inside formatting elements. Only nodes of
                // exactly type XText are used, so CDATA sections, a subclass of XText, are passed
                // over.
                foreach (var desc in sscell.DescendantNodes())
                {
                    if (desc.GetType() != typeof(XText)) continue;
                    var text = desc as XText;
                    for (int i = 0; i < text.Value.Length; ++i)
                    {
                        char c = text.Value[i];
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            xCellValues = new List<XText>();
                            xCellValueIndices = new List<int>();
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            sb.Append(c);
                            xCellValues.Add(text);
                            xCellValueIndices.Add(i);
                            continue;
                        }

                        string[] arg = sb.ToString().Split('|');
                        // Only three-part table placeholders matter in this pass; plain and
                        // grouped properties wait for the replacement pass.
                        if (arg.Length != 3)
                        {
                            sb = null;
                            continue;
                        }
                        string mode = arg[0].Trim();
                        string @field = arg[1].Trim();
                        string rowID = arg[2].Trim();

                        // Every table name seen gets an entry, even one that has only numbered
                        // markers.
                        if (!xTables.ContainsKey(mode))
                            xTables.Add(mode, new XTable());
                        // A numbered marker names a fixed template row, and rowIdFrom becomes the
                        // largest such number. With {t|a|1} and {t|a|2} present, rowIdFrom is 2,
                        // so the x-row starts at data index 2, the third item. Markers that are
                        // not numbers, or are below 1, are ignored.
                        if (rowID.ToLower() != "x")
                        {
                            int i1 = 0;
                            if (!int.TryParse(rowID, out i1) || i1 < 1)
                            {
                                sb = null;
                                xCellValues = null;
                                continue;
                            }
                            xTables[mode].rowIdFrom = Math.Max(xTables[mode].rowIdFrom, i1);
                        }
                        else
                        {
                            var row = xTables[mode].rowFrom;

                            // The row marker is the last 'x' in the collected text, because it is
                            // the final part after '|'. Its offset selects the matching node and
                            // index: for '{orders|name|x}' the collected text is 'orders|name|x'
                            // and the offset is 12.
                            int index = sb.ToString().LastIndexOf("x", StringComparison.OrdinalIgnoreCase);
                            var cl = new XCell();
                            cl.field = @field;
                            cl.text = xCellValues[index];
                            // t is the element that owns the text node and tr is the ss:Row that
                            // holds the cell. tcl starts at 1, the length of 'x'.
                            cl.t = (XElement)cl.text.Parent;
                            cl.tr = (XElement)sscell.Parent;
                            cl.tci = xCellValueIndices[index];
                            cl.tcl = 1;
                            row.xCells.Add(cl);

                        }

                        sb = null;
                    }

                }
            }



            // Second pass: repeats each table's x-row for the data items beyond those covered by
            // the numbered rows.
            foreach (var table in xTables)
            {
                string mode = table.Key.Trim();
                var xTable = table.Value;


                var row = xTable.rowFrom;
                if (row == null) continue; //no template row

                if (!jo["tables"].HasProperty(mode) || !(jo["tables"][mode].Count > xTable.rowIdFrom))
                    continue; // no data, and the template is not a repeating row

                // These are the distinct rows that hold this table's x-cells; several cells in one
                // row share the same row element.
                var trs = new List<XElement>();
                foreach (var cell in row.xCells)
                {
                    if (!trs.Contains(cell.tr))
                        trs.Add(cell.tr);
                }


                // Going from the last item down to rowIdFrom, each step writes the item's 1-based
                // number over the marker. Except at the final step, it then inserts a copy of the
                // row right after the original; LINQ to XML clones an element that already has a
                // parent, so AddAfterSelf(tr) inserts a snapshot. With 3 items and rowIdFrom 0,
                // the steps write 3, then 2, then 1, and the rows read 1, 2, 3.
                for (int i = jo["tables"][mode].Count - 1; i >= xTable.rowIdFrom; --i)
                {
                    foreach (var cell in row.xCells)
                    {
                        // Numbers differ in length, for example '10' then '9', so tcl records how
                        // many digits were just written so the next Remove takes exactly those.
                        var rid = (i + 1).ToString();
                        cell.text.Value = cell.text.Value.Remove(cell.tci, cell.tcl).Insert(cell.tci, rid);
                        cell.tcl = rid.Length;
                    }

                    if (i != xTable.rowIdFrom)
                    {
                        foreach (var tr in trs)
                        {

                            tr.AddAfterSelf(tr);
                            // ExpandedRowCount on the enclosing ss:Table goes up by one for each
                            // copied row, so the declared row count keeps pace with the rows
                            // present.
                            tr.Parent.Attribute(ss + "ExpandedRowCount").Value = (int.Parse(tr.Parent.Attribute(ss + "ExpandedRowCount").Value) + 1).ToString();
                        }
                    }
                }

            }

            // Third pass: in every cell, copies included, each placeholder is found, its value
            // looked up, and the value spliced into the text nodes.
            foreach (var sscell in doc.Root.Descendants(ss + "Cell"))
            {
                // Placements are collected per cell and applied afterwards, because changing node
                // text during the scan would shift the indices being read.
                var placements = new List<PropertyPlacement>();
                PropertyPlacement pph = null;

                StringBuilder sb = null;
                foreach (var desc in sscell.DescendantNodes())
                {
                    if (desc.GetType() != typeof(XText)) continue;
                    var text = desc as XText;
                    for (int i = 0; i < text.Value.Length; ++i)
                    {
                        char c = text.Value[i];
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            pph = new PropertyPlacement();
                            // via lists, in order, each text node that the placeholder touches;
                            // cFrom is the index of '{' in the first of them.
                            pph.via.Add(text);
                            pph.cFrom = i;
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            if (!pph.via.Contains(text))
                                pph.via.Add(text);
                            sb.Append(c);
                            continue;
                        }

                        var pl = sb.ToString();
                        sb = null;

                        // cTo is the index of '}' in the last node in via. The placement is
                        // recorded before its value is looked up, so if no value is found it keeps
                        // null and the placeholder is simply removed.
                        if (!pph.via.Contains(text))
                            pph.via.Add(text);
                        pph.cTo = i;
                        pph.value = null;
                        placements.Add(pph);

                        string[] arg = pl.Split('|');
                        if (arg.Length == 1)// => properties: a
                        {
                            string a = arg[0].Trim();
                            // A missing key leaves the value null, so the placeholder is replaced
                            // by an empty string.
                            if (!jo["properties"].HasProperty(a))
                                continue;
                            pph.value = (string)jo["properties"][a.Trim()];
                        }
                        else if (arg.Length == 2)// => properties: a.b
                        {
                            string a = arg[0].Trim(), b = arg[1].Trim();
                            if (!jo["properties"].HasProperty(a)) continue;
                            if (!jo["properties"][a].HasProperty(b)) continue;
                            pph.value = (string)jo["properties"][a][b];
                        }
                        else if (arg.Length == 3)// => tables: a, b, row
                        {
                            if (!xTables.ContainsKey(arg[0].Trim()))
                                xTables.Add(arg[0].Trim(), new XTable());
                            if (arg[2].Trim() != "x") //Repetitive Rows
                            {
                                // A numbered table placeholder, including the numbers written into
                                // copied rows, reads item rowId-1 of the named table, so
                                // '{orders|name|3}' reads tables.orders[2].name. A number past the
                                // item count, or an x left unexpanded, leaves the value null and
                                // the placeholder empty.
                                int rowId = 0;
                                if (!int.TryParse(arg[2].Trim(), out rowId) || rowId < 1)
                                {
                                    continue;
                                }
                                if (rowId > jo["tables"][arg[0].Trim()].Count)
                                    pph.value = null;
                                else
                                    pph.value = (string)jo["tables"][arg[0].Trim()][rowId - 1][arg[1]];
                            }
                        }


                        // A fresh placement object takes the recorded one's place, so characters
                        // read later cannot change it; the next '{' creates another one in any
                        // case.
                        pph = new PropertyPlacement();

                    }

                }
                // Applying the placements in reverse keeps earlier indices valid. In 'x{a}y{b}',
                // {b} is replaced first, so {a} still sits at indices 1 to 3.
                placements.Reverse();
                foreach (var placement in placements)
                {

                    string val = placement.value == null ? "" : placement.value;
                    // A placeholder inside one node is replaced in place: the span from cFrom to
                    // cTo is cut out and the value is inserted there.
                    if (placement.via.Count == 1)
                    {
                        var tph = placement.via[0];
                        tph.Value = tph.Value.Remove(placement.cFrom, placement.cTo - placement.cFrom + 1);
                        tph.Value = tph.Value.Insert(placement.cFrom, val);
                    }
                    else
                    {
                        // For a placeholder spread over several nodes, the last node loses
                        // everything up to '}' and is removed if nothing is left. The nodes in
                        // between are removed, and the first node is cut at '{' with the value
                        // appended.
                        var tph = placement.via[placement.via.Count - 1];
                        tph.Value = tph.Value.Remove(0, placement.cTo + 1);
                        if (string.IsNullOrEmpty(tph.Value))
                            tph.Remove();

                        for (int ph = placement.via.Count - 2; ph > 0; --ph)
                            placement.via[ph].Remove();

                        tph = placement.via[0];
                        tph.Value = tph.Value.Remove(placement.cFrom) + val;
                    }
                }
            }



            {
                // The filled workbook is saved into a new stream, which is left at its end; the
                // callers rewind it.
                var memStream = new MemoryStream();
                doc.Save(memStream, SaveOptions.DisableFormatting); // Beware, there may be additional control column if select Formatting.Indented.
                return memStream;
            }
        }

        /// <summary>
        /// Fills a WordprocessingML document in place: properties, repeating table rows,
        /// placeholder text, then pictures and barcodes. DownloadWordHtml relies on doc being
        /// changed in place so it can render the filled content.
        /// </summary>
        private Stream WordDownload(XDocument doc, JsonObject jo)
        {
            var w = doc.Root.GetNamespaceOfPrefix("w");
            var wx = doc.Root.GetNamespaceOfPrefix("wx");
            var o = doc.Root.GetNamespaceOfPrefix("o");
            var v = doc.Root.GetNamespaceOfPrefix("v");


            // As in ExcelDownload, a property is written only when its key is present, and any
            // exception quietly ends this step.
            var docproperties = doc.Root.Element(o + "DocumentProperties");
            try
            {
                if (jo["document"].HasProperty("title"))
                    docproperties.Element(o + "Title").Value = (string)jo["document"]["title"];

                if (jo["document"].HasProperty("subject"))
                    docproperties.Element(o + "Subject").Value = (string)jo["document"]["subject"];

                if (jo["document"].HasProperty("author"))
                    docproperties.Element(o + "Author").Value = (string)jo["document"]["author"];

                if (jo["document"].HasProperty("lastAuthor"))
                    docproperties.Element(o + "LastAuthor").Value = (string)jo["document"]["lastAuthor"];

                if (jo["document"].HasProperty("keywords"))
                    docproperties.Element(o + "Keywords").Value = (string)jo["document"]["keywords"];

                if (jo["document"].HasProperty("description"))
                    docproperties.Element(o + "Description").Value = (string)jo["document"]["description"];

                if (jo["document"].HasProperty("company"))
                    docproperties.Element(o + "Company").Value = (string)jo["document"]["company"];

                if (jo["document"].HasProperty("created"))
                    docproperties.Element(o + "Created").Value = DateTime.Parse((string)jo["document"]["created"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastSaved"))
                    docproperties.Element(o + "LastSaved").Value = DateTime.Parse((string)jo["document"]["lastSaved"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastPrinted"))
                    docproperties.Element(o + "LastPrinted").Value = DateTime.Parse((string)jo["document"]["lastPrinted"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");
            }
            catch { }

            // First pass, as in ExcelDownload but over paragraph runs. For each collected
            // character, arr_t keeps the w:t element and arr_t_ci keeps the index within its text.
            var xTables = new Dictionary<string, XTable>();
            foreach (var p in doc.Root.Element(w + "body").Descendants(w + "p"))
            {
                List<XElement> arr_t = null;
                List<int> arr_t_ci = null;
                StringBuilder sb = null;

                foreach (var r in p.Elements(w + "r"))
                {
                    var t = r.Element(w + "t");
                    if (t == null) continue;


                    string text = t.Value;
                    for (int i = 0; i < text.Length; ++i)
                    {
                        char c = text[i];
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            arr_t = new List<XElement>();
                            arr_t_ci = new List<int>();
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            sb.Append(c);
                            arr_t.Add(t);
                            arr_t_ci.Add(i);
                            continue;
                        }

                        string[] arg = sb.ToString().Split('|');
                        if (arg.Length != 3)
                        {
                            sb = null;
                            continue;
                        }
                        string mode = arg[0].Trim();
                        string @field = arg[1].Trim();
                        string rowID = arg[2].Trim();

                        if (!xTables.ContainsKey(mode))
                            xTables.Add(mode, new XTable());
                        if (rowID.ToLower() != "x")
                        {
                            int i1 = 0;
                            if (!int.TryParse(rowID, out i1) || i1 < 1)
                            {
                                sb = null;
                                arr_t = null;
                                continue;
                            }
                            xTables[mode].rowIdFrom = Math.Max(xTables[mode].rowIdFrom, i1);
                        }
                        else
                        {
                            var row = xTables[mode].rowFrom;

                            // The offset of the marker in the collected text selects the w:t
                            // element and the index that holds the 'x'.
                            int index = sb.ToString().LastIndexOf("x", StringComparison.OrdinalIgnoreCase);
                            var cl = new XCell();
                            cl.field = @field;
                            cl.t = arr_t[index];
                            // Only paragraphs sitting directly in a table cell qualify: the parent
                            // of w:t is a run, its parent is a paragraph, and that paragraph's
                            // parent must be a w:tc, or the marker is ignored. The row is taken as
                            // the cell's parent.
                            cl.tr = (XElement)cl.t.Parent.Parent.Parent;
                            if (cl.tr.Name != w + "tc") //failed to get tr
                            {
                                sb = null;
                                continue;
                            }
                            else
                                cl.tr = (XElement)cl.tr.Parent;
                            cl.tci = arr_t_ci[index];
                            cl.tcl = 1;
                            row.xCells.Add(cl);

                        }

                        sb = null;
                    }

                }
            }



            // Second pass: works out the block of rows to repeat. It starts from the rows holding
            // x markers and adds rows whose cells continue a vertical merge started in one of
            // those cells. The block is then every row between the first and the last of these.
            foreach (var table in xTables)
            {
                var trs = new List<XElement>();
                string mode = table.Key.Trim();
                var xTable = table.Value;


                var row = xTable.rowFrom;
                foreach (var cell in row.xCells)
                {
                    trs.Add(cell.tr);

                    // A cell is checked for a vertical merge only if it has a w:tcPr.
                    // WordFindVMergeCells returns the cells below that continue the merge, and
                    // their rows join the block.
                    var tc = cell.t.Parent.Parent.Parent;
                    if (tc.Name != w + "tc") //failed to get tc
                        continue;

                    XElement trg = tc.Parent;
                    XElement tg = tc.Element(w + "tcPr");
                    if (tg == null) //vmerging tests is not supported, maybe not exists
                        continue;

                    var vmergedCells = WordFindVMergeCells(tc, w);
                    for (int i = 0; i < vmergedCells.Length; ++i)
                    {
                        var vmergeCell = vmergedCells[i];
                        // Rows are compared with CompareDocumentOrder equal to 0, which means the
                        // same node, so each row is added only once.
                        if (trs.FindIndex(e => XNode.CompareDocumentOrder(e, vmergeCell.Parent) == 0) < 0)
                            trs.Add(vmergeCell.Parent);
                    }

                }

                if (trs.Count < 1)
                    continue;

                // The block is taken from the table that holds the first collected row.
                XElement tbl = trs[0].Parent;




                // first is the earliest marked row in document order and last is the latest one.
                // They are found by scanning the rows forwards, then backwards after Reverse.
                var allTrs = new List<XElement>(tbl.Elements(w + "tr"));

                XElement first = null;
                foreach (var tr in allTrs)
                {
                    if (trs.FindIndex(e => XNode.CompareDocumentOrder(e, tr) == 0) < 0)
                        continue;
                    first = tr;
                    break;
                }

                XElement last = null;
                allTrs.Reverse();
                foreach (var tr in allTrs)
                {
                    if (trs.FindIndex(e => XNode.CompareDocumentOrder(e, tr) == 0) < 0)
                        continue;
                    last = tr;
                    break;
                }

                // allTrs is still reversed here, so the walk begins at last and stops after first.
                // repeating therefore holds the block from its last row to its first: for marked
                // rows r2 and r4 it holds r4, r3, r2.
                bool isRangeElement = false;
                foreach (var tr in allTrs)
                {
                    if (XNode.CompareDocumentOrder(tr, last) == 0)
                        isRangeElement = true;

                    if (isRangeElement)
                        xTable.repeating.Add(tr);

                    if (XNode.CompareDocumentOrder(tr, first) == 0)
                        break;
                }

            }



            // Third pass: numbers the markers and copies the block for each extra data item.
            foreach (var table in xTables)
            {
                string mode = table.Key.Trim();
                var xTable = table.Value;


                var row = xTable.rowFrom;
                if (row.xCells.Count < 1) continue; //no template row

                if (!jo["tables"].HasProperty(mode) || !(jo["tables"][mode].Count > xTable.rowIdFrom))
                    continue; // no data, and the template is not a repeating row

                // For each item from the last down to rowIdFrom, the markers get the item's
                // 1-based number, and while above rowIdFrom the block is copied in after its last
                // row. Because repeating runs from last to first, the copy comes out in document
                // order: copies of r4, r3 and r2 inserted after r4 give r4, r2', r3', r4'. Later
                // steps insert closer to the original, so the numbers rise going down.
                int ri1_ref = jo["tables"][mode].Count - 1;
                for (int ri = ri1_ref; ri >= xTable.rowIdFrom; --ri)
                {
                    foreach (var cell in row.xCells)
                    {
                        var rid = (ri + 1).ToString();
                        cell.t.Value = cell.t.Value.Remove(cell.tci, cell.tcl).Insert(cell.tci, rid);
                        cell.tcl = rid.Length;
                    }

                    if (ri > xTable.rowIdFrom && xTable.repeating.Count > 0)
                    {
                        var refElement = xTable.repeating.First();
                        foreach (var tr in xTable.repeating)
                        {
                            refElement.AddAfterSelf(tr);
                        }
                    }



                }

            }

            //field replacement
            foreach (var p in doc.Root.Element(w + "body").Descendants(w + "p"))
            {
                // Fourth pass: the placements record the w:r elements that hold '{' and '}' rather
                // than text nodes.
                var placements = new List<PropertyPlacement>();
                PropertyPlacement pph = null;

                StringBuilder sb = null;
                foreach (var r in p.Elements(w + "r"))
                {
                    var t = r.Element(w + "t");
                    if (t == null) continue;
                    string text = t.Value;
                    for (int i = 0; i < text.Length; ++i)
                    {
                        char c = text[i];
                        if (c == '{')
                        {
                            sb = new StringBuilder();
                            pph = new PropertyPlacement();
                            pph.rFrom = r;
                            pph.cFrom = i;
                            continue;
                        }
                        if (sb == null) continue;
                        if (c != '}')
                        {
                            sb.Append(c);
                            continue;
                        }

                        var pl = sb.ToString();
                        sb = null;

                        pph.rTo = r;
                        pph.cTo = i;
                        pph.value = null;
                        placements.Add(pph);

                        // Value lookup as in ExcelDownload: plain, grouped and numbered table
                        // placeholders, each leaving null when nothing is found.
                        string[] arg = pl.Split('|');
                        if (arg.Length == 1)// => properties: a
                        {
                            string a = arg[0].Trim();
                            if (!jo["properties"].HasProperty(a))
                                continue;
                            pph.value = (string)jo["properties"][a.Trim()];
                        }
                        else if (arg.Length == 2)// => properties: a.b
                        {
                            string a = arg[0].Trim(), b = arg[1].Trim();
                            if (!jo["properties"].HasProperty(a)) continue;
                            if (!jo["properties"][a].HasProperty(b)) continue;
                            pph.value = (string)jo["properties"][a][b];
                        }
                        else if (arg.Length == 3)// => tables: a, b, row
                        {
                            if (!xTables.ContainsKey(arg[0].Trim()))
                                xTables.Add(arg[0].Trim(), new XTable());
                            if (arg[2].Trim() != "x") //Repetitive Rows
                            {
                                int rowId = 0;
                                if (!int.TryParse(arg[2].Trim(), out rowId) || rowId < 1)
                                {
                                    continue;
                                }
                                if (rowId > jo["tables"][arg[0].Trim()].Count)
                                    pph.value = null;
                                else
                                    pph.value = (string)jo["tables"][arg[0].Trim()][rowId - 1][arg[1]];
                            }
                        }
                    }

                }
                // Applying in reverse, as in ExcelDownload, keeps the indices within a run valid.
                placements.Reverse();
                foreach (var placement in placements)
                {

                    string val = placement.value == null ? "" : placement.value;
                    // A placeholder inside a single run is replaced within that run's w:t.
                    if (placement.rFrom == placement.rTo)
                    {
                        var tph = placement.rFrom.Element(w + "t");
                        tph.Value = tph.Value.Remove(placement.cFrom, placement.cTo - placement.cFrom + 1);
                        tph.Value = tph.Value.Insert(placement.cFrom, val);
                    }
                    else
                    {
                        // For a placeholder spread over several runs, the closing run keeps only
                        // the text after '}', and its w:t is removed if empty. Every sibling node
                        // between the two runs is removed, and the opening run is cut at '{' with
                        // the value appended, so the value takes the opening run's formatting.
                        var tph = placement.rTo.Element(w + "t");
                        tph.Value = tph.Value.Remove(0, placement.cTo + 1);
                        if (string.IsNullOrEmpty(tph.Value))
                            tph.Remove();

                        var node = placement.rTo.PreviousNode;
                        while (node != null && node != placement.rFrom)
                        {
                            var oldnode = node;
                            node = node.PreviousNode;
                            oldnode.Remove();
                        }

                        tph = placement.rFrom.Element(w + "t");
                        tph.Value = tph.Value.Remove(placement.cFrom) + val;
                    }
                }
            }


            // Fifth pass: pictures are renamed as in DetailWord, and those whose o:title holds a
            // placeholder are filled.
            int pictArrayList = 0;
            foreach (var pict in doc.Descendants(w + "pict"))
            {
                var imagedata1 = pict.Element(w + "binData");
                if (imagedata1 == null) continue;



                string newImageName = string.Format("wordml://0300000{0}.png", pictArrayList);

                pict.Element(w + "binData").Attribute(w + "name").Value = newImageName;
                pict.Element(v + "shape").Element(v + "imagedata").Attribute("src").Value = newImageName;

                pictArrayList++;






                var ss = ((string)pict.Element(v + "shape").Element(v + "imagedata").Attribute(o + "title") ?? "").Trim();

                // Here a two-character title '{}' passes the check and yields an empty parameter
                // name.
                if (ss.Length < 2 || !ss.StartsWith("{") || !ss.EndsWith("}"))
                    continue;

                var arg = ss.Substring(1, ss.Length - 2).Split('$');
                var param = arg[0];
                var mode = "PICTURE";
                string b64data = "";
                double width = 0.0;
                double height = 0.0;

                // The box width and height come from the shape style through SplitNumber; a
                // dimension that is missing, or has no leading digits, stays 0.
                var style = pict.Element(v + "shape").Attribute("style");
                var fp1 = style.Value.Split(';');
                foreach (var s in fp1)
                {
                    var fp = s.Split(':');
                    if (fp.Length < 2) continue;
                    string numberSuffix;
                    switch (fp[0])
                    {
                        case "width":
                            SplitNumber(fp[1], out width, out numberSuffix);
                            break;
                        case "height":
                            SplitNumber(fp[1], out height, out numberSuffix);
                            break;
                    }
                }

                if (arg.Length > 1)
                    mode = arg[1];

                switch (mode) //Picture UI;Barcode/Bar code/Bc UI
                {
                    case "":
                    case "PIC":
                    case "PICTURE":
                        // A picture that is absent from jo.pictures keeps the template's image
                        // data.
                        if (!jo["pictures"].HasProperty(param))
                            continue;

                        var jpic = (JsonObject)jo["pictures"][param];
                        // maintainAspectRatio must be present and hold a boolean. binData may be
                        // base64 or a file path, which PossiblePathToBase64 converts. Spaces are
                        // turned back into '+' because form decoding turned '+' into spaces, and
                        // base64 uses '+'.
                        bool maintainAspectRatio = (bool)jpic["maintainAspectRatio"];
                        b64data = PossiblePathToBase64((string)jpic["binData"]);
                        b64data = b64data.Replace(' ', '+');

                        if (!maintainAspectRatio)
                            break;

                        // The image is decoded only to read its pixel size. If the data is not a
                        // valid image, the style is left as it is, but the data is still written
                        // below.
                        SizeF ClipSize;
                        try
                        {
                            using (var ms = new MemoryStream(Convert.FromBase64String(b64data)))
                            {
                                using (var img = Image.FromStream(ms))
                                    ClipSize = img.Size;
                            }
                        }
                        catch
                        {
                            break;
                        }


                        string s1 = "";
                        // The shape is shrunk to fit the image's proportions inside the template
                        // box. For a 200 by 200 box and a 400x100 image, 1 > 0.25, so height
                        // becomes 200*100/400 = 50 and width stays 200. When either box dimension
                        // is 0, s1 stays empty and the style attribute is emptied.
                        if (height > 0 && width > 0)
                        {
                            if (height / width > ClipSize.Height / ClipSize.Width)
                                height = width * ClipSize.Height / ClipSize.Width;
                            else
                                width = height * ClipSize.Width / ClipSize.Height;

                            // The style is rebuilt from its 'key:value' pairs, with width and
                            // height renumbered by ReplaceNumber. Pairs without ':' are dropped,
                            // and each kept pair ends with ';'.
                            var fp1_2 = style.Value.Split(';');
                            for (var i = 0; i < fp1_2.Length; ++i)
                            {
                                var s2 = fp1_2[i];
                                var fp = s2.Split(':');
                                if (fp.Length < 2) continue;
                                switch (fp[0])
                                {
                                    case "width":
                                        ReplaceNumber(ref fp[1], width);
                                        break;
                                    case "height":
                                        ReplaceNumber(ref fp[1], height);
                                        break;
                                }
                                s1 += fp[0] + ":" + fp[1] + ";";
                            }
                        }
                        style.Value = s1;
                        break;
                    case "条码":
                    case "条形码":
                    case "BARCODE":
                    case "BAR CODE":
                    case "BC":
                        // A barcode takes its text from jo.properties. If the property is missing,
                        // or drawing the barcode fails, the picture's data is emptied.
                        if (!jo["properties"].HasProperty(param))
                        {
                            imagedata1.Value = "";
                            continue;
                        }

                        try
                        {
                            // The image from Code128.GetCodeImage is saved as PNG and
                            // base64-encoded into b64data, and both the image and the stream are
                            // disposed.
                            using (var cb = Code128.GetCodeImage((string)jo["properties"][param], 200, Code128.Encode.Code128A))
                            {
                                using (var ms = new MemoryStream())
                                {
                                    cb.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                    b64data = Convert.ToBase64String(ms.ToArray());
                                }
                            }
                        }
                        catch
                        {
                            imagedata1.Value = "";
                            continue;
                        }

                        break;
                    // A mode with no case here leaves the picture untouched.
                    default:
                        continue;
                }

                // Only the PICTURE and barcode modes reach this point, and b64data replaces the
                // binData content.
                imagedata1.Value = b64data;
            }

            {
                // The filled document is saved into a new stream, which is left at its end; the
                // callers rewind it.
                var memStream = new MemoryStream();
                doc.Save(memStream, SaveOptions.DisableFormatting); // Beware, there may be additional control column if select Formatting.Indented.
                return memStream;
            }
        }

        /// <summary>
        /// Builds one output document from copies of the template, one per JSON object, each filled
        /// separately. Their bodies are chained one after another as sections.
        /// </summary>
        private Stream WordDownloadMult(XDocument doc0, List<JsonObject> listjo)
        {
            // copyDoc is a deep copy of the template with its body removed. It keeps the other
            // root children, such as styles, and receives the filled bodies.
            var copyDoc = new XDocument(doc0);


            var w = doc0.Root.GetNamespaceOfPrefix("w");
            var wx = doc0.Root.GetNamespaceOfPrefix("wx");
            var o = doc0.Root.GetNamespaceOfPrefix("o");
            var v = doc0.Root.GetNamespaceOfPrefix("v");

            //选取输出doc的o
            var docproperties = copyDoc.Root.Element(o + "DocumentProperties");

            copyDoc.Root.Element(w + "body").Remove();
            //选取第一个json数据做o                    
            try
            {
                // Document properties come from the first object only. An empty list throws here,
                // the exception is swallowed, and the loop below adds no body at all.
                var jo = listjo[0];

                if (jo["document"].HasProperty("title"))
                    docproperties.Element(o + "Title").Value = (string)jo["document"]["title"];

                if (jo["document"].HasProperty("subject"))
                    docproperties.Element(o + "Subject").Value = (string)jo["document"]["subject"];

                if (jo["document"].HasProperty("author"))
                    docproperties.Element(o + "Author").Value = (string)jo["document"]["author"];

                if (jo["document"].HasProperty("lastAuthor"))
                    docproperties.Element(o + "LastAuthor").Value = (string)jo["document"]["lastAuthor"];

                if (jo["document"].HasProperty("keywords"))
                    docproperties.Element(o + "Keywords").Value = (string)jo["document"]["keywords"];

                if (jo["document"].HasProperty("description"))
                    docproperties.Element(o + "Description").Value = (string)jo["document"]["description"];

                if (jo["document"].HasProperty("company"))
                    docproperties.Element(o + "Company").Value = (string)jo["document"]["company"];

                if (jo["document"].HasProperty("created"))
                    docproperties.Element(o + "Created").Value = DateTime.Parse((string)jo["document"]["created"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastSaved"))
                    docproperties.Element(o + "LastSaved").Value = DateTime.Parse((string)jo["document"]["lastSaved"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

                if (jo["document"].HasProperty("lastPrinted"))
                    docproperties.Element(o + "LastPrinted").Value = DateTime.Parse((string)jo["document"]["lastPrinted"]).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");
            }
            catch
            { }


            for (int jarIdx = 0; jarIdx < listjo.Count; jarIdx++)
            {
                var jo = listjo[jarIdx];
                // Each pass fills its own deep copy of the unchanged template, so markers and
                // renamed pictures from one copy do not carry into the next.
                var doc = new XDocument(doc0);

                var xTables = new Dictionary<string, XTable>();
                // The same x-marker scan as in WordDownload; only markers in paragraphs directly
                // inside table cells are recorded.
                foreach (var p in doc.Root.Element(w + "body").Descendants(w + "p"))
                {
                    List<XElement> arr_t = null;
                    List<int> arr_t_ci = null;
                    StringBuilder sb = null;

                    foreach (var r in p.Elements(w + "r"))
                    {
                        var t = r.Element(w + "t");
                        if (t == null) continue;


                        string text = t.Value;
                        for (int i = 0; i < text.Length; ++i)
                        {
                            char c = text[i];
                            if (c == '{')
                            {
                                sb = new StringBuilder();
                                arr_t = new List<XElement>();
                                arr_t_ci = new List<int>();
                                continue;
                            }
                            if (sb == null) continue;
                            if (c != '}')
                            {
                                sb.Append(c);
                                arr_t.Add(t);
                                arr_t_ci.Add(i);
                                continue;
                            }

                            string[] arg = sb.ToString().Split('|');
                            if (arg.Length != 3)
                            {
                                sb = null;
                                continue;
                            }
                            string mode = arg[0].Trim();
                            string @field = arg[1].Trim();
                            string rowID = arg[2].Trim();

                            if (!xTables.ContainsKey(mode))
                                xTables.Add(mode, new XTable());
                            if (rowID.ToLower() != "x")
                            {
                                int i1 = 0;
                                if (!int.TryParse(rowID, out i1) || i1 < 1)
                                {
                                    sb = null;
                                    arr_t = null;
                                    continue;
                                }
                                xTables[mode].rowIdFrom = Math.Max(xTables[mode].rowIdFrom, i1);
                            }
                            else
                            {
                                var row = xTables[mode].rowFrom;

                                int index = sb.ToString().LastIndexOf("x", StringComparison.OrdinalIgnoreCase);
                                var cl = new XCell();
                                cl.field = @field;
                                cl.t = arr_t[index];
                                cl.tr = (XElement)cl.t.Parent.Parent.Parent;
                                if (cl.tr.Name != w + "tc") //failed to get tr
                                {
                                    sb = null;
                                    continue;
                                }
                                else
                                    cl.tr = (XElement)cl.tr.Parent;
                                cl.tci = arr_t_ci[index];
                                cl.tcl = 1;
                                row.xCells.Add(cl);

                            }

                            sb = null;
                        }

                    }
                }



                // Each x-marked row is repeated on its own, as in ExcelDownload. Unlike in
                // WordDownload, vertically merged rows are not gathered into a block.
                foreach (var table in xTables)
                {
                    string mode = table.Key.Trim();
                    var xTable = table.Value;


                    var row = xTable.rowFrom;
                    if (row == null) continue; //no template row

                    if (!jo["tables"].HasProperty(mode) || !(jo["tables"][mode].Count > xTable.rowIdFrom))
                        continue; // no data, and the template is not a repeating row

                    var trs = new List<XElement>();
                    foreach (var cell in row.xCells)
                    {
                        if (!trs.Contains(cell.tr))
                            trs.Add(cell.tr);
                    }


                    // With 3 items and rowIdFrom 0, the markers read 3, 2 and 1 in turn, and each
                    // copy lands right after the original, so the rows read 1, 2, 3.
                    for (int ri = jo["tables"][mode].Count - 1; ri >= xTable.rowIdFrom; --ri)
                    {
                        foreach (var cell in row.xCells)
                        {
                            var rid = (ri + 1).ToString();
                            cell.t.Value = cell.t.Value.Remove(cell.tci, cell.tcl).Insert(cell.tci, rid);
                            cell.tcl = rid.Length;
                        }

                        if (ri != xTable.rowIdFrom)
                        {
                            foreach (var tr in trs)
                            {
                                tr.AddAfterSelf(tr);
                            }
                        }
                    }

                }


                //field replacement
                //main body
                foreach (var p in doc.Root.Element(w + "body").Descendants(w + "p"))
                {
                    // Placeholder replacement works as in WordDownload's fourth pass, using this
                    // copy's jo.
                    var placements = new List<PropertyPlacement>();
                    PropertyPlacement pph = null;

                    StringBuilder sb = null;
                    foreach (var r in p.Elements(w + "r"))
                    {
                        var t = r.Element(w + "t");
                        if (t == null) continue;
                        string text = t.Value;
                        for (int i = 0; i < text.Length; ++i)
                        {
                            char c = text[i];
                            if (c == '{')
                            {
                                sb = new StringBuilder();
                                pph = new PropertyPlacement();
                                pph.rFrom = r;
                                pph.cFrom = i;
                                continue;
                            }
                            if (sb == null) continue;
                            if (c != '}')
                            {
                                sb.Append(c);
                                continue;
                            }

                            var pl = sb.ToString();
                            sb = null;

                            pph.rTo = r;
                            pph.cTo = i;
                            pph.value = null;
                            placements.Add(pph);

                            string[] arg = pl.Split('|');
                            if (arg.Length == 1)// => properties: a
                            {
                                string a = arg[0].Trim();
                                if (!jo["properties"].HasProperty(a))
                                    continue;
                                pph.value = (string)jo["properties"][a.Trim()];
                            }
                            else if (arg.Length == 2)// => properties: a.b
                            {
                                string a = arg[0].Trim(), b = arg[1].Trim();
                                if (!jo["properties"].HasProperty(a)) continue;
                                if (!jo["properties"][a].HasProperty(b)) continue;
                                pph.value = (string)jo["properties"][a][b];
                            }
                            else if (arg.Length == 3)// => tables: a, b, row
                            {
                                if (!xTables.ContainsKey(arg[0].Trim()))
                                    xTables.Add(arg[0].Trim(), new XTable());
                                if (arg[2].Trim() != "x") //Repetitive Rows
                                {
                                    int rowId = 0;
                                    if (!int.TryParse(arg[2].Trim(), out rowId) || rowId < 1)
                                    {
                                        continue;
                                    }
                                    if (rowId > jo["tables"][arg[0].Trim()].Count)
                                        pph.value = null;
                                    else
                                        pph.value = (string)jo["tables"][arg[0].Trim()][rowId - 1][arg[1]];
                                }
                            }
                        }

                    }
                    placements.Reverse();
                    foreach (var placement in placements)
                    {

                        string val = placement.value == null ? "" : placement.value;
                        if (placement.rFrom == placement.rTo)
                        {
                            var tph = placement.rFrom.Element(w + "t");
                            tph.Value = tph.Value.Remove(placement.cFrom, placement.cTo - placement.cFrom + 1);
                            tph.Value = tph.Value.Insert(placement.cFrom, val);
                        }
                        else
                        {
                            var tph = placement.rTo.Element(w + "t");
                            tph.Value = tph.Value.Remove(0, placement.cTo + 1);
                            if (string.IsNullOrEmpty(tph.Value))
                                tph.Remove();

                            var node = placement.rTo.PreviousNode;
                            while (node != null && node != placement.rFrom)
                            {
                                var oldnode = node;
                                node = node.PreviousNode;
                                oldnode.Remove();
                            }

                            tph = placement.rFrom.Element(w + "t");
                            tph.Value = tph.Value.Remove(placement.cFrom) + val;
                        }
                    }
                }

                int pictArrayList = 0;
                foreach (var pict in doc.Descendants(w + "pict"))
                {
                    var imagedata1 = pict.Element(w + "binData");
                    if (imagedata1 == null) continue;



                    // The name combines the copy index with the picture counter to tell the copies
                    // apart; copy 1's first picture gets the digits '10'.
                    string newImageName = string.Format("wordml://0300000{0}{1}.png", jarIdx, pictArrayList);

                    pict.Element(w + "binData").Attribute(w + "name").Value = newImageName;
                    pict.Element(v + "shape").Element(v + "imagedata").Attribute("src").Value = newImageName;

                    pictArrayList++;






                    var ss = ((string)pict.Element(v + "shape").Element(v + "imagedata").Attribute(o + "title") ?? "").Trim();

                    // As in WordDownload, a two-character title '{}' is accepted and gives an
                    // empty parameter name.
                    if (ss.Length < 2 || !ss.StartsWith("{") || !ss.EndsWith("}"))
                        continue;

                    var arg = ss.Substring(1, ss.Length - 2).Split('$');
                    var param = arg[0];
                    var mode = "PICTURE";
                    string b64data = "";
                    double width = 0.0;
                    double height = 0.0;

                    var style = pict.Element(v + "shape").Attribute("style");
                    var fp1 = style.Value.Split(';');
                    foreach (var s in fp1)
                    {
                        var fp = s.Split(':');
                        if (fp.Length < 2) continue;
                        string numberSuffix;
                        switch (fp[0])
                        {
                            case "width":
                                SplitNumber(fp[1], out width, out numberSuffix);
                                break;
                            case "height":
                                SplitNumber(fp[1], out height, out numberSuffix);
                                break;
                        }
                    }

                    if (arg.Length > 1)
                        mode = arg[1];

                    switch (mode) //Picture UI;Barcode/Bar code/Bc UI
                    {
                        case "":
                        case "PIC":
                        case "PICTURE":
                            // The picture and barcode handling below matches WordDownload and
                            // reads the current copy's jo.
                            if (!jo["pictures"].HasProperty(param))
                                continue;

                            var jpic = (JsonObject)jo["pictures"][param];
                            bool maintainAspectRatio = (bool)jpic["maintainAspectRatio"];
                            b64data = PossiblePathToBase64((string)jpic["binData"]);
                            b64data = b64data.Replace(' ', '+');

                            if (!maintainAspectRatio)
                                break;

                            SizeF ClipSize;
                            try
                            {
                                using (var ms = new MemoryStream(Convert.FromBase64String(b64data)))
                                {
                                    using (var img = Image.FromStream(ms))
                                        ClipSize = img.Size;
                                }
                            }
                            catch
                            {
                                break;
                            }


                            string s1 = "";
                            if (height > 0 && width > 0)
                            {
                                if (height / width > ClipSize.Height / ClipSize.Width)
                                    height = width * ClipSize.Height / ClipSize.Width;
                                else
                                    width = height * ClipSize.Width / ClipSize.Height;

                                var fp1_2 = style.Value.Split(';');
                                for (var i = 0; i < fp1_2.Length; ++i)
                                {
                                    var s2 = fp1_2[i];
                                    var fp = s2.Split(':');
                                    if (fp.Length < 2) continue;
                                    switch (fp[0])
                                    {
                                        case "width":
                                            ReplaceNumber(ref fp[1], width);
                                            break;
                                        case "height":
                                            ReplaceNumber(ref fp[1], height);
                                            break;
                                    }
                                    s1 += fp[0] + ":" + fp[1] + ";";
                                }
                            }
                            style.Value = s1;
                            break;
                        case "条码":
                        case "条形码":
                        case "BARCODE":
                        case "BAR CODE":
                        case "BC":
                            if (!jo["properties"].HasProperty(param))
                            {
                                imagedata1.Value = "";
                                continue;
                            }

                            try
                            {
                                using (var cb = Code128.GetCodeImage((string)jo["properties"][param], 200, Code128.Encode.Code128A))
                                {
                                    using (var ms = new MemoryStream())
                                    {
                                        cb.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                        b64data = Convert.ToBase64String(ms.ToArray());
                                    }
                                }
                            }
                            catch
                            {
                                imagedata1.Value = "";
                                continue;
                            }

                            break;
                        default:
                            continue;
                    }

                    imagedata1.Value = b64data;
                }
                
                // The first filled body is moved into copyDoc whole.
                var copyBody = copyDoc.Root.Element(w + "body");
                if (copyBody == null)
                    copyDoc.Root.Add(doc.Root.Element(w + "body"));
                else
                {
                    // The copy before ends its section in a paragraph of its own, so the body keeps one closing sectPr.
                    var sectPr = copyBody.Element(w + "sectPr");
                    if (sectPr != null)
                        sectPr.ReplaceWith(new XElement(w + "p", new XElement(w + "pPr", sectPr)));
                    // Each later body adds its children, ending with its own sectPr, which becomes
                    // the document's closing section.
                    copyBody.Add(doc.Root.Element(w + "body").Elements());
                }
            }


            {
                var memStream = new MemoryStream();
                copyDoc.Save(memStream, SaveOptions.DisableFormatting); // Beware, there may be additional control column if select Formatting.Indented.
                return memStream;
            }
        }

        /// <summary>
        /// Returns, in row order, the cells in the rows below that continue a vertical merge
        /// started at tc. The result is empty when tc has no w:tcPr, no w:vmerge, or a vmerge
        /// without a w:val attribute.
        /// </summary>
        private XElement[] WordFindVMergeCells(XElement tc, XNamespace w)
        {
            var list = new List<XElement>();
            var tcPr = tc.Element(w + "tcPr");
            if (tcPr == null) return list.ToArray();

            XElement vmerge = tcPr.Element(w + "vmerge");
            if (vmerge == null) return list.ToArray();

            if (vmerge.Attribute(w + "val") == null) return list.ToArray();

            // tci is the zero-based grid column of tc: each earlier cell adds its gridSpan, or 1
            // if it has none. After cells spanning 2 and 1, tci is 3.
            var tr = tc.Parent;
            int tci = 0;
            foreach (var itc in tr.Elements(w + "tc"))
            {
                if (itc == tc)
                    break;
                XElement itcPr = itc.Element(w + "tcPr");
                if (itcPr == null)
                { ++tci; continue; }
                XElement tcSpan = itcPr.Element(w + "gridSpan");
                if (tcSpan == null)
                { ++tci; continue; }
                XAttribute val = tcSpan.Attribute(w + "val");
                if (val == null)
                { ++tci; continue; }
                tci += (int)val;
            }

            //grab tr s
            //grab tc s
            foreach (var itr in tr.ElementsAfterSelf(w + "tr"))
            {
                int itci = 0;
                XElement itc = null;
                foreach (var ctc in itr.Elements(w + "tc"))
                {
                    // Going past the column means a spanning cell covers it, so this row has no
                    // cell that continues the merge.
                    if (itci > tci)
                        break;
                    XElement itcPr = ctc.Element(w + "tcPr");
                    // A cell without tcPr counts as one column and is not itself checked, even at
                    // the target column.
                    if (itcPr == null)
                    { ++itci; continue; }
                    if (itci == tci)
                    {
                        if (itcPr.Element(w + "vmerge") == null)
                            break;
                        if (itcPr.Element(w + "vmerge").Value == "restart")
                            break;

                        itc = ctc;
                        break;
                    }
                    XElement tcSpan = itcPr.Element(w + "gridSpan");
                    if (tcSpan == null)
                    { ++itci; continue; }
                    XAttribute val = tcSpan.Attribute(w + "val");
                    if (val == null)
                    { ++itci; continue; }
                    itci += (int)val;
                }

                if (itc == null)
                    break;

                list.Add(itc);
            }

            return list.ToArray();
        }


        /// <summary>
        /// Maps a template name to its .xml file in the template folder. Surrounding quotes are
        /// trimmed, and the resolved full path must still start with the folder path. A name such
        /// as '../other' that resolves outside it throws FileNotFoundException instead of being
        /// loaded.
        /// </summary>
        private static string TemplateFilePath(string template)
        {
            var baseDir = Path.GetFullPath(EnvironmentTool.ConfCenterCityInterface + "Conf/Peldavia_MapGISCitySvr_OfficeTemplate/");
            var fullPath = Path.GetFullPath(baseDir + template.Trim('"') + ".xml");
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new FileNotFoundException("Template not found.", template);
            return fullPath;
        }

        /// <summary>
        /// Turns an image path into base64 PNG data, or returns the input unchanged. Only strings
        /// containing '.' are tried as paths, since base64 text never contains a dot. Paths
        /// resolving outside RootPath, unreadable files and non-images all come back as given;
        /// blank input gives an empty string.
        /// </summary>
        private string PossiblePathToBase64(string possiblePath)
        {
            if (string.IsNullOrWhiteSpace(possiblePath)) return "";
            if (possiblePath.Contains('.'))
            {
                try
                {
                    var rootDir = Path.GetFullPath(EnvironmentTool.RootPath + Path.DirectorySeparatorChar);
                    if (!Path.GetFullPath(possiblePath).StartsWith(rootDir, StringComparison.OrdinalIgnoreCase))
                        return possiblePath;
                    using (var img = new Bitmap(possiblePath))
                    {
                        // The image is re-encoded as PNG whatever its file format. The stream is
                        // rewound and copied into a byte array for encoding.
                        System.IO.MemoryStream ms = new MemoryStream();
                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        byte[] arr = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(arr, 0, (int)ms.Length);
                        ms.Close();
                        return Convert.ToBase64String(arr);
                    }
                }
                catch
                { }
            }
            return possiblePath;
        }


        /// <summary>
        /// Returns only the leading number and discards the unit.
        /// </summary>
        private double SplitNumber(string numberWithSuffix)
        {
            double number;
            string suffix;
            SplitNumber(numberWithSuffix, out number, out suffix);
            return number;
        }

        private void SplitNumber(string numberWithSuffix, out double number, out string suffix)
        {
            number = 0.0;
            suffix = "";
            for (int i = 0; i < numberWithSuffix.Length; ++i)
            {
                if (!char.IsNumber(numberWithSuffix, i))
                {
                    if (i > 0)
                        number = double.Parse(numberWithSuffix.Substring(0, i));
                    if (i < numberWithSuffix.Length)
                        suffix = numberWithSuffix.Substring(i);
                    return;
                }

            }
            number = Convert.ToDouble(numberWithSuffix);
        }

        /// <summary>
        /// Converts the leading number with Convert.ToInt32, which rounds halves to the even
        /// integer.
        /// </summary>
        private int SplitNumberToInt32(string numberWithSuffix)
        {
            return Convert.ToInt32(SplitNumber(numberWithSuffix));
        }


        /// <summary>
        /// Replaces the leading digits with the number rounded to an integer and keeps the unit:
        /// '150pt' with 74.6 becomes '75pt'. A string made only of digits has no non-digit to stop
        /// at and is left unchanged.
        /// </summary>
        private void ReplaceNumber(ref string numberWithSuffix, double number)
        {
            for (int i = 0; i < numberWithSuffix.Length; ++i)
            {
                if (!char.IsNumber(numberWithSuffix, i))
                {
                    numberWithSuffix = ((int)Math.Round(number)).ToString() + numberWithSuffix.Substring(i);
                    return;
                }
            }
        }






        /// <summary>
        /// Fills the template as Download does but returns HTML. jo arrives already parsed, and for
        /// the Word route its htmlProperties key is also read.
        /// </summary>
        public Message DownloadHtml(string filename, string template, JsonObject jo)
        {
            var doc = XDocument.Load(TemplateFilePath(template));

            Stream relStr = null;

            string fileExt = "";
            switch (doc.Root.Name.LocalName.ToLower())
            {
                case "worddocument":
                    relStr = DownloadWordHtml(doc, jo);
                    fileExt = ".html";
                    break;
                case "workbook":
                    relStr = DownloadExcelHtml(doc, jo);
                    fileExt = ".html";
                    break;
                default:
                    break;
            }

            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent)
                 && (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0))
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(filename) + fileExt));

            // CreateStreamResponse wraps the HTML stream, which starts at position 0, with a UTF-8
            // HTML content type.
            return WebOperationContext.Current.CreateStreamResponse(relStr, "text/html; charset=utf-8");
        }

        public Stream DownloadExcelHtml(XDocument doc, JsonObject jo)
        {
            return null;
        }


        /// <summary>
        /// Renders a filled Word template as HTML. WordDownload fills doc in place and its returned
        /// stream is disposed at once, so only the changes to doc are kept before the body is
        /// walked.
        /// </summary>
        public Stream DownloadWordHtml(XDocument doc, JsonObject jo)
        {
            var relStr = WordDownload(doc, jo);
            relStr.Dispose();

            var w = doc.Root.GetNamespaceOfPrefix("w");
            var wx = doc.Root.GetNamespaceOfPrefix("wx");
            var o = doc.Root.GetNamespaceOfPrefix("o");
            var v = doc.Root.GetNamespaceOfPrefix("v");

            // The target page width in pixels is 1100 unless htmlProperties.pixelWidth is given;
            // it sets the scale from document units to pixels.
            int pixelWidth = 1100;
            if (jo["htmlProperties"].HasProperty("pixelWidth"))
                pixelWidth = (int)jo["htmlProperties"]["pixelWidth"];

            using (StringWriter sw = new StringWriter())
            {
                var writer = new HtmlTextWriter(sw);
                // A stack of StateBags carries inherited settings. Only the root bag is pushed,
                // and it holds the default font size used by HtmlAddWordStyle.
                var bagStack = new Stack<StateBag>();
                var root = new StateBag(true);
                bagStack.Push(root);

                var body = doc.Root.Element(w + "body");
                var styles = doc.Root.Element(w + "styles");
                double scale = 0.1;

                // The default font size is the w:sz of the first style whose type is paragraph;
                // the loop stops at that style even if it has no size.
                if (styles != null)
                {
                    foreach (var s in styles.Elements(w + "style"))
                    {
                        if (s.Attribute(w + "type").Value.ToLower() != "paragraph")
                            continue;

                        var rPr = s.Element(w + "rPr");
                        if (rPr != null)
                        {
                            var sz = rPr.Element(w + "sz");
                            if (sz != null)
                            {
                                var val = sz.Attribute(w + "val");
                                if (val != null)
                                    root.Add("fontSize", SplitNumber(val.Value));
                            }
                        }
                        break;
                    }
                }

                if (body != null)
                {
                    var sectPr = body.Element(w + "sectPr");
                    if (sectPr != null)
                    {
                        XAttribute _pgSz_w = sectPr.Element(w + "pgSz").Attribute(w + "w");
                        XAttribute _pgSz_h = sectPr.Element(w + "pgSz").Attribute(w + "h");
                        XAttribute _pgMar_top = sectPr.Element(w + "pgMar").Attribute(w + "top");
                        XAttribute _pgMar_right = sectPr.Element(w + "pgMar").Attribute(w + "right");
                        XAttribute _pgMar_bottom = sectPr.Element(w + "pgMar").Attribute(w + "bottom");
                        XAttribute _pgMar_left = sectPr.Element(w + "pgMar").Attribute(w + "left");
                        // scale is pixelWidth divided by the page width. A page 11906 wide at 1100
                        // pixels gives about 0.0924, so a margin of 1800 renders as 166px. Without
                        // a sectPr, scale stays 0.1.
                        scale = pixelWidth / SplitNumber(_pgSz_w.Value);
                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginRight, SplitPixel(_pgMar_right.Value, scale));
                        writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, SplitPixel(_pgMar_left.Value, scale));
                        writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");                        
                    }

                    // All body elements go inside one div that carries these margins.
                    writer.RenderBeginTag(HtmlTextWriterTag.Div);
                    foreach (var element in body.Elements())
                    {
                        HtmlWriteWordElement(writer, element, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    writer.RenderEndTag();
                }

                return new MemoryStream(Encoding.UTF8.GetBytes(sw.ToString()));
            }
        }


        /// <summary>
        /// Queues CSS for the next tag from a w:pPr or w:rPr. It must be called right before
        /// RenderBeginTag, which uses up the queued styles.
        /// </summary>
        private void HtmlAddWordStyle(HtmlTextWriter writer, XElement pr, int pixelWidth, double scale, Stack<StateBag> bagStack, XNamespace w, XNamespace wx, XNamespace o, XNamespace v)
        {

            var bag = bagStack.Peek();

            // The font size in pt is the Word size times scale times 7.5, rounded, and 21 is used
            // when no default size was found. With size 21 and scale 0.0924, 21*0.0924*7.5 is
            // about 14.6, so fs is '15pt'.
            string fs = ((int)Math.Round(((bag["fontSize"] == null) ? 21 : Convert.ToInt32(bag["fontSize"])) * scale * 7.5)) + "pt";
            string ff = "宋体";
            string ta = "left";
            bool bu = false;
            bool bb = false;
            bool bi = false;


            // For paragraph properties, bold, italic and underline are left to the runs, while
            // font and size are read from the pPr's own rPr.
            bool isPPr = pr != null && pr.Name.LocalName == "pPr";


            double spaceBefore = 0.0;
            double spaceAfter = 0.0;
            double firstLineIndentChars = 0.0;
            string firstLineIndentPixel = "";

            if (pr != null)
            {
                var jc = pr.Element(w + "jc");
                if (jc != null)
                {
                    XAttribute val = jc.Attribute(w + "val");
                    if (val != null)
                        ta = val.Value;
                }

                var spacing = pr.Element(w + "spacing");
                if (spacing != null)
                {
                    // before-lines and after-lines are taken as hundredths of a line, so 50
                    // becomes 0.5.
                    XAttribute val = spacing.Attribute(w + "before-lines");
                    if (val != null)
                    {
                        spaceBefore = SplitNumber(val.Value) / 100.0; //0.5 line only
                    }
                    val = spacing.Attribute(w + "after-lines");
                    if (val != null)
                    {
                        spaceAfter = SplitNumber(val.Value) / 100.0; //0.5 line only
                    }
                }

                var ind = pr.Element(w + "ind");
                if (ind != null)
                {
                    XAttribute val = ind.Attribute(w + "first-line-chars");
                    if (val != null)
                    {
                        // first-line-chars is also taken in hundredths, so 200 becomes 2
                        // characters.
                        firstLineIndentChars = SplitNumber(val.Value) / 100.0;
                    }


                    val = ind.Attribute(w + "first-line");
                    if (val != null)
                    {
                        firstLineIndentPixel = SplitPixel(val.Value, scale);
                    }
                }


                if (pr.Name.LocalName == "pPr")
                    pr = pr.Element(w + "rPr");

                if (pr != null)
                {
                    var fn = pr.Element(wx + "font");
                    if (fn != null)
                    {
                        XAttribute val = fn.Attribute(wx + "val");
                        if (val != null)
                            ff = val.Value;
                    }
                    var sz = pr.Element(w + "sz");
                    if (sz != null)
                    {
                        XAttribute val = sz.Attribute(w + "val");
                        if (val != null)
                            fs = ((int)Math.Round(SplitNumber(val.Value) * scale * 7.5)) + "pt";
                    }
                    var b = pr.Element(w + "b");
                    if (b != null)
                        bb = true;
                    var i = pr.Element(w + "i");
                    if (i != null)
                        bi = true;
                    var u = pr.Element(w + "u");
                    if (u != null)
                    {
                        XAttribute val = u.Attribute(w + "val");
                        if (val != null)
                        {
                            switch (val.Value)
                            {
                                case "single":
                                    bu = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, fs);
            // The font name is used only when it consists entirely of ideographs in the range
            // U+4E00 to U+9FA5; any other name falls back to the default.
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, Regex.IsMatch(ff, "^[\u4e00-\u9fa5]+$") ? ff : "宋体");
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, ta);
            // Spacing is the font size in points times the line fraction, rounded up, so '15pt'
            // with 0.5 gives 8pt.
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, (int)Math.Ceiling(SplitNumber(fs) * spaceBefore) + "pt");
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginBottom, (int)Math.Ceiling(SplitNumber(fs) * spaceAfter) + "pt");
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, "0px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginRight, "0px");
            writer.AddStyleAttribute("line-height", "150%");
            // A first-line indent given in units wins. Otherwise the character count becomes em,
            // rounded to one decimal and then truncated, so 1.5 characters gives '1em'.
            if (firstLineIndentPixel != "")
                writer.AddStyleAttribute("text-indent", firstLineIndentPixel);
            else
                writer.AddStyleAttribute("text-indent", ((int)(Math.Round(firstLineIndentChars * 10.0) / 10.0)) + "em");

            if (!isPPr)
            {
                if (bu) writer.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "underline");
                if (bb) writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");
                if (bi) writer.AddStyleAttribute(HtmlTextWriterStyle.FontStyle, "italic");
            }
        }

        /// <summary>
        /// Writes one WordprocessingML element as HTML and recurses into its children; element
        /// kinds with no case here produce no output.
        /// </summary>
        private void HtmlWriteWordElement(HtmlTextWriter writer, XElement element, int pixelWidth, double scale, Stack<StateBag> bagStack, XNamespace w, XNamespace wx, XNamespace o, XNamespace v)
        {
            switch (element.Name.LocalName.ToLower())
            {
                case "p":
                    HtmlAddWordStyle(writer, element.Element(w + "pPr"), pixelWidth, scale, bagStack, w, wx, o, v);
                    writer.RenderBeginTag(HtmlTextWriterTag.P);
                    // A paragraph without runs gets a <br> so it keeps its line height.
                    bool? force = true;
                    foreach (var e in element.Elements(w + "r"))
                    {
                        force = false;
                        HtmlWriteWordElement(writer, e, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    if (force == true)
                    {
                        writer.WriteBreak();
                    }
                    writer.RenderEndTag();
                    break;
                case "r":
                    HtmlAddWordStyle(writer, element.Element(w + "rPr"), pixelWidth, scale, bagStack, w, wx, o, v);
                    // A run's children are written inside an inline span; of these only t, tab and
                    // pict produce output, and rPr writes nothing.
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline");
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                    foreach (var sub in element.Elements())
                    {
                        HtmlWriteWordElement(writer, sub, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    writer.RenderEndTag();
                    break;
                case "tbl":
                    // A table is first read into an HtmlTable model, so vertical merges can become
                    // rowspans before any tag is written.
                    var table = new HtmlTable();                    
                    var tblPr = element.Element(w + "tblPr");
                    var tblPr_jc = tblPr.Element(w + "jc");
                    var tblPr_tblW = tblPr.Element(w + "tblW");
                    var tblPr_tblBorders = tblPr.Element(w + "tblBorders");
                    {
                        if (tblPr_jc != null)
                        {
                            var val = tblPr_jc.Attribute(w + "val");
                            if (val != null)
                                table.Align = val.Value;
                        }
                        if (tblPr_tblW != null)
                        {
                            var val = tblPr_tblW.Attribute(w + "w");
                            if (val != null)
                                table.Width = SplitPixel(val.Value, scale);
                        }
                        // HtmlTable's defaults already hold collapsed, solid, black borders, so a
                        // table without tblBorders still renders with borders; tblBorders only
                        // adds a width for each side.
                        table.BorderCollapse = "collapse";
                        if (tblPr_tblBorders != null)
                        {
                            table.BorderStyle = "solid";

                            var top = tblPr_tblBorders.Element(w + "top");
                            if (top != null)
                            {
                                var val = top.Attribute(w + "sz");
                                if (val != null)
                                    table.BorderTopWidth = SplitPixel(val.Value, scale);
                            }

                            var left = tblPr_tblBorders.Element(w + "left");
                            if (left != null)
                            {
                                var val = left.Attribute(w + "sz");
                                if (val != null)
                                    table.BorderLeftWidth = SplitPixel(val.Value, scale);
                            }

                            var bottom = tblPr_tblBorders.Element(w + "bottom");
                            if (bottom != null)
                            {
                                var val = bottom.Attribute(w + "sz");
                                if (val != null)
                                    table.BorderBottomWidth = SplitPixel(val.Value, scale);
                            }

                            var right = tblPr_tblBorders.Element(w + "right");
                            if (right != null)
                            {
                                var val = right.Attribute(w + "sz");
                                if (val != null)
                                    table.BorderRightWidth = SplitPixel(val.Value, scale);
                            }

                            var insideH = tblPr_tblBorders.Element(w + "insideH");
                            var insideV = tblPr_tblBorders.Element(w + "insideV");


                            table.Border = "1";
                            table.Bordercolor = "black";
                        }
                    }                   


                    int trID = 0;
                    foreach (var _tr in element.Elements(w + "tr"))
                    {
                        var row = new HtmlRow();
                        // trID is the row index and tcID the grid column; a cell's Colspan
                        // defaults to 1.
                        row.RowID = trID;

                        var _trPr = _tr.Element(w + "trPr");
                        if (_trPr != null)
                        {
                            var trHeight = _trPr.Element(w + "trHeight");
                            if (trHeight != null)
                            {
                                var val = trHeight.Attribute(w + "val");
                                if (val != null)
                                    row.Height = SplitPixel(val.Value, scale);
                            }
                        }

                        int tcID = 0;
                        foreach (var _tc in _tr.Elements(w + "tc"))
                        {
                            var cell = new HtmlCell();
                            cell.RowID = trID;
                            cell.ColID = tcID;

                            var _tcPr = _tc.Element(w + "tcPr");
                            if (_tcPr != null)
                            {
                                var tcW = _tcPr.Element(w + "tcW");
                                if (tcW != null)
                                {
                                    var val = tcW.Attribute(w + "w");
                                    if (val != null)
                                        cell.Width = SplitPixel(val.Value, scale);
                                }
                                var tcSpan = _tcPr.Element(w + "gridSpan");
                                if (tcSpan != null)
                                {
                                    var val = tcSpan.Attribute(w + "val");
                                    if (val != null)
                                        int.TryParse(val.Value, out cell.Colspan);
                                }
                                // A vmerge without w:val continues a merge. The cell covering this
                                // column in a row above gets one more row of span, and this cell
                                // is not emitted. tcID advances only inside this tcPr branch, so
                                // cells without tcPr do not move it.
                                var tcMerge = _tcPr.Element(w + "vmerge");
                                if (tcMerge != null)
                                {
                                    var val = tcMerge.Attribute(w + "val");
                                    if (val == null)
                                    {
                                        var headOfMerge = HtmlFindVMergedStart(table, trID, tcID);
                                        if (headOfMerge != null)
                                            headOfMerge.Rowspan += 1;
                                        tcID += cell.Colspan;
                                        continue;
                                    }
                                }
                                var tcValign = _tcPr.Element(w + "vAlign");
                                if (tcValign != null)
                                {
                                    var val = tcValign.Attribute(w + "val");
                                    if (val != null)
                                        cell.Valign = val.Value;
                                }

                                tcID += cell.Colspan;
                            }
                            
                            cell.Element = _tc;
                            row.Cells.Add(cell);
                        }

                        table.Rows.Add(row);
                        trID += 1;
                    }

                    // These queued attributes apply to the table tag rendered below.
                    if (!string.IsNullOrWhiteSpace(table.Align))
                        writer.AddAttribute(HtmlTextWriterAttribute.Align, table.Align);
                    if (!string.IsNullOrWhiteSpace(table.Width))
                        writer.AddAttribute(HtmlTextWriterAttribute.Width, table.Width);
                    if (!string.IsNullOrWhiteSpace(table.BorderCollapse))
                        writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, table.BorderCollapse);
                    if (!string.IsNullOrWhiteSpace(table.BorderStyle))
                        writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, table.BorderStyle);
                    if (!string.IsNullOrWhiteSpace(table.BorderTopWidth))
                        writer.AddStyleAttribute("border-top-width", table.BorderTopWidth);
                    if (!string.IsNullOrWhiteSpace(table.BorderLeftWidth))
                        writer.AddStyleAttribute("border-left-width", table.BorderLeftWidth);
                    if (!string.IsNullOrWhiteSpace(table.BorderBottomWidth))
                        writer.AddStyleAttribute("border-bottom-width", table.BorderBottomWidth);
                    if (!string.IsNullOrWhiteSpace(table.BorderRightWidth))
                        writer.AddStyleAttribute("border-right-width", table.BorderRightWidth);
                    if (!string.IsNullOrWhiteSpace(table.Border))
                        writer.AddAttribute(HtmlTextWriterAttribute.Border, table.Border);
                    if (!string.IsNullOrWhiteSpace(table.Bordercolor))
                        writer.AddAttribute(HtmlTextWriterAttribute.Bordercolor, table.Bordercolor);

                    writer.RenderBeginTag(HtmlTextWriterTag.Table);
                    writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
                    foreach (var row in table.Rows)
                    {
                        if (!string.IsNullOrWhiteSpace(row.Height))
                            writer.AddAttribute(HtmlTextWriterAttribute.Height, row.Height);
                        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                        foreach (var cell in row.Cells)
                        {
                            if (!string.IsNullOrWhiteSpace(cell.Width))
                                writer.AddAttribute(HtmlTextWriterAttribute.Width, cell.Width);
                            if (!string.IsNullOrWhiteSpace(cell.Valign))
                                writer.AddAttribute(HtmlTextWriterAttribute.Valign, cell.Valign);
                            if (cell.Colspan > 1)
                                writer.AddAttribute(HtmlTextWriterAttribute.Colspan, cell.Colspan.ToString());
                            if (cell.Rowspan > 1)
                                writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, cell.Rowspan.ToString());
                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            // A cell renders only its direct w:p children.
                            foreach (var c in cell.Element.Elements(w + "p"))
                            {
                                HtmlWriteWordElement(writer, c, pixelWidth, scale, bagStack, w, wx, o, v);
                            }
                            writer.RenderEndTag();
                        }
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                    break;
                case "tbl_old_unused":
                    var tbl = element.Element(w + "tblPr");
                    var jc = tbl.Element(w + "jc");
                    var tblW = tbl.Element(w + "tblW");
                    var tblBorders = tbl.Element(w + "tblBorders");
                    {
                        if (jc != null)
                        {
                            var attr = jc.Attribute(w + "val");
                            if (attr != null)
                                writer.AddAttribute(HtmlTextWriterAttribute.Align, attr.Value);
                        }
                        if (tblW != null)
                        {
                            var attr = tblW.Attribute(w + "w");
                            if (attr != null)
                                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, SplitPixel(attr.Value, scale));
                        }
                        writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
                        if (tblBorders != null)
                        {
                            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "solid");

                            var top = tblBorders.Element(w + "top");
                            if (top != null)
                            {
                                var attr = top.Attribute(w + "sz");
                                if (attr != null)
                                    writer.AddStyleAttribute("border-top-width", SplitPixel(attr.Value, scale));
                            }

                            var left = tblBorders.Element(w + "left");
                            if (left != null)
                            {
                                var attr = left.Attribute(w + "sz");
                                if (attr != null)
                                    writer.AddStyleAttribute("border-left-width", SplitPixel(attr.Value, scale));
                            }

                            var bottom = tblBorders.Element(w + "bottom");
                            if (bottom != null)
                            {
                                var attr = bottom.Attribute(w + "sz");
                                if (attr != null)
                                    writer.AddStyleAttribute("border-bottom-width", SplitPixel(attr.Value, scale));
                            }

                            var right = tblBorders.Element(w + "right");
                            if (right != null)
                            {
                                var attr = right.Attribute(w + "sz");
                                if (attr != null)
                                    writer.AddStyleAttribute("border-right-width", SplitPixel(attr.Value, scale));
                            }

                            var insideH = tblBorders.Element(w + "insideH");
                            var insideV = tblBorders.Element(w + "insideV");


                            writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
                            writer.AddAttribute(HtmlTextWriterAttribute.Bordercolor, "black");
                        }
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Table);
                    writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
                    foreach (var sub in element.Elements(w + "tr"))
                    {
                        HtmlWriteWordElement(writer, sub, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                    break;
                case "tr_old_unused":
                    var trPr = element.Element(w + "trPr");
                    if (trPr != null)
                    {
                        var trHeight = trPr.Element(w + "trHeight");
                        if (trHeight != null)
                        {
                            var attr = trHeight.Attribute(w + "val");
                            if (attr != null)
                                writer.AddAttribute(HtmlTextWriterAttribute.Height, SplitPixel(attr.Value, scale));
                        }
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (var sub in element.Elements(w + "tc"))
                    {
                        HtmlWriteWordElement(writer, sub, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    writer.RenderEndTag();
                    break;
                case "tc_old_unused":
                    var tcPr = element.Element(w + "tcPr");
                    if (tcPr != null)
                    {
                        var tcW = tcPr.Element(w + "tcW");
                        if (tcW != null)
                        {
                            var attr = tcW.Attribute(w + "w");
                            if (attr != null)
                                writer.AddAttribute(HtmlTextWriterAttribute.Width, SplitPixel(attr.Value, scale));
                        }
                        var tcValign = tcPr.Element(w + "vAlign");
                        if (tcValign != null)
                        {
                            var attr = tcValign.Attribute(w + "val");
                            if (attr != null)
                                writer.AddAttribute(HtmlTextWriterAttribute.Valign, attr.Value);
                        }
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    foreach (var sub in element.Elements(w + "p"))
                    {
                        HtmlWriteWordElement(writer, sub, pixelWidth, scale, bagStack, w, wx, o, v);
                    }
                    writer.RenderEndTag();
                    break;
                case "t":
                    // Text is HTML-encoded, with spaces kept as non-breaking spaces.
                    writer.Write(HtmlEncode(element.Value));
                    break;
                case "tab":
                    writer.Write(HtmlEncode("\t"));
                    break;
                case "pict":
                    var fWidth = 0.0;
                    var fHeight = 0.0;
                    var style = element.Element(v + "shape").Attribute("style");
                    var fp = style.Value.Split(';');
                    foreach (var s in fp)
                    {
                        var fp1 = s.Split(':');
                        if (fp1.Length < 2) continue;
                        string suffix;
                        switch (fp1[0])
                        {
                            case "width":
                                SplitNumber(fp1[1], out fWidth, out suffix);
                                // The picture size is the style value times scale times 15,
                                // rounded, keeping its unit, so 150pt at scale 0.0924 gives
                                // '208pt'.
                                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, ((int)Math.Round(fWidth * scale * 15)) + suffix);
                                break;
                            case "height":
                                SplitNumber(fp1[1], out fHeight, out suffix);
                                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, ((int)Math.Round(fHeight * scale * 15)) + suffix);
                                break;
                        }
                    }
                    var data = element.Element(w + "binData");
                    // The picture is embedded as a PNG data URI built from its binData, which
                    // WordDownload has filled.
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + data.Value);
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                    break;
                // Section wrappers become divs that carry the section's side margins, with their
                // children rendered inside.
                case "sect":
                case "sub-section":
                    {
                        var sectPr = element.Element(w + "sectPr");
                        if (sectPr != null)
                        {                            
                            XAttribute _pgSz_w = sectPr.Element(w + "pgSz").Attribute(w + "w");
                            XAttribute _pgSz_h = sectPr.Element(w + "pgSz").Attribute(w + "h");
                            XAttribute _pgMar_top = sectPr.Element(w + "pgMar").Attribute(w + "top");
                            XAttribute _pgMar_right = sectPr.Element(w + "pgMar").Attribute(w + "right");
                            XAttribute _pgMar_bottom = sectPr.Element(w + "pgMar").Attribute(w + "bottom");
                            XAttribute _pgMar_left = sectPr.Element(w + "pgMar").Attribute(w + "left");
                            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginRight, SplitPixel(_pgMar_right.Value, scale));
                            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, SplitPixel(_pgMar_left.Value, scale));
                            writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
                        }

                        writer.RenderBeginTag(HtmlTextWriterTag.Div);
                        foreach (var sub in element.Elements())
                        {
                            HtmlWriteWordElement(writer, sub, pixelWidth, scale, bagStack, w, wx, o, v);
                        }
                        writer.RenderEndTag();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the cell that a continuing merged cell extends, searching upward row by row for
        /// the first emitted cell whose column range covers colId. A cell at ColID 1 with Colspan 2
        /// covers columns 1 and 2. Continuation cells are not in Cells, so the search passes their
        /// rows and reaches the row that began the merge; null if none.
        /// </summary>
        private HtmlCell HtmlFindVMergedStart(HtmlTable htmlTable, int rowId, int colId)
        {
            for (int u = rowId - 1; u >= 0; --u)
            {
                var hr = htmlTable.Rows[u];
                foreach (var cell in hr.Cells)
                {
                    var cEnd = cell.ColID + cell.Colspan - 1;
                    if (cEnd < colId)
                        continue;
                    if (cell.ColID > colId)
                        break;
                    return cell;
                }
            }
            return null;
        }


        /// <summary>
        /// Encodes the text for HTML, then turns each space into &amp;nbsp; so runs of spaces
        /// survive, and each tab into four &amp;nbsp;. Null gives an empty string.
        /// </summary>
        private static string HtmlEncode(string str)
        {
            if (str == null) return "";
            str = HttpUtility.HtmlEncode(str);
            str = str.Replace(" ", "&nbsp;");
            str = str.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
            return str;
        }



        /// <summary>
        /// The leading number times scale, rounded, in px: '1800' at 0.0924 gives '166px'.
        /// </summary>
        private string SplitPixel(string numberWithSuffix, double scale)
        {
            return ((int)Math.Round(SplitNumber(numberWithSuffix) * scale)) + "px";
        }

        /// <summary>
        /// One placeholder found in a replacement pass. cFrom and cTo are the indices of its
        /// braces; rFrom and rTo are the Word runs holding them, and via lists the Excel text nodes
        /// it spans. A null value means it is replaced with nothing.
        /// </summary>
        class PropertyPlacement
        {
            public XElement rFrom;
            public int cFrom;
            public XElement rTo;
            public int cTo;
            public string value;
            public List<XText> via = new List<XText>();
        }

        /// <summary>
        /// One x-marked cell: tci is the index of the marker in its text, tcl the length of the
        /// number now written there, and field the column name. text is the XText, used for Excel
        /// only; t is the element holding the text and tr the row element that gets copied.
        /// </summary>
        class XCell { public string field; public XElement tr, t; public XText text; public int tci, tcl; }
        class XRow
        {
            public List<XCell> xCells = new List<XCell>();
        }
        /// <summary>
        /// Scan result for one table: rowIdFrom is the largest numbered row marker, meaning how
        /// many items the fixed rows cover. rowFrom holds the x-marked cells, and repeating holds
        /// the Word rows to copy, from last to first.
        /// </summary>
        class XTable
        {
            public int rowIdFrom = 0;
            public XRow rowFrom = new XRow();
            public List<XElement> repeating = new List<XElement>();
        }

        /// <summary>
        /// Model of a table being rendered; each string field is written only when it is not blank.
        /// </summary>
        class HtmlTable
        {
            public string Align = null;
            public string Width = null;
            public string BorderCollapse = "collapse";
            public string BorderStyle = "solid";
            public string BorderTopWidth = null;
            public string BorderLeftWidth = null;
            public string BorderBottomWidth = null;
            public string BorderRightWidth = null;
            public string Border = "1";
            public string Bordercolor = "black";
            public readonly List<HtmlRow> Rows = new List<HtmlRow>();
        }

        class HtmlRow
        {
            public int RowID = 0;
            public string Height = null;
            public readonly List<HtmlCell> Cells = new List<HtmlCell>();
        }

        /// <summary>
        /// RowID and ColID give the grid position, with ColID counting grid columns. Element is the
        /// w:tc whose paragraphs are rendered.
        /// </summary>
        class HtmlCell
        {
            public int RowID = 0;
            public int ColID = 0;
            public int Rowspan = 1;
            public int Colspan = 1;
            public string Width = null;
            public string Valign = null;
            public XElement Element = null;
        }
    }
}
