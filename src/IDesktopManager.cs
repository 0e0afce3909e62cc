/*
 * Declares the late-bound COM contract that DesktopManager implements for its window and process
 * helpers; clients bind through IDispatch by the DispId numbers, so those numbers must stay
 * unchanged. Window handles cross as 32-bit ints.
 */
using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;


namespace DesktopManagerDll
{
	/// <summary>
	/// Exposed DesktopManager interface
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.Guid("258E4449-6ACC-40d8-8C37-4F47476D30C2")]
	[Description("Exposed DesktopManager interface")] 
	public interface IDesktopManager
	{
		/// <summary>
		/// Returns 0 when no window matches.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1)]
		int			FindTopWindow(string wndClass, string wndTitle);
        [System.Runtime.InteropServices.DispId(2)]
		int			FindChildWindow(int hwndParent, string wndClass, string wndTitle);
        /// <summary>
        /// wndClass chooses the message sent and is never checked against the window itself.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
		bool		CloseWindow(int hwnd, string wndClass);
        [System.Runtime.InteropServices.DispId(4)]
		void		ExitProcess(string processToExit);
        [System.Runtime.InteropServices.DispId(5)]
		void		MessageBoxShow(string text, string caption, string icon);
		[System.Runtime.InteropServices.DispId(6)]
		string		GetMainWindowTitle(string process);
	}
}
