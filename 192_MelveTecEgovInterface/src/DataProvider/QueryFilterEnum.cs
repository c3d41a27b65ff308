/*
 * Three enums name the fields of a task record, the filters a step query takes and the comparison
 * operators, and a fourth has two values for a field's source. Several members are aliases that
 * take another member's value, so other clients' names land on the same field or filter. An alias
 * is the same number as its target, so a switch or dictionary keyed on these enums cannot tell the
 * two apart. ToString on such a value may give either name.
 */
namespace MelveTec.EgovInterface.DataProvider
{
/// <summary>
/// Unset values count up from 0 in the order declared: ID0 is 0, CaseNo 1, CaseName 2 and
/// UrgencyLevel 32. Inserting a member moves every later value.
/// </summary>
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
    UrgencyLevel,
    // The case box's fields (CaseBoxDoing.ashx): the CASEBOX row of the step's case, and what the
    // engine holds of that case (its number, current handler, activity, begin and end).
    BoxID,
    BoxTitle,
    BoxDescribe,
    BoxSponsor,
    BoxSponsorName,
    DeadLine,
    Resolution,
    BoxAttachment,
    BusineseName,
    CaseBoxID,
    CaseNumber,
    RespName,
    RespID,
    TempStep,
    BoxCreateTime,
    Establish,
    RighteteReformCase,
    Step,
    RealityBegin,
    RealityEnd,
    CaseType,
    BoxStatus,
    BoxFinishTime,
    BusinessType,
    /// <summary>
    /// Citys ends the counted run at 57, well below the 100 and 101 set for SysCode and Position,
    /// so those two collide with no other member.
    /// </summary>
    Citys,
    // The names of the mobile task list (316's MyFlowTask) for the same fields.
    Name = CaseName,
    TaskType = FlowName,
    TaskRequset = ActiveName,
    UserName = UnderTakenManName,
    TaskTs = UnderTakenTime,
    TaskRemind = ActiveLimit,
    // The names 259's mobile plug-in uses for its own tasks: the case's opinion and the step's begin; the
    // flow's system (FLOWCTRLTBL.所属系统) and the case's reported position (EVENTINFO.PATROLPOSITION).
    CaseOption = Opinion,
    BeginDate = UnderTakenTime,
    SysCode = 100,
    Position = 101
}

public enum FiledDataSourceEnum
{
    SQLText,
    ReflectMethod
}

/// <summary>
/// Counted values run from NewStep 0 to ExcludeBinded 36, and the case box filters go on from there
/// to Sponsor 41.
/// </summary>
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
    // The case box's filters (CaseBoxDoing.ashx).
    SingalCase,
    DoingCase,
    CaseBoxNewFlag,
    CaseBoxDoneFlag,
    Sponsor,
    // The names the workflow web service's task query uses for the same filters.
    FilterTaskDoing = DoingStep,
    FilterTaskQueryMode = GeneralDoingStep,
    FilterTaskExecutor = TransactorID,
    FilterPageMaxSum = PageSize,
    FilterPageBeginIndex = PageIndex,
    // The steps a user has in hand, new or under way, of cases not archived (322's patrol service's events to handle), and the
    // steps in their usual order (no field named).
    WFAbleToTackle = 100,
    Order = 101,
    // The names 322's patrol service gives filters the engine has: the steps a user has done, the page's size, the user.
    DistinctFlows = GeneralDoneStep,
    PageCount = PageSize,
    FilterInnerStaffId = TransactorID,
    // The names the mobile task list (316's MyFlowTask) uses: a flow's steps, the user's own steps,
    // steps outside sub-flows, steps not yet handled, at most a number of steps.
    FilterByCaseTagWFlowId = FlowID,
    UserIDFinishID = TransactorID,
    /// <summary>
    /// The count jumps to 1000 here, so FilterByNoDealTs is 1001 and QueryWithLimitedNum is 1002;
    /// IsFinished below therefore equals 1001.
    /// </summary>
    QueryWithNoChild = 1000,
    FilterByNoDealTs,
    QueryWithLimitedNum,
    // The names 259's mobile plug-in uses for its own tasks: the flow, the user's steps, the most listed, the
    // steps not yet handled (316's FilterByNoDealTs); and those that are no co-worker's (会办标志 0), which may be handed on.
    FlowId = FlowID,
    UserHaveGroup = TransactorID,
    MaxNumber = PageSize,
    IsFinished = FilterByNoDealTs,
    /// <summary>
    /// Set to 1010 directly, apart from the run that starts at 1000.
    /// </summary>
    HasHandOverAthourity = 1010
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
