/*
 * Plain data record that pairs two strings and a bind flag with two TableValue lists; the strings
 * and lists start empty, so none of them starts null.
 */
using System.Collections.Generic;
using TelnoDex;

namespace CityServer.MelriLio
{
    public class AppScanModal
    {
        public System.String gisCode = "";
        public System.String gisLayer = "";
        public bool hasBind;
        public List<TelnoDex.TableValue> detailFields = new List<TableValue>();
        public List<TelnoDex.TableValue> editFields = new List<TableValue>();
    }
}
