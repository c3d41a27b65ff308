/*
 * Names operation kinds, the four HTTP verbs first and then the report, hot-area and report-scheme
 * actions, each holding its implicit position value from 0 (PUT) to 12 (O_QUERY).
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public enum OperationEnum
    {
        PUT,
        GET,
        POST,
        DELETE,
        // 324's layer reports: a report's operation, query (FQL) or statistics (FGQ).
        FQL,
        FGQ,
        // 257's hot areas: added, changed, looked up.
        ADD,
        UPDATE,
        QUERY,
        // 266's layer report schemes (Report._OperationLayerReport): a scheme added, deleted, changed, looked up.
        O_ADD,
        O_DELETE,
        O_UPDATE,
        O_QUERY
    }
}
