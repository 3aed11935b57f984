// Stand-in for DevExpress XPO (DevExpress.Xpo.Metadata): the persistent classes and their stored members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo.Metadata
{
    public class ReflectionDictionary
    {
        private readonly Dictionary<Type, PropertyInfo[]> classes = new Dictionary<Type, PropertyInfo[]>();

        public Type[] GetDataStoreSchema(params Assembly[] assemblies)
        {
            foreach (Type type in assemblies.SelectMany(assembly => assembly.GetTypes()))
            {
                if (type.IsSubclassOf(typeof(XPObject)) && !type.IsAbstract)
                {
                    GetMembers(type);
                }
            }
            lock (classes)
            {
                return classes.Keys.ToArray();
            }
        }

        internal PropertyInfo[] GetMembers(Type type)
        {
            lock (classes)
            {
                PropertyInfo[] members;
                if (!classes.TryGetValue(type, out members))
                {
                    // Every public instance property with a public setter counts as a stored
                    // member here, regardless of attributes such as NonPersistent, which
                    // DevExpress XPO honors.
                    members = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(property => property.GetSetMethod() != null).ToArray();
                    classes[type] = members;
                }
                return members;
            }
        }
    }
}
