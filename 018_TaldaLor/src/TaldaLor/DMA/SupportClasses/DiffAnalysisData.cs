/*
 * A tree node with id, name, label and value, whose children are nodes of the same type.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class DiffAnalysisData
    {
        public string id;
        public string name;
        public string label;
        public double value;
        public List<DiffAnalysisData> children;

        /// <summary>
        /// Children start as an empty list, so a leaf node has an empty list rather than null.
        /// </summary>
        public DiffAnalysisData()
        {
            this.children = new List<DiffAnalysisData>();
        }
    }
}
