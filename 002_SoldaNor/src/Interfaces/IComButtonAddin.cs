/*
 * Declares the add-in's COM dispatch interface: the ribbon callbacks a host calls by name for
 * loading, tab visibility and the button click, the ribbon XML lookup, and the tab visibility
 * switch.
 */
using System.Runtime.InteropServices;

namespace SoldaNor
{
    /// <summary>
    /// COM interface of the Access add-in.
    /// </summary>
    [ComVisible(true)]
    [Guid("5D0C5B71-3C5E-4D53-9B4E-2B6C7D1E8A10")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IComButtonAddin
    {
        bool TabVisible { get; set; }
        void SetTabVisible(bool isVisible);
        void OnRibbonLoad(NetOffice.OfficeApi.Native.IRibbonUI customUI);
        bool SoldaNorTabVisible(NetOffice.OfficeApi.IRibbonControl control);
        void ASEButtonClicked(NetOffice.OfficeApi.IRibbonControl control);
        string GetCustomUI(string RibbonID);
    }
}
