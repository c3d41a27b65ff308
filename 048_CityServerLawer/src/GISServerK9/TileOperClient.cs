/*
 * Client bound to a server address and port for tile operations; every tile method has an empty
 * body, so calling one sends nothing.
 */
namespace CityServer.Lawer.GISServerK9
{
    using System.Net.Sockets;
    using CityServer.Lawer.GISServerK9.supportClasses;
    using CityServer.LogManager;

    public class TileOperClient : BaseClient
    {
        public TileOperClient(string serverIP, int port)
            : base(serverIP, port)
        {

        }

        public void GetTileInfo()
        {
        }

        public void GetTile()
        { }

        public void CreateTile()
        {
        }

        public void CreateTileBat()
        {
        }
    }
}
