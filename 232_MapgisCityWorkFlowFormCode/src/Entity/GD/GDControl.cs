/*
 * Adds display settings to the name, type and value it inherits from GDControlBase: read and
 * visibility flags kept as strings, label, defaults, upload arguments, column span, validation and
 * config text.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class GDControl : GDControlBase
    {
        public String IsRead;
        public String DisplayName;
        public String DefaultValues;
        public String UploadArgs;
        public int DisplayColSpan;
        public String Validate;
        public String IsVisible;
        public String ConfigInfo;
    }
}
