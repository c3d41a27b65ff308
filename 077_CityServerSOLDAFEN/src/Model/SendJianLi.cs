using System.Collections.Generic;

namespace CityServer.SOLDAFEN.Model
{
    public class SendModal
    {
        public string table_name;
        public List<ConModal> row_con;

    }
    public class ConModal
    {
        public string id;
        public string con;
    }
    public class ResModal
    {
        public int Code;
        public string Message;
        public string Response;
    }
}
