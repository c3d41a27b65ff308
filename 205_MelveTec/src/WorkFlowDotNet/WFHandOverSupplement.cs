/*
 * Keeps an old entry point available while the Obsolete attribute, with its error flag set, makes
 * any use a compile error. Construction accepts only one of two mask strings, and the handover
 * call passes the request on to WFSupplement.
 */
using System;
using MelveTec.WorkFlowDotNet.Quirks;

//注：为了兼容性，保留此类型，但是此类型即将废除，复制粘贴出链接，在使用该类对象后直接return出方法即可

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 存储补充业务类
    /// </summary>
    [Obsolete("本移交类型即将废除，请使用MelveTec.WorkFlowDotNet.Quirks.WFSupplement类替代本类型",true)]
    public class WFHandOverSupplement
    {
        /// <summary>
        /// 约束mask，必须是"monstrosity"，用于开发人员看到调用时必须注释相关<see cref="WFSupplement"/>
        /// </summary>
        /// <param name="mask"></param>
        /// <exception cref="Exception"></exception>
        public WFHandOverSupplement(string mask)
        {
            // string.Compare here ignores case. Any other mask, null included, throws.
            if (string.Compare(mask, "monstrosity", true) != 0 && string.Compare(mask, "国土专用", true) != 0)
            {
                throw new Exception("mask 错误，请勿使用本类型及其方法");
            }
        }

        /// <summary>
        /// [来自 移交访问接口 移交进入]：模型:2,参数：17:根据已经选人的数据情况计算结点
        /// 修改时限更改至编辑的部分,应该是支持暂停(必须回退该结点,导致重新办理),但是不好做之前的核实
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="AcceptorPacks"></param>
        public string HandOverStepEntry(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptorPacks)
        {
            // Each call creates a new WFSupplement with an accepted mask and returns its result
            // unchanged.
            return new WFSupplement("monstrosity").HandOverStepEntry(handinfo, AcceptorPacks);

        }
    }
}
