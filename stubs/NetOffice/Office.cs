// Stands in for NetOffice.OfficeApi (Office's ribbon and COM add-in objects) and its Enums and Native namespaces.
namespace NetOffice.OfficeApi
{
    /// <summary>The ribbon control a callback is made for.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    /// <summary>The host's record of a loaded add-in; the add-in puts itself in Object.</summary>
    public class COMAddIn
    {
        public object Object { get; set; }
    }
}

namespace NetOffice.OfficeApi.Enums
{
    /// <summary>Office's tri-state (the program imports this namespace).</summary>
    public enum MsoTriState
    {
        msoFalse = 0, msoTrue = -1
    }
}

namespace NetOffice.OfficeApi.Native
{
    /// <summary>The ribbon the host hands to the add-in's onLoad callback.</summary>
    public interface IRibbonUI
    {
        void InvalidateControl(string ControlID);
        void ActivateTab(string ControlID);
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}
