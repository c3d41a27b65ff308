/*
 * Server-side object; Dispatch gets the ObjectHelper that holds the request reader and the reply
 * writer.
 */
namespace Seldenor
{
	public interface IServantObject
	{
		int ObjectIsA(string objectId, ref bool isObject, Context context);
		int ObjectPing(Context context);
		string[] ObjectIds
		{
			get;
		}
		string ObjectId
		{
			get;
		}
		void Dispatch(ObjectHelper helper);
	}
}
