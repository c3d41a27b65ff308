/*
 * Generic paged result wrapper that pairs a Status with a list, a page index and a total record
 * count. Status counts only the exact code "0000" as success, which is also the default code.
 */
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public class Results<T>
    {
        public Results()
        {
            say = new Status();
            getMe = new List<T>();
            currentPageIndex = 0;
            totalRcdNum = 0;
        }

        public Status say { get; set; }
        public List<T> getMe { get; set; }

        public int currentPageIndex { get; set; }
        public int totalRcdNum { get; set; }
    }


    public class Status
    {
        public Status()
        {
            statusCode = "0000";
            errMsg = "";
            info = "";
        }

        /// <summary>
        /// Info is reset to empty here, but message stays null in both constructors.
        /// </summary>
        public Status(string statusCode, string errMsg)
        {
            this.statusCode = statusCode;
            this.errMsg = errMsg;
            info = "";
        }

        public bool IsSuccess()
        {
            return IsSuccessStatusCode(statusCode);
        }

        /// <summary>
        /// Uses ordinal string equality, so null, "000" or "0000 " all return false.
        /// </summary>
        public static bool IsSuccessStatusCode(string statusCode)
        {
            return statusCode == "0000";
        }

        public string info { get; set; }
        public string statusCode { get; set; }
        public string errMsg { get; set; }
        public string message { get; set; }
    }
}
