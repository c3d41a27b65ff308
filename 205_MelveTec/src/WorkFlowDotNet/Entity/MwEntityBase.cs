/*
 * Lets derived entities be cloned shallowly, so referenced objects such as handlers stay shared.
 */
using System;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 可复制的实体基类。
    /// </summary>
    [Serializable]
    public class MwEntityBase : ICloneable
    {
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
