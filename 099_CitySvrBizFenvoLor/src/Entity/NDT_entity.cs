/*
 * Holds a test record set: an NDT_entity groups one NDT_detail header with a list of NDT_record
 * rows. The constructors create both parts up front, so neither is null.
 */
using System.Collections.Generic;

namespace CitySvr_Biz_FenvoLor.Entity
{
    public class NDT_entity
    {
        public NDT_detail detail;
        public List<NDT_record> record;

        public NDT_entity()
        {
            this.detail = new NDT_detail();
            this.record = new List<NDT_record>();
        }
    }

    public class NDT_record
    {
        public int weldID;
        public string testMan;
        public string time;
        public string img;
        public int testbatch;

        public NDT_record()
        {
            // A new record starts in batch 1 until a caller changes it.
            testbatch = 1;
        }

    }
    public class NDT_detail
    {
        public int ndtID;
        public string code;
        public int number;

        public NDT_detail()
        {
            // A new header starts with empty code text and number 1.
            code = "";
            number = 1;
        }
    }
}
