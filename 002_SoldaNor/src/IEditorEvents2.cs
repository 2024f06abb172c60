/*
 * Declares a dispatch-only COM interface of editor notifications, such as run clicks, table
 * opening and key presses.
 */
using System;
using System.Runtime.InteropServices;

namespace SoldaNor
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3B87B7FE-B5FA-43E0-A9B7-6E6820499AB0")]
    public interface IEditorEvents2
    {
        /// <summary>
        /// Late-bound callers invoke these members by dispatch id, so changing an id breaks those
        /// calls.
        /// </summary>
        [DispId(20)]
        void RunButtonClicked(string QueryName, string SQL, bool IsModified);
        [DispId(21)]
        void LicenseInstalled();
        [DispId(22)]
        void DatabaseMissing();
        [DispId(23)]
        void OpenTable(String TableName);
        [DispId(24)]
        void Click();
        [DispId(25)]
        void SpecialKeyPressed(int keyCode);

    }
}
