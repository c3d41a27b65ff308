/*
 * Holds a name, type and value; the constructor sets all three to empty strings so none starts as
 * null.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class FeedItem
    {
        public FeedItem()
        {
            Name = "";
            Type = "";
            Value = "";
        }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
