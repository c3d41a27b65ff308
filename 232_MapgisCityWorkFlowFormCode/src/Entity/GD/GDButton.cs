/*
 * Holds a button's ID, name and type as plain strings.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class GDButton
    {
        public String ID;
        public String Name;
        public String Type;
    }
}
