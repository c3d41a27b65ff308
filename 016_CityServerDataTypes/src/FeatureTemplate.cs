/*
 * Template for new features: a name, a description, a drawing tool and a prototype feature.
 */
namespace CityServer.DataTypes
{
    public class FeatureTemplate
    {
        public string name { get; set; }
        public string description { get; set; }
        public string drawingTool { get; set; }
        public Feature prototype { get; set; }

        /// <summary>
        /// Strings are shared; the prototype is copied through Feature.Clone, so the copy gets its
        /// own attribute dictionary.
        /// </summary>
        public FeatureTemplate Clone()
        {
            FeatureTemplate t = new FeatureTemplate();
            t.name = this.name;
            t.description = this.description;
            t.drawingTool = this.drawingTool;
            if (this.prototype != null) t.prototype = this.prototype.Clone();
            return t;
        }
    }
}
