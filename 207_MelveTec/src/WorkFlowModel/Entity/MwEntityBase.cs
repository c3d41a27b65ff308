/*
 * Gives workflow entities a serializable base whose Clone returns a shallow MemberwiseClone copy
 * that shares any referenced objects.
 */
using System;

namespace MelveTec.WorkFlowModel.Entity
{
    /// <summary>
    /// 实体基类
    /// </summary>
    [Serializable]
    public abstract class MwEntityBase : ICloneable
    {
        protected MwEntityBase()
        {
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
