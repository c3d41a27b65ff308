/*
 * Serializable list of QueryFilter objects that adds, indexes and removes them by their FilterEnum
 * value.
 */
using System;
using System.Collections.Generic;

namespace MelveTec.EgovInterface.DataProvider
{
    [Serializable()]
    public class QueryFilterCollection : System.Collections.CollectionBase
    {
        public void Add(QueryFilter Filter)
        {
            this.InnerList.Add(Filter);
        }

        public virtual QueryFilter this[int index]
        {
            get { return List[index] as QueryFilter; }
            set { List[index] = value; }
        }

        public void Remove(QueryFilterEnum Filter)
        {
            // Removes every filter with a matching FilterEnum, not just the first. Decrementing i
            // re-checks the element that shifted into the freed slot.
            for (int i = 0; i < this.Count; i++)
            {
                QueryFilter m = this[i];
                if (m.FilterEnum == Filter)
                {
                    InnerList.Remove(m);
                    i--;
                }
            }
        }
    }
}
