namespace MELRIMEX
{

/// <summary>
/// Wraps a generic proxy as the typed broker interface.
/// </summary>
public sealed class QUARALIABrokerHelper
{
    // Attempts to cast the specified object to the class or
    // interface from which this class derives.
    // If the cast fails, returns null.
    public static QUARALIABroker UncheckedCast (Seldenor.IProxyObject objectProxy)
    {
        QUARALIABrokerProxyImpl destObject = new QUARALIABrokerProxyImpl();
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
