/*
 * Holds one case's details as a WCF data contract. Each [DataMember] property reads and writes its
 * private field with no checks, so values pass through the serializer unchanged. Serialized names
 * come from the property names, so renaming a property changes what clients see.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    [DataContract]
    public class Detail
    {
        private string _CASENO;
        /// <summary>
        /// DateTime is a value type, so when never set this stays DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _HAPPENTIME;
        private string _EVENT_ROAD;
        private string _REPORT_NAME;
        private string _EVENT_POSITION;
        private string _EVENT_DETAIL;
        private string _Course;
        private List<string> _Images;

        [DataMember]
        public string CASENO
        {
            get { return _CASENO; }
            set { _CASENO = value; }
        }

        [DataMember]
        public DateTime HAPPENTIME
        {
            get { return _HAPPENTIME; }
            set { _HAPPENTIME = value; }
        }

        [DataMember]
        public string EVENT_ROAD
        {
            get { return _EVENT_ROAD; }
            set { _EVENT_ROAD = value; }
        }

        [DataMember]
        public string REPORT_NAME
        {
            get { return _REPORT_NAME; }
            set { _REPORT_NAME = value; }
        }

        [DataMember]
        public string EVENT_POSITION
        {
            get { return _EVENT_POSITION; }
            set { _EVENT_POSITION = value; }
        }
        [DataMember]
        public string EVENT_DETAIL
        {
            get { return _EVENT_DETAIL; }
            set { _EVENT_DETAIL = value; }
        }

        [DataMember]
        public string Course
        {
            get
            {
                return _Course;
            }
            set
            {
                _Course = value;
            }
        }

        [DataMember]
        public List<string> Images
        {
            get
            {
                return _Images;
            }
            // Stores the caller's list reference as is, so later changes to that list show through
            // Images; it stays null until set.
            set
            {
                _Images = value;
            }
        }
    }
}
