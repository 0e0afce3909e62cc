/*
 * Drives DesktopManager through IDesktopManager against X clients it launches, and checks
 * DesktopManagerInstaller's private constants against the assembly's COM+ attributes. Each test
 * starts its programs through Start, which records them in started so that Dispose can kill any
 * still running. Windows appear asynchronously, so lookups go through WaitFor, which retries until
 * a nonzero handle comes back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.EnterpriseServices;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using DesktopManagerDll;
using Xunit;

// Runs on an X display (Xvfb) with xmessage, xterm and xwininfo.
public class DesktopManagerTests : IDisposable
{
	readonly IDesktopManager manager = new DesktopManager();
	readonly List<Process> started = new List<Process>();

	Process Start(string file, string arguments)
	{
		Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
		started.Add(process);
		return process;
	}

	public void Dispose()
	{
		// Only processes still running are killed, and each kill is awaited, so no client outlives
		// its test.
		foreach (Process process in started)
			if (!process.HasExited)
			{
				process.Kill();
				process.WaitForExit();
			}
	}

	/// <summary>
	/// Tries find up to 100 times, 100 ms apart (about 10 s), and returns the first nonzero result,
	/// or 0 if every try returns 0.
	/// </summary>
	static int WaitFor(Func<int> find)
	{
		for (int i = 0; i < 100; i++)
		{
			int found = find();
			if (found != 0)
				return found;
			Thread.Sleep(100);
		}
		return 0;
	}

	static string InstallerConstant(string name)
	{
		// Reads the value of a private static const field; a name with no matching field leaves
		// field null and the test fails.
		FieldInfo field = typeof(DesktopManagerInstaller).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
		return (string)field.GetRawConstantValue();
	}

	[Fact]
	public void InstallerFindsTheApplicationRoleAndComponentItRegisters()
	{
		Assembly assembly = typeof(DesktopManager).Assembly;
		string appID = InstallerConstant("strAppID");
		Assert.Equal(new Guid(appID), assembly.GetCustomAttribute<ApplicationIDAttribute>().Value);
		// The braceless form must be strAppID with its surrounding braces trimmed, so "{X}" gives
		// "X".
		Assert.Equal(appID.Trim('{', '}'), InstallerConstant("strAppIDWithoutBraces"));
		Assert.Contains(assembly.GetCustomAttributes<SecurityRoleAttribute>(), role => role.Role == InstallerConstant("strAppRole"));
		Assert.Equal(new Guid(InstallerConstant("strCLSID")), typeof(DesktopManager).GUID);
		Assert.NotEmpty(assembly.GetName().GetPublicKey());
	}

	[Fact]
	public void FindTopWindowMatchesClassExactlyAndTitleInAnyCase()
	{
		Start("xmessage", "-title \"Untitled - Notepad\" text");
		Assert.NotEqual(0, WaitFor(() => manager.FindTopWindow("Xmessage", "notepad")));
		Assert.Equal(0, manager.FindTopWindow("Xmessage", "no window has this title"));
		// The class must match in case ("xmessage" fails), while "notepad" still finds the title
		// "Untitled - Notepad".
		Assert.Equal(0, manager.FindTopWindow("xmessage", "notepad"));
		Assert.Equal(0, manager.FindTopWindow("Xmessage", ""));
		Start("xmessage", "-title \"\" text");
		// An empty title finds only a window whose title is empty.
		Assert.NotEqual(0, WaitFor(() => manager.FindTopWindow("Xmessage", "")));
	}

	[Fact]
	public void FindChildWindowSearchesTheParentsDescendants()
	{
		Start("xmessage", "-title Parent text");
		int parent = WaitFor(() => manager.FindTopWindow("Xmessage", "parent"));
		Start("xterm", "-into " + parent + " -T \"Embedded Shell\"");
		Assert.NotEqual(0, WaitFor(() => manager.FindChildWindow(parent, "XTerm", "embedded")));
		// Parent 0 gives 0.
		Assert.Equal(0, manager.FindChildWindow(0, "XTerm", "embedded"));
	}

	[Fact]
	public void CloseWindowClosesOnlyTheListedClasses()
	{
		Process notepad = Start("xmessage", "-title \"Closing - Notepad\" text");
		int window = WaitFor(() => manager.FindTopWindow("Xmessage", "closing"));
		Assert.False(manager.CloseWindow(window, "Xmessage"));
		Assert.False(notepad.WaitForExit(1000));
		Assert.True(manager.CloseWindow(window, "Notepad"));
		Assert.True(notepad.WaitForExit(10000));
	}

	[Fact]
	public void ExitProcessKillsOnlyTheExactName()
	{
		string sleeper = Path.Combine(Path.GetTempPath(), "dmsleeper");
		// The copy gives the process its own name, so ExitProcess can target it without touching
		// other sleep processes.
		File.Copy("/bin/sleep", sleeper, true);
		Process process = Start(sleeper, "60");
		Thread.Sleep(500);
		manager.ExitProcess("DMSleeper");
		Assert.False(process.WaitForExit(1000));
		manager.ExitProcess("dmsleeper");
		Assert.True(process.WaitForExit(10000));
	}

	static int WindowNamed(string name)
	{
		Process xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
		// Each xwininfo tree line holds a hex id followed by the quoted name, so "0x1a00003 \"Box
		// Caption\"" gives 27262979.
		Match match = Regex.Match(xwininfo.StandardOutput.ReadToEnd(), "(0x[0-9a-f]+) \"" + Regex.Escape(name) + "\"");
		xwininfo.WaitForExit();
		return match.Success ? Convert.ToInt32(match.Groups[1].Value, 16) : 0;
	}

	[Fact]
	public void MessageBoxShowReturnsOnceTheBoxIsClosed()
	{
		// MessageBoxShow blocks until the box closes, so it runs on its own thread while the test
		// finds the box and closes it with CloseWindow.
		Thread shown = new Thread(() => manager.MessageBoxShow("Box text", "Box Caption", "information"));
		shown.Start();
		int box = WaitFor(() => WindowNamed("Box Caption"));
		Assert.NotEqual(0, box);
		Assert.True(shown.IsAlive);
		Assert.True(manager.CloseWindow(box, "#32770"));
		Assert.True(shown.Join(10000));
	}

	[Fact]
	public void GetMainWindowTitleIsEmptyWhenNoProcessHasTheName()
	{
		Assert.Equal("", manager.GetMainWindowTitle("no process has this name"));
	}
}
