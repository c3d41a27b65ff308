namespace MELRIMEX
{

/// <summary>
/// Wraps a generic proxy as the typed callback interface.
/// </summary>
public sealed class QUARALIACallbackHelper
{
    // Attempts to cast the specified object to the class or
    // interface from which this class derives.
    // If the cast fails, returns null.
    public static QUARALIACallback UncheckedCast (Seldenor.IProxyObject objectProxy)
    {
        QUARALIACallbackProxyImpl destObject = new QUARALIACallbackProxyImpl();
        // CopyFrom returning false yields null rather than an exception, so callers must check the
        // result.
        if (destObject.CopyFrom(objectProxy) == false)
        {
            return null;
        }
        return destObject;
    }
}

}
