/*
 * Holds one row per user in arrears, with every column kept as a string, and wraps the rows in a
 * list result that also carries a success flag, a message and a total. The result's constructor
 * starts with an empty list and a total of zero, so callers only add rows and set the total.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    public class ArrearsUserData
    {
        public string userCode { get; set; }
        public string userName { get; set; }
        public string userType { get; set; }
        public string address { get; set; }
        public string region { get; set; }
        public string oweNumber { get; set; }

        public string oweAmount { get; set; }
    }

    public class ArrearsUserListResult
    {
        public ArrearsUserListResult()
        {
            // An empty list rather than null lets callers add rows, and lets an empty result
            // serialize without a null check.
            list = new List<ArrearsUserData>();
            total = 0;
        }
        public bool success;
        public string message;
        public int total;
        public List<ArrearsUserData> list;
    }
}
