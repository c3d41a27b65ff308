/*
 * Empty class with an empty constructor that holds no state.
 */
namespace CityServer.DorleLix
{
    public class Test
    {
        public Test()
        {            
        }
    }
}
