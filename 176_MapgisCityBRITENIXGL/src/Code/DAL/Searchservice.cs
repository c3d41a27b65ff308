///////////////////////////////////////////////////////////////
//  在此文件中包含的是[CitySvr_Repair_Standard]的数据访问对象  //
///////////////////////////////////////////////////////////////

using System.Collections.Generic;
using System.Data.Common;

namespace MapgisCity_BRITENIX_GL.Code.DAL
{
    /// <summary>
    /// 业务字典
    /// </summary>
    public class DicItem
    {
        /// <summary>
        /// Plain public fields with no initializers, so strings start as null and ints as zero;
        /// wParentId refers to another item's wid only by value, and nothing here checks that the
        /// item exists.
        /// </summary>
        public int wid;
        public string wName;
        public string wValue;
        public string wValueEx;
        public string wGroup;
        public int wParentId;
        public string wRemark;
    }


    /// <summary>
    /// 下拉列表可选项基类
    /// </summary>
    public class LevelItemBase
    {
        public int id;
        public string name = "";

        public LevelItemBase()
        {}

        public LevelItemBase(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// Returns only name; because name defaults to the empty string, an item made by the
        /// parameterless constructor prints as nothing.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }

    /// <summary>
    /// 下拉列表可选项
    /// </summary>
    public class LevelItem : LevelItemBase
    {
        public bool isChecked;
        public LevelItemBase parent;
        
        /// <summary>
        /// Allocated up front so callers can add children without a null check; isSingle starts
        /// true.
        /// </summary>
        public List<LevelItem> children = new List<LevelItem>();
        public bool isSingle = true;

        /// <summary>
        /// parent.ToString() is a virtual call, so a chain of LevelItem parents prints every name
        /// joined by dashes: with grandparent "A", parent "B" and this item "C" the result is
        /// "A-B-C". A null parent gives just the name.
        /// </summary>
        public override string ToString()
        {
            if (parent != null)
                return parent.ToString() + "-" + base.ToString();
            return base.ToString();                       
        }
    }
    

    public class FeedbackInfo
    {
        public int CaseID;
        public long StepID;
        public int opPersonID;
        public string opPerson = "";
        public string Photo = "";
        public string Record = "";
        public string Position = "";
        /// <summary>
        /// Creates an array of six null references, not six items, so each slot must be assigned
        /// before use.
        /// </summary>
        public LevelItem[] items = new LevelItem[6];
        public string replayComment = "";
        public string maintenancePerson = "";
    }
}
