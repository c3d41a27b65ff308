/*
 * Carries one event's text and four jagged byte arrays as public fields, all taking part in
 * runtime serialization through Serializable.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class EventDetailMod
    {
 
        public String roadname;

        public String eventcontent;

         public String position;
         public String pipeID0;
         public String tableName;


        public byte[][] firstPics;

        public byte[][] otherMedia;

        public byte[][] backPics;

        public byte[][] backMedia;
    }
}
