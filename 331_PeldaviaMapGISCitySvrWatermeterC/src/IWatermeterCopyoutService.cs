/*
 * Declares the WCF operations a client calls for meter reading. They read a table's column list
 * and build meter information from plan IDs. They create, update, delete and assign reading plans
 * and their meter records. They also upload and import Excel files and fetch feedback, exceptions
 * and reader statistics. Most plan and record calls take an ItemType that chooses the Resource or
 * Execution side. Results return through out parameters, which WCF carries in the reply message,
 * or as int values. ImportExcelWaterMeters reads a file that UploadExcelFile must already have
 * placed on the server.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// Only members marked OperationContract are exposed to clients, and their out and return
    /// values form the reply. DeletePlans names its table by string and takes plan IDs as doubles.
    /// DeletePlanItem and DeleteRecordItem instead take int IDs and an ItemType.
    /// AddOrUpdateSingleRecord, ReceiveSerializedWaterMeter and UpdatePlanArea each carry an
    /// UpdateToResource flag besides the ItemType. ReceiveSerializedWaterMeter takes its meters as
    /// one string rather than a list.
    /// </summary>
    [ServiceContract]
    public interface IWatermeterCopyoutService
    {
        /// <summary>
        /// 根据数据表名获取表结构
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tableColumns"></param>
        [OperationContract]
        void GetTableColumns(string tableName, out List<TableColumn> tableColumns);

        /// <summary>
        /// 根据临时抄表计划图层名称和ID集合获取询户信息的函数
        /// </summary>
        /// <param name="receivedPlans">ID集合</param>
        /// <param name="noAuxDataBDHs">没有辅助信息的表的编号</param>
        /// <param name="waterMeters">返回的结果</param>
        /// <returns>操作成功与否的返回值</returns>
        [OperationContract]
        int GenerateWatermeterInfos(string tableName, string receivedPlans, out List<string> noAuxDataBDHs, out List<WaterMeter> waterMeters);

        /// <summary>
        /// 获取抄表计划
        /// </summary>
        /// <param name="waterMeterPlans"></param>
        [OperationContract]
        void GetWaterMeterPlan(ItemType itemType, out List<WaterMeterPlan> waterMeterPlans);

        /// <summary>
        /// 获取指定抄表计划下所有抄表记录
        /// </summary>
        /// <param name="PlanID"></param>
        /// <param name="waterMeters"></param>
        [OperationContract]
        void GetWaterMeterRecord(int PlanID, ItemType itemType, out List<WaterMeter> waterMeters);

        /// <summary>
        /// 添加/更新抄表计划
        /// </summary>
        /// <param name="waterMeterPlan"></param>
        /// <param name="addOrModify">增加或修改</param>
        /// <returns></returns>
        [OperationContract]
        int AddOrModifyWaterMeterPlan(WaterMeterPlan waterMeterPlan, ItemType itemType, AddOrModify addOrModify);

        /// <summary>
        /// 添加/更新抄表记录
        /// </summary>
        /// <param name="waterMeters"></param>
        /// <param name="addOrModify">增加或修改</param>
        /// <returns></returns>
        [OperationContract]
        int AddOrModifyWaterMeter(List<WaterMeter> waterMeters, ItemType itemType, AddOrModify addOrModify);
        /// <summary>
        /// 删除抄表计划
        /// </summary>
        /// <param name="PlanIDs"></param>
        /// <param name="itemType"></param>
        /// <returns></returns>
        [OperationContract]
        int DeletePlanItem(List<int> PlanIDs, ItemType itemType);

        /// <summary>
        /// 删除抄表记录
        /// </summary>
        /// <param name="RecordIDs"></param>
        /// <param name="itemType"></param>
        /// <returns></returns>
        [OperationContract]
        int DeleteRecordItem(List<int> RecordIDs, ItemType itemType);

        /// <summary>
        /// 计划分配
        /// </summary>
        /// <param name="assignPlan"></param>
        /// <returns></returns>
        [OperationContract]
        int AssignPlan(AssignPlan assignPlan);

        /// <summary>
        /// 获取抄表员信息
        /// </summary>
        /// <param name="patrolMen"></param>
        [OperationContract]
        void GetPatrolMen(out List<PatrolMenMod> patrolMen);

        /// <summary>
        /// 批量删除抄表计划
        /// </summary>
        /// <param name="planIDs">要删除的抄表计划ID的集合</param>
        /// <returns></returns>
        [OperationContract]
        int DeletePlans(List<double> planIDs, string tableName);

        /// <summary>
        /// 获取完成情况
        /// </summary>
        /// <param name="executeID"></param>
        /// <param name="feedBack"></param>
        [OperationContract]
        void GetFeedBack(int executeID, out WMFeedBack feedBack);


        /// <summary>
        /// 获取数据库中新的计划ID
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        [OperationContract]
        int GetNewPlanId(string tableName);

        /// <summary>
        ///  添加或修改单个表计记录
        /// </summary>
        /// <param name="waterMeter"></param>
        /// <param name="UpdatetoResource"></param>
        /// <param name="addOrModify"></param>
        /// <returns></returns>
        [OperationContract]
        int AddOrUpdateSingleRecord(WaterMeter waterMeter, ItemType itemType, bool UpdatetoResource, AddOrModify addOrModify);

        /// <summary>
        /// 上传Excel文件到服务器
        /// </summary>
        /// <param name="uploader"></param>
        /// <param name="fileBytes"></param>
        [OperationContract]
        void UploadExcelFile(string uploader, byte[] fileBytes);

        /// <summary>
        /// 导入已经上传的Excel文件中的数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="planID"></param>
        /// <param name="waterMeters"></param>
        /// <returns></returns>
        [OperationContract]
        int ImportExcelWaterMeters(string userName, int planID, out List<WaterMeter> waterMeters);

        /// <summary>
        /// 接收表计信息
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="UpdateToResource"></param>
        /// <returns></returns>
        [OperationContract]
        int ReceiveSerializedWaterMeter(string WaterMetersString, ItemType itemType, bool UpdateToResource);

        /// <summary>
        /// 巡检员日常工作统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end);

        /// <summary>
        /// 根据表计ID获取该表计T_WatermeterExceptions中所有抄表异常信息
        /// </summary>
        /// <param name="waterMeterID"></param>
        /// <param name="waterMeterExceptions"></param>
        [OperationContract]
        void GetWaterMeterExceptions(int waterMeterID, out List<WaterMeterException> waterMeterExceptions);

        /// <summary>
        /// 更新计划辖区
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="planArea"></param>
        /// <returns></returns>
        [OperationContract]
        int UpdatePlanArea(int planID, string planArea, ItemType itemType, bool UpdateToResource);
    }
}
