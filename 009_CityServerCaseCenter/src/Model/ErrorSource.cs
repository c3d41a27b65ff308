/*
 * Classifies where an error originated, using explicit numeric codes.
 */
namespace CityServer.CaseCenter.Model
{
    public enum ErrorSource
    {
        Service=0,
        GISServer =1,
        /// <summary>
        /// Catch-all source, numbered 99 rather than following on from 1.
        /// </summary>
        Other = 99
    }
}
