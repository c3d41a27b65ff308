/*
 * The constructor creates datas, a list of string-to-string rows, but leaves field null until a
 * caller assigns it.
 */
using System.Collections.Generic;
namespace CityServer.DataTypes
{
    public class NMFData
    {
        public NMFData()
        {
            datas = new List<Dictionary<string, string>>();
        }
        public string sensorID;
        public int minValue;
        public List<string> field;
        public List<Dictionary<string, string>> datas;

        
    }
}
