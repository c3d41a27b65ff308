/*
 * Declares the web service contract and two result types. The contract binds test to HTTP GET at
 * CaseManage/test and applies CityOperationInterceptor with InterceptionType.Third. Results<T>
 * wraps one page of items of any type together with a Status, a page index and a record count.
 * Status holds a code string and a message string.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Attributes;
using Peldavia.MapGISCitySvr.Lawer.Model;
using Peldavia.MapGISCitySvr.Lawer.Util;
namespace MapGISCitySvr_BRITENIX_Lordazo
{
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface ICaseManageREST
    {
        /// <summary>
        /// Exposed as an HTTP GET at the relative path CaseManage/test, so its result is reached by
        /// URL with no request body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.Third)]
        string test();
    }

    public class Results<T>
    {
        /// <summary>
        /// Every member starts non-null or zero: a fresh Status, an empty list, and a page index
        /// and record count of 0.
        /// </summary>
        public Results()
        {
            say = new Status();
            getMe = new List<T>();
            currentPageIndex = 0;
            totalRcdNum = 0;
        }
        private Status status;
        private System.Collections.Generic.List<T> items;
        private int pageIndex;
        private int recordCount;
        public Status say
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
        public System.Collections.Generic.List<T> getMe
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }
        public int currentPageIndex
        {
            get
            {
                return this.pageIndex;
            }
            set
            {
                this.pageIndex = value;
            }
        }
        /// <summary>
        /// Set separately from getMe, so it can report an overall total while the list holds only
        /// one page.
        /// </summary>
        public int totalRcdNum
        {
            get
            {
                return this.recordCount;
            }
            set
            {
                this.recordCount = value;
            }
        }

    }
    public class Status
    {
        /// <summary>
        /// A Status left untouched reports statusCode "0000" with an empty errMsg.
        /// </summary>
        public Status()
        {
            statusCode = "0000";
            errMsg = "";
        }

        private string code;
        private string message;
        public string statusCode
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
            }
        }
        public string errMsg
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }
    }
}
