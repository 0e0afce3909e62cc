using System;
using DesktopManagerDll;

// Does the part of a script that creates DesktopManagerDll.DesktopManager and calls it:
// Example.exe <IDesktopManager method> <its arguments>
class Program
{
	static void Main(string[] args)
	{
		IDesktopManager manager = new DesktopManager();
		switch (args[0])
		{
			case "FindTopWindow":
				Console.WriteLine(manager.FindTopWindow(args[1], args[2]));
				break;
			case "FindChildWindow":
				Console.WriteLine(manager.FindChildWindow(int.Parse(args[1]), args[2], args[3]));
				break;
			case "CloseWindow":
				Console.WriteLine(manager.CloseWindow(int.Parse(args[1]), args[2]));
				break;
			case "ExitProcess":
				manager.ExitProcess(args[1]);
				break;
			case "MessageBoxShow":
				manager.MessageBoxShow(args[1], args[2], args[3]);
				break;
			case "GetMainWindowTitle":
				Console.WriteLine(manager.GetMainWindowTitle(args[1]));
				break;
		}
	}
}
