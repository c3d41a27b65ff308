/*
 * Declares an enumeration with two values for sex.
 */
namespace CityServer.Maintenance.PeldaVex
{
    public enum SexEnum
    {
        /// <summary>
        /// Male comes first, so it has value zero and is the default.
        /// </summary>
        Male,
        Female
    }
}
