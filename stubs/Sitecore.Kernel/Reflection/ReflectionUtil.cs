// Stand-in for the host's reflection helpers: a type of an assembly (a file of the bin folder), or null
// when either is not there.
using System;
using System.IO;
using System.Reflection;

namespace Sitecore.Reflection
{
    public static class ReflectionUtil
    {
        public static Type GetTypeInfo(string assemblyName, string typeName)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(ReflectionUtil).Assembly.Location), assemblyName);
            return File.Exists(file) ? Assembly.LoadFrom(file).GetType(typeName) : null;
        }
    }
}
