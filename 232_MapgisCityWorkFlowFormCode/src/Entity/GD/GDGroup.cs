/*
 * Named group with icon, URL and hide flag, holding an array of GDControl.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class GDGroup
    {
        public String Name;
        public String Icon;
        public String Url;
        public String IsHide;
        public GDControl[] Controls;
    }
}
