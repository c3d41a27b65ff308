/*
 * An immutable decimal interval whose fields are set only in constructors; an omitted end stays
 * decimal.MaxValue, leaving a one-argument range open-ended upward.
 */
namespace QuareRex.DataStruct
{
    public class DecimalRange
    {
        readonly decimal begin = decimal.MinValue;
        readonly decimal end = decimal.MaxValue;

        public DecimalRange(decimal begin, decimal end)
        {
            this.begin = begin;
            this.end = end;
        }

        public DecimalRange(decimal begin)
        {
            this.begin = begin;
        }

        public decimal Begin
        {
            get { return this.begin; }
        }

        public decimal End
        {
            get { return this.end; }
        }
    }
}
