/*
 * A feature: an attribute dictionary, a geometry and a symbol. Clone builds a copy with a new
 * attribute dictionary in which values implementing ICloneable are cloned and other values are
 * shared, while symbol and geometry are copied through their own Clone methods.
 */
using System;
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class Feature
    {
        public IDictionary<string, object> attributes { get; set; }
        public Geometry geometry { get; set; }
        public Symbol symbol { get; set; }

        public Feature Clone()
        {
            Feature f = new Feature();
            if (this.attributes != null)
            {
                f.attributes = CloneObject(this.attributes);
            }
            if (this.symbol != null)
            {
                f.symbol = this.symbol.Clone();
            }
            if (this.geometry != null)
            {
                f.geometry = this.geometry.Clone();
            }
            return f;
        }

        /// <summary>
        /// Returns null for null or for anything that is not an IDictionary&lt;string, object&gt;;
        /// otherwise always builds a plain Dictionary, whatever the source's type. A string value
        /// is ICloneable, but string.Clone returns the same instance, so strings are still shared.
        /// </summary>
        private IDictionary<string, object> CloneObject(object o)
        {
            if (o == null) return null;

            IDictionary<string, object> source = o as IDictionary<string, object>;
            if (source == null) return null;
            Dictionary<string, object> newObj = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in source)
            {
                ICloneable cloneable = pair.Value as ICloneable;
                newObj[pair.Key] = cloneable != null ? cloneable.Clone() : pair.Value;
            }
            return newObj;
        }
    }
}
