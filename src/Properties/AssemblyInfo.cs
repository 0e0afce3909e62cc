using System.EnterpriseServices;

// The COM+ application DesktopManagerInstaller registers the assembly in; the ID is its strAppID.
[assembly: ApplicationName("DesktopManagerDll")]
[assembly: ApplicationID("75FA7F8B-7F94-4023-B4B8-7CCF6F988713")]
[assembly: SecurityRole("AverageUser")]
