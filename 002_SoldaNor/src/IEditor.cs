using System;
using System.Runtime.InteropServices;


namespace SoldaNor
{
    /// <summary>
    /// An interface describing all publicly accessible methods and properties of the ContextEditorLibrary ActiveX control.
    /// YOU CANNOT ADD OVERLOADED METHODS TO AN ACTIVE X INTERFACE!!!!! If you try to do so, the registration of the ActiveX control may not fail, but the underlying DLL
    /// methods of this interface interface may have their GUID changed with every recompile.  This makes working with it impossible.
    /// </summary>
    [ComVisible(false)]
    [Guid("0A2F9F3E-7C1F-4C64-B33D-8EDDC5D6DE6A")]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch )]
        internal interface IEditor
        {


            /// <summary>
            /// Database is typed as Object so the host can pass its own database object through
            /// IDispatch without this interface naming that type.
            /// </summary>
            void InitializeAddIn(Object Database);
            void CleanupAddIn();

            /// <summary>
            /// Cause Access to see this control as its parent size changes.
            /// </summary>
            void ResizeControl(int Width, int Height);
            bool OkayToClose();
            /// <summary>
            /// These are read-only prompt texts for the host to display; with only getters, the
            /// host cannot change them through this interface.
            /// </summary>
            string AskCloseWithoutSaving { get; }
            string SaveBeforeRunning { get; }
            string CouldntSave { get; }
            string MSAccessAttentionString { get; }
            void ReportError(string Text);
        }
}
