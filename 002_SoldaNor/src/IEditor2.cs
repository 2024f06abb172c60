/*
 * Declares a dispatch-only COM interface that lets a caller initialize an editor add-in with a
 * database object, resize it, ask about closing and read message text.
 */
using System;
using System.Runtime.InteropServices;

namespace SoldaNor
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("21FAEB72-072C-4625-8F19-3D948315B371")]
    public interface IEditor2
    {
        void InitializeAddIn(object Database);
        void CleanupAddIn();
        void ResizeControl(int Width, int Height);
        bool OkayToClose();
        String AskCloseWithoutSaving { get; }
        String SaveBeforeRunning { get; }
        String CouldntSave { get; }
        String MSAccessAttentionString { get; }
        void ReportError(string Text);
        string ApplicationTitle { get; }

    }
}
