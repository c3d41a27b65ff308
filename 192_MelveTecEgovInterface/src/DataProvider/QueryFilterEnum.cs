namespace MelveTec.EgovInterface.DataProvider
{
public enum FieldEnum
{
    ID0,
    CaseNo,
    CaseName,
    FlowName,
    FlowID,
    ActiveName,
    ActiveID,
    UnderTakenManName,
    UnderTakenID,
    MainUnderTakenID,
    Opinion,
    UnderTakenTime,
    DelayTime,
    Remark,
    CaseState,
    PreActiveName,
    PreStepUnderTakenManName,
    HandOverDirectFlag,
    ActiveLimit,
    ActiveLiveTime,
    CaseBindNum,
    CaseBinderID,
    FirstEventCode,
    CollateralInfo,
    HasFinish,
    MainUnderTakenName,
    HandOverDirectName,
    SuperviseInfo,
    SuperviseID,
    ParamsQueryString,
    PageEntryUrl,
    ViewEntryUrl,
    UrgencyLevel
}

public enum FiledDataSourceEnum
{
    SQLText,
    ReflectMethod
}

public enum QueryFilterEnum
{
    NewStep,
    GeneralDoingStep,
    DoingStep,
    GeneralDoneStep,
    AbsoluteDoneStep,
    DoneStep,
    PageSize,
    PageIndex,
    OrderField,
    SortAscending,
    ID0,
    CaseNo,
    CaseName,
    FlowID,
    FlowName,
    ActiveID,
    ActiveName,
    TransactorID,
    TransactorName,
    MainTransactorID,
    MainTransactorName,
    TransactOpinion,
    StepStatus,
    HandOverFlag,
    SpareTime,
    CustomeQueryCondition,
    AcceptDate,
    DelayTime,
    SequenceNO,
    Remark,
    Prestep,
    Supervised,
    GroupBindID,
    DoneDate,
    PreTransactorName,
    PreTransactorID,
    ExcludeBinded,
    // The names the workflow web service's task query uses for the same filters.
    FilterTaskDoing = DoingStep,
    FilterTaskQueryMode = GeneralDoingStep,
    FilterTaskExecutor = TransactorID,
    FilterPageMaxSum = PageSize,
    FilterPageBeginIndex = PageIndex
}

public enum QueryOperate
{
    Inline,
    Equal,
    Less,
    LessAndEqual,
    Great,
    GreatAndEqual,
    Like,
    In
}
}
