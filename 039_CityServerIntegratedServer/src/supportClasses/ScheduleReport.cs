/*
 * One cell of a Word report layout, kept as text properties: label, type, spans, font weight,
 * width limits, alignment, colors and size.
 */
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// word报表封装
    /// </summary>
    public class ScheduleReport
    {
        public string label;
        public string type;
        public string colspan;
        public string rowspan;
        public string fontweight;
        public string maxwidth;
        public string maxdisplayedlines;
        public string labelfield;
        public string textalign;
        public string color;
        public string backgroundcolor;
        public string height;
        public string width;

        /// <summary>
        /// Leaves every field null for callers that set the properties one by one.
        /// </summary>
        public ScheduleReport()
        {

        }
        /// <summary>
        /// Copies each argument to its field. When width and height are omitted they default to
        /// "-1", so callers may pass only the first eleven values. Every value stays a string,
        /// including spans and sizes such as colspan "2".
        /// </summary>
        public ScheduleReport(string label, string type, string colspan, string rowspan, string fontweight, string maxwidth, string maxdisplayedlines, string labelfield,
      string textalign, string color, string backgroundcolor, string width = "-1", string height = "-1")
        {
            this.label = label;
            this.type = type;
            this.colspan = colspan;
            this.rowspan = rowspan;
            this.fontweight = fontweight;
            this.maxwidth = maxwidth;
            this.maxdisplayedlines = maxdisplayedlines;
            this.labelfield = labelfield;
            this.textalign = textalign;
            this.color = color;
            this.backgroundcolor = backgroundcolor;
            this.width = width;
            this.height = height;
        }
    }
}
