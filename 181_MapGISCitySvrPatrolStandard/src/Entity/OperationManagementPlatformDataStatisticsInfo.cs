namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 作业运营管理平台-数据统计的结果集实例类
    /// </summary>
    public class OperationManagementPlatformDataStatisticsInfo
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 在线时长 (小时)
        /// </summary>
        public string OnlineTime { get; set; }
        /// <summary>
        /// 在线里程（公里）
        /// </summary>
        public string OnlineMileage { get; set; }
        /// <summary>
        /// 巡线覆盖里程（公里）
        /// </summary>
        public string CoverMileage { get; set; }
        /// <summary>
        /// 订单数量（订单类型：应急抢修类）
        /// </summary>
        public string OrderAmountType1 { get; set; }
        /// <summary>
        /// （订单类型：应急抢修类）待执行订单量
        /// </summary>
        public string PendingOrderAmountType1 { get; set; }
        /// <summary>
        /// （订单类型：应急抢修类）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType1 { get; set; }
        /// <summary>
        /// （订单类型：应急抢修类）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType1 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：市政违章类）
        /// </summary>
        public string OrderAmountType2 { get; set; }
        /// <summary>
        /// （订单类型：市政违章类）待执行订单量
        /// </summary>
        public string PendingOrderAmountType2 { get; set; }
        /// <summary>
        /// （订单类型：市政违章类）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType2 { get; set; }
        /// <summary>
        /// （订单类型：市政违章类）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType2 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：日常维抢修）
        /// </summary>
        public string OrderAmountType3 { get; set; }
        /// <summary>
        /// （订单类型：日常维抢修）待执行订单量
        /// </summary>
        public string PendingOrderAmountType3 { get; set; }
        /// <summary>
        /// （订单类型：日常维抢修）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType3 { get; set; }
        /// <summary>
        /// （订单类型：日常维抢修）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType3 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：巡检工单）
        /// </summary>
        public string OrderAmountType4 { get; set; }
        /// <summary>
        /// （订单类型：巡检工单）待执行订单量
        /// </summary>
        public string PendingOrderAmountType4 { get; set; }
        /// <summary>
        /// （订单类型：巡检工单）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType4 { get; set; }
        /// <summary>
        /// （订单类型：巡检工单）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType4 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：生产工单）
        /// </summary>
        public string OrderAmountType5 { get; set; }
        /// <summary>
        /// （订单类型：生产工单）待执行订单量
        /// </summary>
        public string PendingOrderAmountType5 { get; set; }
        /// <summary>
        /// （订单类型：生产工单）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType5 { get; set; }
        /// <summary>
        /// （订单类型：生产工单）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType5 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：安检工单）
        /// </summary>
        public string OrderAmountType6 { get; set; }
        /// <summary>
        /// （订单类型：安检工单）待执行订单量
        /// </summary>
        public string PendingOrderAmountType6 { get; set; }
        /// <summary>
        /// （订单类型：安检工单）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType6 { get; set; }
        /// <summary>
        /// （订单类型：安检工单）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType6 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：抄表工单）
        /// </summary>
        public string OrderAmountType7 { get; set; }
        /// <summary>
        /// （订单类型：抄表工单）待执行订单量
        /// </summary>
        public string PendingOrderAmountType7 { get; set; }
        /// <summary>
        /// （订单类型：抄表工单）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType7 { get; set; }
        /// <summary>
        /// （订单类型：抄表工单）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType7 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：取气计划作业票）
        /// </summary>
        public string OrderAmountType8 { get; set; }
        /// <summary>
        /// （订单类型：取气计划作业票）待执行订单量
        /// </summary>
        public string PendingOrderAmountType8 { get; set; }
        /// <summary>
        /// （订单类型：取气计划作业票）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType8 { get; set; }
        /// <summary>
        /// （订单类型：取气计划作业票）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType8 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：停复气作业票）
        /// </summary>
        public string OrderAmountType9 { get; set; }
        /// <summary>
        /// （订单类型：停复气作业票）待执行订单量
        /// </summary>
        public string PendingOrderAmountType9 { get; set; }
        /// <summary>
        /// （订单类型：停复气作业票）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType9 { get; set; }
        /// <summary>
        /// （订单类型：停复气作业票）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType9 { get; set; }
        /// <summary>
        /// 订单数量（订单类型：动火作业票）
        /// </summary>
        public string OrderAmountType10 { get; set; }
        /// <summary>
        /// （订单类型：动火作业票）待执行订单量
        /// </summary>
        public string PendingOrderAmountType10 { get; set; }
        /// <summary>
        /// （订单类型：动火作业票）执行中订单量
        /// </summary>
        public string BeingProcessedOrderAmountType10 { get; set; }
        /// <summary>
        /// （订单类型：动火作业票）已执行订单量
        /// </summary>
        public string ProcessedOrderAmountType10 { get; set; }

        /// <summary>
        /// 作业设备的账号数量
        /// </summary>
        public string MachineAccountAmountType1 { get; set; }

        /// <summary>
        /// 作业设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType1 { get; set; }

        /// <summary>
        /// 作业设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType1 { get; set; }

        /// <summary>
        /// 作业设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType1 { get; set; }
        /// <summary>
        /// 作业设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType1 { get; set; }
        /// <summary>
        /// 巡检设备的账号数量
        /// </summary>
        public string MachineAccountAmountType2 { get; set; }

        /// <summary>
        /// 巡检设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType2 { get; set; }

        /// <summary>
        /// 巡检设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType2 { get; set; }

        /// <summary>
        /// 巡检设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType2 { get; set; }
        /// <summary>
        /// 巡检设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType2 { get; set; }
        /// <summary>
        /// 生产设备的账号数量
        /// </summary>
        public string MachineAccountAmountType3 { get; set; }

        /// <summary>
        /// 生产设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType3 { get; set; }

        /// <summary>
        /// 生产设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType3 { get; set; }

        /// <summary>
        /// 生产设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType3 { get; set; }
        /// <summary>
        /// 生产设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType3 { get; set; }
        /// <summary>
        /// 安检设备的账号数量
        /// </summary>
        public string MachineAccountAmountType4 { get; set; }

        /// <summary>
        /// 安检设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType4 { get; set; }

        /// <summary>
        /// 安检设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType4 { get; set; }

        /// <summary>
        /// 安检设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType4 { get; set; }
        /// <summary>
        /// 安检设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType4 { get; set; }
        /// <summary>
        /// 抄表设备的账号数量
        /// </summary>
        public string MachineAccountAmountType5 { get; set; }

        /// <summary>
        /// 抄表设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType5 { get; set; }

        /// <summary>
        /// 抄表设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType5 { get; set; }

        /// <summary>
        /// 抄表设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType5 { get; set; }
        /// <summary>
        /// 抄表设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType5 { get; set; }
        /// <summary>
        /// 客服设备的账号数量
        /// </summary>
        public string MachineAccountAmountType6 { get; set; }

        /// <summary>
        /// 客服设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType6 { get; set; }

        /// <summary>
        /// 客服设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType6 { get; set; }

        /// <summary>
        /// 客服设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType6 { get; set; }
        /// <summary>
        /// 客服设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType6 { get; set; }
        /// <summary>
        /// 客服设备的账号数量
        /// </summary>
        public string MachineAccountAmountType7 { get; set; }

        /// <summary>
        /// 客服设备的下发的工单数量
        /// </summary>
        public string MachineTaskAmountType7 { get; set; }

        /// <summary>
        /// 客服设备对应的账号收到的待处理的工单数量
        /// </summary>
        public string PendingAccountTaskAmountType7 { get; set; }

        /// <summary>
        /// 客服设备对应的账号收到的处理中的工单数量
        /// </summary>
        public string BeingProcessTaskAmountType7 { get; set; }
        /// <summary>
        /// 客服设备对应的账号收到的已处理的工单数量
        /// </summary>
        public string ProcessedTaskAmountType7 { get; set; }
        /// <summary>
        /// 通气站点类型数量
        /// </summary>
        public string StationAmount { get; set; }
        /// <summary>
        /// 设备数量
        /// </summary>
        public string EquipmentAmount { get; set; }
    }
}
