using System;
using System.Runtime.InteropServices;

namespace SoldaNor
{
    /// <summary>
    /// An interface describing all events which can be triggered by the active X control.
    /// </summary>
    [ComVisible(false)]
    [Guid("FAE55E39-A2A5-43AA-8D30-556F76842A1A")]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        internal interface IEditorEvents
        {
            /// <summary>
            /// The host binds these events by dispatch number over IDispatch, so each number must
            /// stay fixed; renumbering breaks existing handlers even when names match.
            /// </summary>
            [DispId(20)]
            void RunButtonClicked(string QueryName, string SQL, bool IsModified);
            [DispId(21)]
            void LicenseInstalled();
            [DispId(22)]
            void DatabaseMissing();
            [DispId(23)]
            void OpenTable(string TableName);
        }
}
