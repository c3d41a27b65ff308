/*
 * Pairs an integer count and a double rate with a time label.
 */
namespace CityServer.DMA2.Model
{
    public class LDAndLLModal
    {
        public int ldCount;
        public double lsl;
        public string time;
    }
}
