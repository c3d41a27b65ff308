/*
 * A strongly typed list of int arrays built on CollectionBase, where each public member wraps the
 * inner List and the overridden hooks reject any element whose runtime type is not exactly int[].
 * IndexOf, Contains and Remove compare arrays by reference, so only the same array instance
 * matches, not one with equal contents.
 */
using System;
using System.Collections;

namespace QuareRex.DataStruct
{
    public class IntArrayList : CollectionBase
    {
        public int[] this[int index]
        {
            get { return (int[])List[index]; }
            set { List[index] = value; }
        }

        public int Add(int[] value)
        {
            return List.Add(value);
        }

        public int IndexOf(int[] value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, int[] value)
        {
            List.Insert(index, value);
        }

        public void Remove(int[] value)
        {
            List.Remove(value);
        }

        public bool Contains(int[] value)
        {
            return List.Contains(value);
        }

        protected override void OnInsert(int index, object value)
        {
            if (value.GetType() != typeof(int[]))
                throw new ArgumentException(
                           "value must be of type int[].", "value");
        }

        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(int[]))
                throw new ArgumentException(
                           "value must be of type int[].", "value");
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // Only the replacement is checked; oldValue is already in the list and is ignored
            // here.
            if (newValue.GetType() != typeof(int[]))
                throw new ArgumentException(
                           "newValue must be of type int[].", "newValue");
        }

        protected override void OnValidate(object value)
        {
            // CollectionBase calls this before inserts, removes and sets through List; a null
            // value makes GetType throw NullReferenceException, so null is never stored.
            if (value.GetType() != typeof(int[]))
                throw new ArgumentException("value must be of type int[].");
        }
    }

}
