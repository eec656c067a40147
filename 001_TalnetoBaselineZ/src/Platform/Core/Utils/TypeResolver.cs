/*
 * Turns a type name into a Type and caches each hit. Type.GetType is tried first; if it fails, the
 * name without its assembly part is looked up in each loaded assembly and the first match wins.
 * Misses are not cached, so a later call can succeed once the assembly is loaded.
 */
using System;
using System.Collections.Concurrent;

namespace Talneto.BaselineZ.Platform.Core.Utils
{
	public static class TypeResolver
	{
		private static readonly ConcurrentDictionary<string, Type> s_cache = new ConcurrentDictionary<string, Type>();

		public static Type Resolve(string typeName)
		{
			if (string.IsNullOrEmpty(typeName)) return null;

			Type cached;
			if (s_cache.TryGetValue(typeName, out cached))
				return cached;

			Type result = Type.GetType(typeName) ?? FindInLoadedAssemblies(StripAssemblyName(typeName));
			if (result != null)
				s_cache[typeName] = result;

			return result;
		}

		static Type FindInLoadedAssemblies(string fullName)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				Type result = assemblies[i].GetType(fullName);
				if (result != null)
					return result;
			}

			return null;
		}

		static string StripAssemblyName(string typeName)
		{
			int depth = 0;
			for (int i = 0; i < typeName.Length; i++)
			{
				switch (typeName[i])
				{
					case '[': depth++; break;
					case ']': depth--; break;
					// Only a comma outside brackets ends the type name, so
					// "N.List`1[[System.Int32, mscorlib]], Asm" becomes "N.List`1[[System.Int32,
					// mscorlib]]".
					case ',': if (depth == 0) return typeName.Substring(0, i).Trim(); break;
				}
			}

			return typeName.Trim();
		}
	}
}
