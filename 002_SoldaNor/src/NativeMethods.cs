/*
 * Holds P/Invoke declarations and Win32, COM and ODBC constants as static members with no state of
 * their own. It covers module loading, key state, ODBC handles, COM marshaling through an
 * HGLOBAL-backed stream, global memory locking and window messages. Callers own every handle they
 * get back and must release it with the matching call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SoldaNor
{
    internal class NativeMethods
    {
        /// <summary>
        /// GUID's
        /// </summary>
        public static Guid IID_IDispatch = new Guid("{00020400-0000-0000-C000-000000000046}");
        /// <summary>
        /// Interface IDs to pass as riid, which the marshaling calls take by ref. A ref argument
        /// needs a writable variable, so these are not readonly or const.
        /// </summary>
        public static Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");

        /// <summary>
        /// ENUMS
        /// </summary>
        public enum MSHCTX
        {
            /// <summary>
            /// Destination contexts for dwDestContext, cast to uint by the caller. The values match
            /// the Win32 MSHCTX constants.
            /// </summary>
            MSHCTX_LOCAL = 0,
            MSHCTX_NOSHAREDMEM = 1,
            MSHCTX_DIFFERENTMACHINE = 2,
            MSHCTX_INPROC = 3
        }

        public enum MSHLFLAGS
        {
            /// <summary>
            /// NORMAL lets a marshal packet be unmarshaled once. The table forms allow repeated
            /// unmarshaling.
            /// </summary>
            MSHLFLAGS_NORMAL = 0,
            MSHLFLAGS_TABLESTRONG = 1,
            MSHLFLAGS_TABLEWEAK = 2,
            MSHLFLAGS_NOPING = 4
        }

        public enum STATFLAG
        {
            STATFLAG_DEFAULT = 0,
            STATFLAG_NONAME = 1
        }

        /// <summary>
        /// High bit of the short that GetKeyState returns, set while the key is down. Test it as
        /// (GetKeyState(vk) &amp; KEY_PRESSED) != 0.
        /// </summary>
        public const int KEY_PRESSED = 0x8000;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        public const ushort SQL_DRIVER_NOPROMPT = 0;
        public const ushort SQL_DRIVER_COMPLETE = 1;
        public const ushort SQL_DRIVER_PROMPT = 2;
        public const ushort SQL_DRIVER_COMPLETE_REQUIRED = 3;

        /// <summary>
        /// SUCCESS_WITH_INFO still means the call succeeded, so checks usually accept both 0 and 1.
        /// </summary>
        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_STILL_EXECUTING = 2;
        public const short SQL_NEED_DATA = 99;
        public const short SQL_NO_DATA = 100;
        public const short SQL_ERROR = -1;
        public const short SQL_INVALID_HANDLE = -2;


        /// <summary>
        /// The Unicode binding resolves to SQLDriverConnectW, so cbConnStrIn and cbConnStrOutMax
        /// count characters.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern short SQLDriverConnect(IntPtr hdbc, IntPtr hwnd, string szConnStrIn, short cbConnStrIn, System.Text.StringBuilder szConnStrOut, short cbConnStrOutMax, out short pcbConnStrOut, ushort fDriverCompletion);

        /// <summary>
        /// The environment handle must exist before SQLAllocConnect. Teardown runs in reverse:
        /// SQLDisconnect, SQLFreeConnect, then SQLFreeEnv.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLAllocEnv(out IntPtr EnvironmentHandle);

        [DllImport("odbc32.dll")]
        public static extern short SQLAllocConnect(IntPtr EnvironmentHandle, out IntPtr ConnectionHandle);

        [DllImport("odbc32.dll")]
        public static extern short SQLDisconnect(IntPtr ConnectionHandle);

        [DllImport("odbc32.dll")]
        public static extern short SQLFreeConnect(IntPtr ConnectionHandle);

        [DllImport("odbc32.dll")]
        public static extern short SQLFreeEnv(IntPtr EnvironmentHandle);

        [DllImport("Kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        [DllImport("ole32.dll")]
        public static extern int ProgIDFromCLSID([In] ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception and returns the final out
        /// parameter. IntPtr.Zero makes the stream allocate its own memory, which a nonzero
        /// fDeleteOnRelease frees with the stream.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        public static extern IStream CreateStreamOnHGlobal(IntPtr hGlobal, int fDeleteOnRelease);

        /// <summary>
        /// Writing the packet advances the stream's seek pointer, so rewind before
        /// CoUnmarshalInterface reads it.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        public static extern void CoMarshalInterface([In] IStream pStm, [In] ref Guid riid, [In] IntPtr Unk, [In] uint dwDestContext, [In] IntPtr pvDestContext, [In] uint mshlflags);

        [DllImport("ole32.dll", PreserveSig = false)]
        public static extern IntPtr GetHGlobalFromStream([In] IStream pstm);
        
        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock([In] IntPtr hGlobal);
        
        [DllImport("kernel32.dll")]
        public static extern int GlobalUnlock([In] IntPtr pData);

        /// <summary>
        /// The WM_USER message causes the querylist engine to re-read all of the queries in the
        /// querydef list storage location.
        /// </summary>
        public const UInt32 WM_USER_REFRESH_QUERYLIST = 0x400 + 5;

        /// <summary>
        /// Used to set DPI-awareness
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        /// <summary>
        /// WM_KEYDOWN message
        /// </summary>
        public const UInt32 WM_KEYDOWN = 0x0100;

        /// <summary>
        /// Reads the packet from the current stream position and returns an interface pointer the
        /// caller must release.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        public static extern IntPtr CoUnmarshalInterface([In] IStream pStm, [In] ref Guid riid);

    }
}
