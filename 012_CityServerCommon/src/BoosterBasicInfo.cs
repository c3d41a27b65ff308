/*
 * Flat set of string fields describing one item. Pressure-named and date-named values stay as
 * text, so this type does no parsing, unit checking or validation. Unlike Booster, it has no
 * serialization attributes.
 */
using System;

namespace CityServer.Common
{
    public class BoosterBasicInfo
    {
        public String zcid;
        public String name;
        public String deptName;
        public String location;
        public String itemSpc;
        public String allPower;
        public String yangC;
        public String liuL;
        public String useState;
        public String inPress;
        public String outPress;
        public String setPress;
        public String equNum;
        public String runDate;
        public String calcType;
        public String bTurn;
        public String turnDate;
    }
}
