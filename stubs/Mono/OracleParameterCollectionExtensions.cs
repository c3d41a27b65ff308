// Stand-in for OracleParameterCollection.AddWithValue(string, object), which Mono's System.Data.OracleClient
// does not have (a method that calls it cannot even be compiled at run time, whichever database the
// settings select): adds a parameter of that name and value, as .NET does.
namespace System.Data.OracleClient
{
    public static class OracleParameterCollectionExtensions
    {
        public static OracleParameter AddWithValue(this OracleParameterCollection parameters, string parameterName, object value)
        {
            return parameters.Add(new OracleParameter(parameterName, value));
        }
    }
}
