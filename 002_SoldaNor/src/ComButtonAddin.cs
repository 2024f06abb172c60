/*
 * Runs a COM add-in for Microsoft Access that adds a ribbon tab. OnConnection wraps the host
 * application, hands this object to COM callers and records the add-in's folder. Access then asks
 * GetCustomUI for the ribbon XML and calls OnRibbonLoad. SetTabVisible needs that stored ribbon to
 * refresh the tab. A ribbon button runs a procedure path built from the recorded folder.
 */
using System;
using Microsoft.VisualBasic;
using NetOffice.OfficeApi.Enums;
using NetOffice.OfficeApi;
using System.Windows.Forms;
using NetOffice.Tools;
using NetOffice.Tools.Native;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using IRibbonExtensibility = NetOffice.OfficeApi.Native.IRibbonExtensibility;
using IRibbonUI = NetOffice.OfficeApi.Native.IRibbonUI;
using _Application = NetOffice.AccessApi._Application;
using NetOffice.AccessApi.Enums;
using NetOffice.AccessApi;



namespace SoldaNor
{
	/// <summary>
	/// COM Add-In for SoldaNor
	/// </summary>
	[ProgId("SoldaNor.ComButtonAddin")]
	[Guid("7CB04106-00B2-448D-96B8-E0E16E6BF49E")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	  
	public class ComButtonAddin : NetOffice.AccessApi.Tools.COMAddin, IComButtonAddin, IDTExtensibility2, IRibbonExtensibility
	{
		private void FindAddinLocation()
		{
			// Keeps only the directory of the loaded assembly, so a DLL at <folder>\SoldaNor.dll
			// yields <folder>.
			_AddinLocation = System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
		}
		private string _AddinLocation = string.Empty;

		public ComButtonAddin() {
		}

		public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref System.Array custom){
			// Any exception is swallowed, so a failed connection leaves _App null and
			// _AddinLocation empty for later callbacks.
			try {
				_App = NetOffice.COMObject.Create<NetOffice.AccessApi.Application>(Application);
                ((dynamic)AddInInst).Object = this;
				FindAddinLocation();

			} catch{
			}
		}

		private NetOffice.AccessApi.Application _App;
		private IRibbonUI _RibbonUI;
		

		
		public void OnRibbonLoad(IRibbonUI customUI)
		{
			_RibbonUI = customUI;
		}
		
		private bool _TabVisible = true;
		public void SetTabVisible(bool isVisible)
		{
			_TabVisible = isVisible;
			// _TabVisible must be set before invalidating, because the refresh re-reads it through
			// SoldaNorTabVisible.
			_RibbonUI.InvalidateControl("AccessSQLEditor_tab");
			_RibbonUI.ActivateTab("AccessSQLEditor_tab");
			
		}
		
		public bool TabVisible {
		  get {return _TabVisible;}
		  set {SetTabVisible(value);}
		}
				
		
		/// <summary>
		/// Returns the stored flag without checking control; InvalidateControl in SetTabVisible
		/// makes the ribbon ask again.
		/// </summary>
		public bool SoldaNorTabVisible(NetOffice.OfficeApi.IRibbonControl control) {
			return _TabVisible;
		}


            public void OnDisconnection(ext_DisconnectMode RemoveMode, ref System.Array custom)
            {
                // _App is disposed when the host shuts down or the user unloads the add-in.
                if (RemoveMode == ext_DisconnectMode.ext_dm_HostShutdown || RemoveMode == ext_DisconnectMode.ext_dm_UserClosed)
                {
                    _App.Dispose();
                }
            }
		public void OnAddInsUpdate(ref System.Array custom) {
		}
		public void OnStartupComplete(ref System.Array custom) {
		}
		public void OnBeginShutdown(ref System.Array custom) {
		}
		
		public void ASEButtonClicked(NetOffice.OfficeApi.IRibbonControl control)
		{
			try {
			    // With folder <folder>, Access is asked to run "<folder>\SoldaNor.SoldaNorOpen";
			    // only a COMException is caught, and its full text goes into the message.
			    _App.Run(Path.Combine(_AddinLocation, "SoldaNor.SoldaNorOpen"));
			} catch(System.Runtime.InteropServices.COMException e) {
				MessageBox.Show(String.Format(Properties.Resources.CouldntOpenAddin, e.ToString()), String.Format(Properties.Resources.GenericError, Properties.Resources.CouldntOpenAddinTitle));
			}
		}
		
		public string GetCustomUI(string RibbonID)
		{
			// RibbonID is ignored, so every ribbon request gets the same XML.
			return Properties.Resources.RibbonXML;
		}
	}

}
