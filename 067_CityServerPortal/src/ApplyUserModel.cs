/*
 * Adds a companyName field to the fields inherited from userModel.
 */
namespace CityServer.Portal
{
    public class ApplyUserModel:userModel
    {
        public string companyName;
    }
}
