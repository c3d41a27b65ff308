/*
 * Describes a form: table name, query SQL and type, description, logic function name, page name,
 * top, middle and bottom URLs, groups of controls, and bottom buttons.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class GDFormBean
    {
        public String TableName;
        public String QuerySQL;
        public String QueryType;
        public String Desc;
        public String LogicFncName;
        public GDGroup[] Groups;
        public String TopURL;
        public String MiddleURL;
        public String BottomURL;
        public String PageName;
        public GDButton[] BottomButtons;
    }
}
