using System;

namespace Peldavia.MapGISCitySvr.ProjectMng
{
    /// <summary>
    /// ProjectMng 动态库抽象工厂接口
    /// </summary>
    public interface IProjectMngFactory : Lawer.Base.IServiceFactory,ICloneable
    {
        #region 项目管理
        /// <summary>
        /// 添加项目
        /// </summary>
        /// <param name="ConnMsg">连接信息</param>
        /// <param name="SendPersonName">报装人</param>
        /// <param name="SendPersonTel">报装人电话</param>
        /// <param name="Datetime">项目报装时间</param>
        /// <param name="ProjectNo">项目编号</param>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="ProjectState">项目状态</param>
        /// <param name="ProjectInfor">项目信息</param>
        /// <param name="ProjectNote">项目备注</param>
        /// <param name="UpLoadFile">上传文件</param>
        /// <param name="AreaRange">项目范围</param>
        /// <param name="EquipType">设备类型</param>
        /// <param name="EquipEntityIDs">设备编号集</param>
        /// <param name="ProjectProperty">项目属性</param>
        /// <param name="PipeMaterial">管段材料</param>
        /// <param name="CoverTime">管段覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门属性</param>
        /// <param name="RepairRecord">维修记录</param>
        /// <returns></returns>
        InsertRnt AddProject(string ConnMsg, string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord);



        /// <summary>
        /// 删除项目
        /// </summary>
        /// <param name="ConnMsg">连接信息</param>
        /// <param name="IDList">ID数组</param>
        /// <returns></returns>
        Rnt DelProject(string ConnMsg,string IDList);

        /// <summary>
        /// 修改项目
        /// </summary>
        /// <param name="ConnMsg">连接信息</param>
        /// <param name="ID">唯一ID</param>
        /// <param name="SendPersonName">报装人</param>
        /// <param name="SendPersonTel">报装人电话</param>
        /// <param name="Datetime">项目报装时间</param>
        /// <param name="ProjectNo">项目编号</param>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="ProjectState">项目状态</param>
        /// <param name="ProjectInfor">项目信息</param>
        /// <param name="ProjectNote">项目备注</param>
        /// <param name="UpLoadFile">上传文件</param>
        /// <param name="AreaRange">项目范围</param>
        /// <param name="EquipType">设备类型</param>
        /// <param name="EquipEntityIDs">设备编号集</param>
        /// <param name="ProjectProperty">项目属性</param>
        /// <param name="PipeMaterial">管段材料</param>
        /// <param name="CoverTime">管段覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门属性</param>
        /// <param name="RepairRecord">维修记录</param>
        /// <returns></returns>
        Rnt UpdateProject(string ConnMsg,
            string ID,
            string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord);
        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="ConnMsg">连接信息</param>
        /// <returns></returns>
        Project GetProjectList(string ConnMsg);

        #endregion
    }
}
