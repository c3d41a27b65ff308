/*
 * A feature type: an id and name with its field domains and feature templates; Clone copies both
 * arrays element by element.
 */
namespace CityServer.DataTypes
{
    public class FeatureType
    {
        public string id { get; set; }
        public string name { get; set; }
        public Domain[] domains { get; set; }
        public FeatureTemplate[] templates { get; set; }

        /// <summary>
        /// Builds new arrays of the same length and clones each element into them, domains through
        /// Domain.Clone and templates through FeatureTemplate.Clone. Null arrays stay null in the
        /// copy.
        /// </summary>
        public FeatureType Clone()
        {
            FeatureType t = new FeatureType();
            t.id = this.id;
            t.name = this.name;
            if (this.domains != null)
            {
                t.domains = new Domain[this.domains.Length];
                for (int i = 0; i < this.domains.Length; i++)
                {
                    t.domains[i] = this.domains[i].Clone();
                }
            }
            if (this.templates != null)
            {
                t.templates = new FeatureTemplate[this.templates.Length];
                for (int j = 0; j < this.templates.Length; j++) 
                {
                    t.templates[j] = this.templates[j].Clone();
                }
            }
            return t;
        }
    }
}
