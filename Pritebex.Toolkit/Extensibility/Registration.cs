using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pritebex.Toolkit.Extensibility
{
    /// <summary>
    /// A class found in a scan together with the registration attributes placed on it.
    /// </summary>
    public sealed class Registration
    {
        private Registration(Type sourceType, IEnumerable<Attribute> attributes)
        {
            SourceType = sourceType;
            Attributes = attributes;
        }

        /// <summary>
        /// Gets the class that carries the attributes.
        /// </summary>
        public Type SourceType { get; private set; }

        /// <summary>
        /// Gets the attributes of the scanned kind placed on the class.
        /// </summary>
        public IEnumerable<Attribute> Attributes { get; private set; }

        /// <summary>
        /// Returns one registration per concrete, non-generic class of the assembly that carries at
        /// least one attribute of the given kind.
        /// </summary>
        public static IEnumerable<Registration> Scan<TAttribute>(Assembly assembly) where TAttribute : Attribute
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types whose dependencies cannot be loaded are left out; the rest are scanned.
                types = e.Types.Where(t => t != null).ToArray();
            }

            var registrations = new List<Registration>();
            foreach (Type type in types)
            {
                if (!type.IsClass || type.IsAbstract || type.IsGenericTypeDefinition)
                {
                    continue;
                }

                Attribute[] attributes = (Attribute[])type.GetCustomAttributes(typeof(TAttribute), false);
                if (attributes.Length > 0)
                {
                    registrations.Add(new Registration(type, attributes));
                }
            }
            return registrations;
        }
    }
}
