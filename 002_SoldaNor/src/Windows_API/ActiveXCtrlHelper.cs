using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SoldaNor.Windows_API
{
    /// <summary>
    /// Helpers that let a UserControl act as an ActiveX control in its host.
    /// </summary>
    internal static class ActiveXCtrlHelper
    {
        private static string ClassKey(Type t)
        {
            return string.Format(@"CLSID\{0}", t.GUID.ToString("B").ToUpper());
        }

        /// <summary>
        /// Marks a registered COM class as an ActiveX control, so hosts offer it as one.
        /// </summary>
        internal static void RegasmRegisterControl(Type t)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ClassKey(t)))
            {
                key.CreateSubKey("Control").Close();
                using (RegistryKey misc = key.CreateSubKey("MiscStatus"))
                {
                    // OLEMISC_RECOMPOSEONRESIZE | CANTLINKINSIDE | INSIDEOUT | ACTIVATEWHENVISIBLE | SETCLIENTSITEFIRST
                    misc.SetValue("", "131457");
                }
                using (RegistryKey typeLib = key.CreateSubKey("TypeLib"))
                {
                    typeLib.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B").ToUpper());
                }
                using (RegistryKey version = key.CreateSubKey("Version"))
                {
                    Version ver = t.Assembly.GetName().Version;
                    version.SetValue("", string.Format("{0}.{1}", ver.Major, ver.Minor));
                }
            }
        }

        internal static void RegasmUnregisterControl(Type t)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ClassKey(t), true))
            {
                if (key == null)
                    return;
                foreach (string name in new[] { "Control", "MiscStatus", "TypeLib", "Version" })
                    key.DeleteSubKeyTree(name, false);
            }
        }

        /// <summary>
        /// Hooks the handler to the LostFocus of the control and of every child, now and later.
        /// </summary>
        internal static void WireUpHandlers(Control control, EventHandler handler)
        {
            control.LostFocus += handler;
            control.ControlAdded += (s, e) => WireUpHandlers(e.Control, handler);
            foreach (Control child in control.Controls)
                WireUpHandlers(child, handler);
        }

        /// <summary>
        /// Once focus has left the whole control, its active child is validated.
        /// </summary>
        internal static void HandleFocus(UserControl control)
        {
            if (!control.ContainsFocus)
                control.Validate();
        }
    }
}
