/*
 * Describes one rule for which alarms are sent and to whom. Three flags pick the alarm events
 * (raised, cleared, acknowledged), further fields give a condition, group, station and priority,
 * and ReceiverIDs lists the recipients. The class only carries and serializes this data, with
 * Write, Read and WriteLength handling all twelve fields in one shared order.
 */
namespace MELRIMEX
{
using System.Collections.Generic;
using Seldenor;


/// <summary>
/// 消息目标过滤器
/// </summary>
public class BrkAlmSendFilter: ISeldenorSerializable
{
	public bool bSendAlarm;	// 发送方向：报警产生时发送
	public bool bSendResume;	// 发送方向：报警消除时发送
	public bool bSendConfirm;	// 发送方向：报警确认时发送
	public int AlarmType;	// 0 模拟量报警
	public string FilterName;	// 过滤器名称
	public string ConditionFieldName;	// 过滤器条件字段名称
	public string ConditionFieldValue;	// 过滤器条件取值
	public int AlarmGrpID;	// 报警脱域组ID
	public string AlarmGrpName;	// 报警脱域组名
	public string AlmStation;	// 报警来源工位名
	public int Priority;	// 报警等级
	/// <summary>
	/// Created at declaration so that Write, WriteLength and Read each get a list object from the
	/// start. Read hands this same instance to the reader rather than assigning a new one.
	/// </summary>
	public List<int> ReceiverIDs = new List<int>();	// 接收者ID集合

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(bSendAlarm);
		seldenorWriter.Write(bSendResume);
		seldenorWriter.Write(bSendConfirm);
		seldenorWriter.Write(AlarmType);
		seldenorWriter.Write(FilterName);
		seldenorWriter.Write(ConditionFieldName);
		seldenorWriter.Write(ConditionFieldValue);
		seldenorWriter.Write(AlarmGrpID);
		seldenorWriter.Write(AlarmGrpName);
		seldenorWriter.Write(AlmStation);
		seldenorWriter.Write(Priority);
		seldenorWriter.Write(ReceiverIDs);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		bSendAlarm = seldenorReader.ReadBoolean();
		bSendResume = seldenorReader.ReadBoolean();
		bSendConfirm = seldenorReader.ReadBoolean();
		AlarmType = seldenorReader.ReadInt32();
		FilterName = seldenorReader.ReadString();
		ConditionFieldName = seldenorReader.ReadString();
		ConditionFieldValue = seldenorReader.ReadString();
		AlarmGrpID = seldenorReader.ReadInt32();
		AlarmGrpName = seldenorReader.ReadString();
		AlmStation = seldenorReader.ReadString();
		Priority = seldenorReader.ReadInt32();
		// Unlike the scalar fields, the list is not reassigned. Code that held a reference to
		// ReceiverIDs before Read still points at the same list object afterwards.
		seldenorReader.Read(ReceiverIDs);
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(bSendAlarm);
			length += SeldenorWriter.LengthOf(bSendResume);
			length += SeldenorWriter.LengthOf(bSendConfirm);
			length += SeldenorWriter.LengthOf(AlarmType);
			length += SeldenorWriter.LengthOf(FilterName);
			length += SeldenorWriter.LengthOf(ConditionFieldName);
			length += SeldenorWriter.LengthOf(ConditionFieldValue);
			length += SeldenorWriter.LengthOf(AlarmGrpID);
			length += SeldenorWriter.LengthOf(AlarmGrpName);
			length += SeldenorWriter.LengthOf(AlmStation);
			length += SeldenorWriter.LengthOf(Priority);
			length += SeldenorWriter.LengthOf(ReceiverIDs);
			return length;
		}
	}
}

}
