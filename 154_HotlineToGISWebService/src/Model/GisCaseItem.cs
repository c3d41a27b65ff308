/*
 * One fetched case: its flow case number and field values.
 */
using System.Collections.Generic;
using System.Web;
using TelnoDex;

namespace HotlineToGISWebService.Model
{
    public class GisCaseItem
    {
        public string caseNo;
        public List<TableValue> data;
    }
}
