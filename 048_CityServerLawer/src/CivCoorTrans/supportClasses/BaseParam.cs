/*
 * Base class for the transformation parameter sets; paramType holds one of the three type strings,
 * which the JSON converter uses to choose the concrete subclass.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class BaseParam
    {
        public const string TYPE_SEVEN_PARAM = "civTypeSevenParam";
        public const string TYPE_FOUR_PARAM = "civTypeFourParam";
        public const string TYPE_TWO_PARAM = "civTypeTwoParam";
        public string paramType;

        public virtual string GetParamType()
        {
            throw new NotImplementedException();
        }
    }
}
