// Stand-in for DevExpress XPO (DevExpress.Xpo): joins the class dictionary to a data store for sessions.
using System;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class ThreadSafeDataLayer : IDisposable
    {
        public ThreadSafeDataLayer(ReflectionDictionary dictionary, IDataStore provider,
            params Assembly[] persistentObjectsAssemblies)
        {
            dictionary.GetDataStoreSchema(persistentObjectsAssemblies);
            Dictionary = dictionary;
            DataStore = provider;
        }

        internal ReflectionDictionary Dictionary { get; private set; }

        internal IDataStore DataStore { get; private set; }

        public void Dispose()
        {
            Dictionary = null;
            DataStore = null;
        }
    }
}
