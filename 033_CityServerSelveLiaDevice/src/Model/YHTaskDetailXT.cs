/*
 * Carries one device point of a task. It has arrival and feedback flags as integers, with names,
 * times and phone model as strings. 是否扫码 is text rather than an int. 设备详情 is a list of
 * FlowNodeMeta, so one point can hold several form metadata sets.
 */
using System.Collections.Generic;
using TelnoDex;

namespace CityServer.SelveLia.Device.Model
{
    /// <summary>
    /// 点巡检任务详情
    /// </summary>
    public class YHTaskDetailXT
    {
       public int ID {get;set;}
       public string 业务名称 { get; set; }
       public string 设备类型 { get; set; }
       public string 设备编号 { get; set; }
       public string 设备名称 { get; set; }
       public int 是否到位 { get; set; }
       public string 到位人 { get; set; }
       public string 到位时间 { get; set; }
       public int 是否反馈 { get; set; }
       public string 反馈人 { get; set; }
       public string 反馈时间 { get; set; }
       public string 反馈手机型号 { get; set; }
       public string 是否扫码 { get; set; }
       public string 设备ID { get; set; }
       public string 所属部门 { get; set; }
       public string 巡检人部门 { get; set; }

       public string IP { get; set; }

       public string 机房名称 { get; set; }

       public List<FlowNodeMeta> 设备详情 { get; set; }
    }
}
