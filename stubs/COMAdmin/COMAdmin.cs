// Stand-in for the interop assembly of Windows' "COM+ 1.0 Admin Type Library" (comadmin.dll), which
// tlbimp makes on Windows. Declarations only, of the members DesktopManagerInstaller calls: the
// catalog behind them is COM+ Component Services, created through
// Type.GetTypeFromProgID("COMAdmin.COMAdminCatalog"), and it exists on Windows alone.
using System.Collections;

namespace COMAdmin
{
	public interface COMAdminCatalog
	{
		object GetCollection(string bstrCollName);
	}

	public interface ICatalogCollection : IEnumerable
	{
		object GetCollection(string bstrCollName, object varObjectKey);
	}

	public interface COMAdminCatalogCollection : ICatalogCollection
	{
		void Populate();
		object Add();
		int SaveChanges();
	}

	public interface COMAdminCatalogObject
	{
		object Key { get; }
		object Name { get; }
		void set_Value(string bstrPropName, object val);
	}
}
