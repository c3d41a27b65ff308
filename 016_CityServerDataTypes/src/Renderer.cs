/*
 * Renderer has no state, so Clone just returns a new, empty Renderer.
 */
namespace CityServer.DataTypes
{
    public class Renderer
    {
        public Renderer Clone()
        {
            return new Renderer();
        }
    }
}
