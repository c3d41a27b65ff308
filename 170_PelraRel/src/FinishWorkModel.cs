/*
 * Pairs a time label with an accepted-project count, both as strings.
 */
namespace PelraRel
{
    public class FinishWorkModel
    {
        public string 时间;
        public string 验收工程数目;
    }
}
