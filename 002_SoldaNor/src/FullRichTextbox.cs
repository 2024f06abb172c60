/*
 * Rich text box whose native window uses the RICHEDIT50W class when msftedit.dll can be loaded,
 * and the base class otherwise.
 */
using System.Windows.Forms;
using SoldaNor;
using System;

namespace SoldaNor
{
    /// <summary>
    /// Created to support rich text table headers
    /// </summary>

    sealed class FullRichTextbox : System.Windows.Forms.RichTextBox
    {
        public FullRichTextbox()
        {
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // LoadLibrary returns IntPtr.Zero on failure. The class name is switched only
                // after a successful load, because that library registers RICHEDIT50W.
                if (NativeMethods.LoadLibrary("msftedit.dll") != IntPtr.Zero)
                {
                    cp.ClassName = "RICHEDIT50W";
                }

                return cp;
            }
        }
    }
}
