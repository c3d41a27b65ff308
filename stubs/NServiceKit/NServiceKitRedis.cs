// Stand-in for the NServiceKit.Redis client library, which no registry serves. The project names
// only its namespace (048's IncidentOperClient imports it and calls nothing from it); the Redis
// cache the services use is CityServer.Lawer.Redis.Cache, on the served FreeRedis.
namespace NServiceKit.Redis
{
}
