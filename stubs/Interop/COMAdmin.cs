// STAND-IN for the COM+ admin catalog interop (COMAdmin). COM+ is the Windows host; this catalog
// only keeps, in memory, the collections and the objects (with their values) it is given.
using System.Collections.Generic;

namespace COMAdmin
{
    public interface ICatalogObject
    {
        void set_Value(string propertyName, object value);
    }

    public interface ICatalogCollection
    {
        object Add();
        int SaveChanges();
    }

    public class COMAdminCatalogClass
    {
        readonly Dictionary<string, CatalogCollection> collections = new Dictionary<string, CatalogCollection>();

        public object GetCollection(string name)
        {
            CatalogCollection c;
            if (!collections.TryGetValue(name, out c))
                collections[name] = c = new CatalogCollection();
            return c;
        }
    }

    class CatalogCollection : ICatalogCollection
    {
        readonly List<CatalogObject> items = new List<CatalogObject>();
        int saved;

        public object Add()
        {
            var o = new CatalogObject();
            items.Add(o);
            return o;
        }

        /// <summary>Returns how many objects were added since the last save.</summary>
        public int SaveChanges()
        {
            int changed = items.Count - saved;
            saved = items.Count;
            return changed;
        }
    }

    class CatalogObject : ICatalogObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void set_Value(string propertyName, object value) { values[propertyName] = value; }
    }
}
