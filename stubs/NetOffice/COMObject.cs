// Stands in for NetOffice's core (NetOffice.COMObject): the wrapper factory for objects a host hands in.
namespace NetOffice
{
    /// <summary>
    /// Wrapper factory. The stand-in's objects are their own wrappers, so a raw object the host
    /// handed in comes back as it is.
    /// </summary>
    public static class COMObject
    {
        public static T Create<T>(object comProxy)
        {
            return (T)comProxy;
        }
    }
}
