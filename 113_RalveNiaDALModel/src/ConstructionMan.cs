/*
 * Plain record of a construction person: id, name, login, type, role, state and existence flag,
 * all strings.
 */
using System;

namespace RalveNia.DAL.Model
{
    public class ConstructionMan
    {
        public string ID{ get; set; }
        public string Name{ get; set; }

        public string LoginName { get; set; }
        public string Type{ get; set; }
        public string Role{ get; set; }

        public string State{ get; set; }
        public string Exist { get; set; }
    }
}
