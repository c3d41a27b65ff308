/*
 * Keeps membership roles and users in two ICollection lists, each pairing an ArrayList of entries
 * in insertion order with a Hashtable that maps each key to its position in that list. Add appends
 * to the list and then records the position. Remove deletes the entry and shifts every later
 * position down by one. The integer indexer and the enumerator read the list directly. SetReadOnly
 * swaps the list for a read-only wrapper and sets a flag that Add and Remove check first, so it
 * should be the last call that changes a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MelveTec.Membership;
namespace MelveTec.Security
{/// <summary>
    /// 角色组合
    /// </summary>
    public class MemberRoleCollection : ICollection
    {
        /// <summary>
        /// Maps a role code to its position in _Values. It is built with a culture-sensitive,
        /// case-insensitive string comparer, so "ADMIN" and "admin" are the same key.
        /// </summary>
        private Hashtable _Indices;
        /// <summary>
        /// Set by SetReadOnly and never cleared; while it is true, Add and Remove throw
        /// NotSupportedException.
        /// </summary>
        private bool _ReadOnly;
        private ArrayList _Values;

        /// <summary>
        /// 初始化<see cref="MelveTec.Security.MemberRoleCollection"/>类的新实例。
        /// </summary>
        public MemberRoleCollection()
        {
            this._Indices = new Hashtable(10, StringComparer.CurrentCultureIgnoreCase);
            this._Values = new ArrayList();
        }

        /// <summary>
        /// Adds each pack through Add, so a role code repeated in the array (ignoring case) makes
        /// Add throw and the constructor fails; a null or empty array gives an empty collection.
        /// </summary>
        internal MemberRoleCollection(RoleInfoPack[] Roles)
            : this()
        {
            if (Roles != null && Roles.Length>0)
            {
                foreach (RoleInfoPack user in Roles)
                {
                    this.Add(new MemberRole(user));
                }
            }
        }

        /// <summary>
        /// Clone makes shallow copies: the new collection gets its own list and table, so adding or
        /// removing there leaves the source unchanged, but the role objects themselves are shared;
        /// _ReadOnly starts false.
        /// </summary>
        private MemberRoleCollection(Hashtable indices, ArrayList values) 
        {
            this._Indices = (Hashtable)indices.Clone();
            this._Values = (ArrayList)values.Clone();
        }

        /// <summary>
        /// 添加新角色对象
        /// </summary>
        /// <param name="Role"></param>
        public void Add(MemberRole Role)
        {
            if (Role == null)
            {
                throw new System.ArgumentNullException("user");
            }
            if (this._ReadOnly)
            {
                throw new System.NotSupportedException();
            }
            int num = this._Values.Add(Role);
            try
            {
                // Hashtable.Add throws ArgumentException when the code is already present, which
                // sends control to the catch block.
                this._Indices.Add(Role.RoleCode, num);
            }
            catch
            {
                // Undoes the append so _Values and _Indices keep matching entries when a duplicate
                // is rejected, then rethrows the original exception.
                this._Values.RemoveAt(num);
                throw;
            }
        }
        /// <summary>
        /// 清空角色组合
        /// </summary>
        public void Clear()
        {
            // Clear does not check _ReadOnly; after SetReadOnly, the read-only wrapper throws
            // NotSupportedException here, before the table is cleared.
            this._Values.Clear();
            this._Indices.Clear();
        }

        /// <summary>
        /// 将之设置为只读模式
        /// </summary>
        public void SetReadOnly()
        {
            if (!this._ReadOnly)
            {
                this._ReadOnly = true;
                this._Values = ArrayList.ReadOnly(this._Values);
            }
        }

        /// <summary>
        /// 去除一角色
        /// </summary>
        /// <param name="Code"></param>
        public void Remove(string Code)
        {
            if (this._ReadOnly)
            {
                throw new System.NotSupportedException();
            }
            // Hashtable returns null for a missing key, so an unknown code falls through and
            // Remove does nothing.
            object obj2 = this._Indices[Code];
            if ((obj2 != null) && (obj2 is int))
            {
                int num = (int)obj2;
                if (num < this._Values.Count)
                {
                    this._Values.RemoveAt(num);
                    this._Indices.Remove(Code);
                    // Keys are gathered first and updated in a second loop, because changing a
                    // Hashtable's values while enumerating it invalidates the enumerator.
                    ArrayList list = new ArrayList();
                    foreach (DictionaryEntry entry in this._Indices)
                    {
                        int num2 = (int)entry.Value;
                        // Only entries after the removed one move: with a→0, b→1, c→2, removing b
                        // leaves a→0 and c→1.
                        if (num2 > num)
                        {
                            list.Add(entry.Key);
                        }
                    }
                    foreach (string key in list)
                    {
                        this._Indices[key] = ((int)this._Indices[key]) - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1 instead of throwing, so callers must check
        /// the result.
        /// </summary>
        public MemberRole this[int Index]
        {
            get   
            {
                if ((Index < 0) || (Index >= this._Values.Count))
                {
                    return null;
                }
                return (this._Values[Index] as MemberRole);
            }
        }
        public void CopyTo(Array array, int index)
        {
            this._Values.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return this._Values.Count;
            }
        }

        /// <summary>
        /// Reports no built-in locking; callers that share a collection across threads lock on
        /// SyncRoot, which is the collection itself.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }
        public IEnumerator GetEnumerator()
        {
            return this._Values.GetEnumerator();
        }
    }
    /// <summary>
    /// 用户用户容器
    /// </summary>
    public sealed class MemberUserCollection : ICollection
    {
        private Hashtable _Indices;
        private bool _ReadOnly;
        private ArrayList _Values;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberUserCollection()
        {
            this._Indices = new Hashtable(10, StringComparer.CurrentCultureIgnoreCase);
            this._Values = new ArrayList();
        }
        
        #region 内部构造函数
        internal MemberUserCollection(UserInfoPack[] Users)
            : this()
        {
            if (Users != null && Users.Length>0)
            {
                foreach (UserInfoPack user in Users)
                {
                    this.Add(new MemberUser(user));
                }
            }
        }
        #endregion
        private MemberUserCollection(Hashtable indices, ArrayList values) 
        {
            this._Indices = (Hashtable)indices.Clone();
            this._Values = (ArrayList)values.Clone();
        }
        /// <summary>
        /// 添加新用户对象
        /// </summary>
        /// <param name="user"></param>
        public void Add(MemberUser user)
        {
            if (user == null)
            {
                throw new System.ArgumentNullException("user");
            }
            if (this._ReadOnly)
            {
                throw new System.NotSupportedException();
            }
            int num = this._Values.Add(user);
            try
            {
                // Indexer assignment replaces a repeated ID instead of throwing: adding two users
                // with ID 7 keeps both in _Values, with the table pointing at the later position.
                this._Indices[user.UserID] = num;
            }
            catch
            {
                this._Values.RemoveAt(num);
                throw;
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            this._Values.Clear();
            this._Indices.Clear();
        }

        /// <summary>
        /// 设定只读
        /// </summary>
        public void SetReadOnly()
        {
            if (!this._ReadOnly)
            {
                this._ReadOnly = true;
                this._Values = ArrayList.ReadOnly(this._Values);
            }
        }
        /// <summary>
        /// 去除一用户
        /// </summary>
        /// <param name="UserID"></param>
        public void Remove(int UserID)
        {
            if (this._ReadOnly)
            {
                throw new System.NotSupportedException();
            }
            // The int argument is boxed as the key, matching the boxed ints stored by Add; an ID
            // that is not present gives null, and nothing is removed.
            object obj2 = this._Indices[UserID];
            if ((obj2 != null) && (obj2 is int))
            {
                int num = (int)obj2;
                if (num < this._Values.Count)
                {
                    this._Values.RemoveAt(num);
                    this._Indices.Remove(UserID);
                    ArrayList list = new ArrayList();
                    foreach (DictionaryEntry entry in this._Indices)
                    {
                        int num2 = (int)entry.Value;
                        // Positions above the removed one drop by one: IDs 5→0, 9→1, 12→2 become
                        // 5→0, 12→1 after 9 is removed.
                        if (num2 > num)
                        {
                            list.Add(entry.Key);
                        }
                    }
                    foreach (int key in list)
                    {
                        this._Indices[key] = ((int)this._Indices[key]) - 1;
                    }
                }
            }
        }
        /// <summary>
        /// 数组索引器
        /// </summary>
        public MemberUser this[int Index]
        {
            get   
            {
                if ((Index < 0) || (Index >= this._Values.Count))
                {
                    return null;
                }
                return (this._Values[Index] as MemberUser);
            }
        }

        public void CopyTo(Array array, int index)
        {
            this._Values.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return this._Values.Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this._Values.GetEnumerator();
        }
    }
}
