/*
 * Keeps items sorted by a caller-given order, and items with equal order stay in the order they
 * were added. Every Add re-sorts the whole inner list, and GetList copies the items out in that
 * sorted order.
 */
using System;
using System.Collections.Generic;

namespace ZalraVia.Commons.Container
{
    public class OrderList<T>
    {

        private List<OrderItem> m_InnerList = new List<OrderItem>();

        public OrderList()
        { }

        public int Count { get { return m_InnerList.Count; } }

        /// <summary>
        /// 向容器中添加
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="order"></param>
        public void Add(T obj, int order)
        {
            // The key is order times 10000 plus the current count, so Add(x, 2) as the fourth item
            // gives 20003 and sorts after the earlier order-2 items.
            OrderItem oitem = new OrderItem(obj, order * 10000 + this.Count);
            m_InnerList.Add(oitem);
            m_InnerList.Sort();
        }

        /// <summary>
        /// 获取排序好的列表
        /// </summary>
        /// <returns></returns>
        public List<T> GetList()
        {
            List<T> list = new List<T>();
            foreach (OrderItem item in m_InnerList)
            {
                list.Add(item.item);
            }
            return list;
        }

        class OrderItem : IComparable
        {
            public T item;
            public long order;
            public OrderItem(T _item, long _order)
            {
                item = _item;
                order = _order;
            }
            #region IComparable 成员

            public int CompareTo(object obj)
            {
                return (int)(this.order - ((OrderItem)obj).order);
            }

            #endregion
        }
    }
}
