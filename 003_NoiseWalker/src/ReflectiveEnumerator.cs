/*
 * Creates one instance of every concrete class in T's assembly that derives from T, passing the
 * same constructor arguments to each. It returns them sorted by T's CompareTo. T itself and
 * abstract subclasses are skipped, and no matches give an empty list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace NoiseWalker
{
    public static class ReflectiveEnumerator
    {
        static ReflectiveEnumerator() { }

        public static IEnumerable<T> GetEnumerableOfType<T>(params object[] constructorArgs) where T : class, IComparable<T>
        {
            List<T> objects = new List<T>();
            foreach (Type type in Assembly.GetAssembly(typeof(T)).GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
            {
                // Activator.CreateInstance throws if a subclass has no constructor matching
                // constructorArgs.
                objects.Add((T)Activator.CreateInstance(type, constructorArgs));
            }
            objects.Sort(); // this means you have to write a compare for what you are adding!
            return objects;
        }
    }
}
