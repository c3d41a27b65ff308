/*
 * Defines two kinds, OU and USER, with explicit values 1 and 2.
 */
using Newtonsoft.Json;

namespace CityServer.DataTypes
{
    public enum TypeEnum
    {
        OU = 1, USER = 2
    }
}
