/*
 * An untyped list built on CollectionBase that takes only CustomField or FieldEnum values through
 * Add, while its indexer reads and writes plain objects.
 */
using System.Collections.Generic;

namespace MelveTec.EgovInterface.DataProvider
{
   public class FieldCollection:System.Collections.CollectionBase
    {
       public void Add(CustomField Field)
       {
           InnerList.Add(Field);
       }
       public void Add(FieldEnum Field)
       {
           InnerList.Add(Field);
       }

        public virtual object this[int index]
        {
            get
            {
                return List[index];
            }
            set
            {
                List[index] = value;
            }
        }       
    }
}
