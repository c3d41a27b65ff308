/*
 * Holds the name, type and value strings that GDControl extends.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class GDControlBase
    {
        public String Name;
        public String Type;
        public String Value;
    }
}
