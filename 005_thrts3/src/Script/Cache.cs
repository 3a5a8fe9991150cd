using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace thrts3.Script
{
	/// <summary>
	/// Creates game objects from the full type names that missions, factions and parameters use,
	/// looked up in the content assemblies. Found types are kept by name.
	/// </summary>
	static class Cache
	{
		static object sync = new object();
		static Assembly[] assemblies = new Assembly[0];
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>
		/// Sets the assemblies names are looked up in, and forgets the types found before.
		/// </summary>
		public static void Initialize(IEnumerable<Assembly> contentAssemblies)
		{
			lock (sync)
			{
				assemblies = contentAssemblies.ToArray();
				types.Clear();
			}
		}

		/// <summary>
		/// Throws when no content assembly has the type or it is not a T.
		/// </summary>
		public static CacheEntry<T> GetCache<T>(string fullTypeName) where T : class
		{
			Type type;

			lock (sync)
			{
				if (!types.TryGetValue(fullTypeName, out type))
				{
					type = assemblies.Select(a => a.GetType(fullTypeName)).FirstOrDefault(t => t != null);
					if (type == null)
					{
						throw new TypeLoadException(fullTypeName + " is in no content assembly.");
					}

					types.Add(fullTypeName, type);
				}
			}

			if (!typeof(T).IsAssignableFrom(type))
			{
				throw new InvalidCastException(fullTypeName + " is not a " + typeof(T).FullName + ".");
			}

			return new CacheEntry<T>(type);
		}
	}

	/// <summary>
	/// Makes new instances of one cached type.
	/// </summary>
	class CacheEntry<T> where T : class
	{
		Type type;

		public CacheEntry(Type type)
		{
			this.type = type;
		}

		public T Create()
		{
			return (T)Activator.CreateInstance(type);
		}
	}
}
