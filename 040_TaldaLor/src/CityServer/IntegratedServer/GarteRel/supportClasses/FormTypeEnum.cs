/*
 * Names the report form kinds with Chinese identifiers, declared in order.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public enum FormTypeEnum
    {
        水厂日检表, 出厂水月检表, 原水月检表, 管网水月检表, 末梢水月检表
    }
}
