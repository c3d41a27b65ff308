namespace CityServer.TZ.Model
{
    using System.Collections.Generic;
    using System.Linq;

    // The types that the service's contract, its data layer (CaseManageOper) and its hooks (PatrolInterface) name
    // and no file holds, with the members they read and write.

    /// <summary>A code and its name in the materials' word book (tb_sys_wordbook: wbno, wbval2).</summary>
    public class Value
    {
        public string name;
        public string number;
    }

    /// <summary>The choices of a material's type, name, specification and unit.</summary>
    public class MaterialStore
    {
        public List<Value> materialType = new List<Value>();
        public List<Value> materialName = new List<Value>();
        public List<Value> materialSpec = new List<Value>();
        public List<Value> materialUnit = new List<Value>();
    }

    /// <summary>A node of the materials' tree: type, its names, their specifications, their unit.</summary>
    public class MaterialItem
    {
        public string name;
        public string no;
        public List<MaterialItem> subItems = new List<MaterialItem>();
    }

    /// <summary>A specification's row of the word book with the codes of its type (wbval1), name (wbval3) and unit (wbval4).</summary>
    public class MaterialRaw : MaterialItem
    {
        public string wbval1;
        public string wbval3;
        public string wbval4;

        public static List<MaterialItem> convertToItemList(List<MaterialRaw> raws)
        {
            return raws.Select(r => new MaterialItem { name = r.name, no = r.no, subItems = r.subItems }).ToList();
        }
    }

    /// <summary>A material used on a repair case, as the client posts it.</summary>
    public class MaterialInfo
    {
        public string caseCode;
        public string materialType;
        public string materialName;
        public string materialSpec;
        public string materialUnit;
        public string materialNub;
        public string reportTime;
        public string reportUser;
        public string reportDept;
    }

    /// <summary>A line of the repair forms: a case's repair and one of its materials.</summary>
    public class RepairModel
    {
        public string 热线单据编号;
        public string 接报时间;
        public string 维修开始时间;
        public string 维修完成时间;
        public string 处理人员;
        public string 客户地址;
        public string 反映问题大类;
        public string 反映问题小类;
        public string 管径;
        public string 材料名称;
        public string 材料规格;
        public string 数量;
        public string 材料单位;
        public string 信息来源;
        public string 备注;
    }

    /// <summary>A line of the materials' store list.</summary>
    public class MaterialStoreInfo
    {
        public string 编号;
        public string 材料类型;
        public string 材料名称;
        public string 材料规格;
        public string 材料单位;
        public string 更新时间;
        public string 更新人员;
        public string 材料类型编号;
        public string 材料名称编号;
        public string 材料单位编号;
    }

    /// <summary>A parameter of the hotline web service's request (<c>&lt;param name='FieldName'&gt;FieldValue&lt;/param&gt;</c>).</summary>
    public class HotLineParams
    {
        public string FieldName;
        public string FieldValue;

        public HotLineParams(string fieldName, string fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
        }
    }

    /// <summary>The hotline web service's operations, as PatrolInterface.XMLToObject numbers them.</summary>
    public enum HotLineType
    {
        AcceptBill = 1,
        GetBillStatus = 2,
        DealAcceptBillPublic = 3,
        AddDealMaterial = 4,
        DeleteDealMaterial = 5,
        UpdateBillPublic = 6,
        BackDealAcceptBillPublic = 7,
    }
}

namespace CityServer.TZ.Model.ReturnChange
{
    // The hotline web service's answers (<result>...</result>), read by XmlSerializer.

    public class WorkStatusResult
    {
        public bool success;
        public string error;
    }

    public class HotLineNoResult : WorkStatusResult
    {
        public string billno;
    }

    public class HotLineStatusResult : WorkStatusResult
    {
        public string billstatus;
    }

    public class AddMaterial : WorkStatusResult
    {
        public string batch;
    }
}

namespace CityServer.TZ
{
    using System.Collections.Generic;

    /// <summary>A department (处室) and its active users, as EventStatisticsOper.GetDepartment lists them.</summary>
    public class EventDep
    {
        public string department;
        public List<DepartmentMember> person = new List<DepartmentMember>();
    }

    public class DepartmentMember
    {
        public int id;
        public string name;
    }
}
