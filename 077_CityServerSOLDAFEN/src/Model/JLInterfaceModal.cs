namespace CityServer.SOLDAFEN.Model
{
    public class JLInterfaceModal
    {
        public JLInterfaceModal()
        {

        }
    }
}
