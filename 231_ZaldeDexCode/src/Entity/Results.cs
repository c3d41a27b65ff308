/*
 * Generic reply envelope holding a Status, a list of items and two paging numbers; after
 * construction the list is empty and non-null, and both numbers are 0.
 */
using System.Collections.Generic;

namespace ZaldeDex.Code.Entity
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
        //当前页 If empty  默认不分页
        public int currentPageIndex { get; set; }
        //总记录数   If empty  默认不分页
        public int totalRcdNum { get; set; }

    }
}
