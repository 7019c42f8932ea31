/*
 * Extension helpers for collections. Two converters turn objects into a DataTable by reflecting
 * over public instance properties. Other helpers uppercase strings lazily, split a list into
 * fixed-size chunks, and flatten a tree depth-first with a stack of enumerators.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace LorsaRo.Extensions
{
    public static class ListExtensions
    {
        public static DataTable ToDataTable<TSource>(this IList<TSource> data)
        {
            DataTable dataTable = new DataTable(typeof(TSource).Name);

            PropertyInfo[] props = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in props)
            {
                // DataColumn does not accept Nullable<T> types, so an int? property becomes an int
                // column.
                dataTable.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            // Unlike the IEnumerable overload, this one does not null-check data. Lists and arrays
            // bind to this overload because IList is the more specific match.
            foreach (TSource item in data)
            {
                var values = new object[props.Length];
                for (int i = 0; i < props.Length; i++)
                {
                    // Values are read in the same order the columns were added, so row fields line
                    // up with props.
                    values[i] = props[i].GetValue(item, null);
                }

                dataTable.Rows.Add(values);
            }
            return dataTable;
        }


        /// <summary>
        /// Capitalizes all items that receive the extension.
        /// </summary>
        /// <returns>An IEnumerable of new items with the ToUpper() function applied to them.</returns>
        public static IEnumerable<string> AllItemsToUpper(this IEnumerable<string> data)
        {
            if (data == null) return Enumerable.Empty<string>();
            // Lazy: a null element throws only when it is enumerated, and ToUpper uses the current
            // culture.
            return data.Select(x => x.ToUpper());
        }

        public static DataTable ToDataTable<TSource>(this IEnumerable<TSource> data)
        {
            DataTable dataTable = new DataTable(typeof(TSource).Name);

            PropertyInfo[] props = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in props)
            {
                dataTable.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            if (data != null)
            {
                foreach (TSource item in data)
                {
                    var values = new object[props.Length];
                    for (int i = 0; i < props.Length; i++)
                    {
                        values[i] = props[i].GetValue(item, null);
                    }

                    dataTable.Rows.Add(values);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Groups items by index divided by chunkSize; for example, five items with size 2 give
        /// [[a,b],[c,d],[e]]. A size of 0 throws DivideByZeroException when ToList runs.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }

        public static IEnumerable<T>
        SelectRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> getChildren)
        {
            // These checks run at call time because this method is not itself an iterator. A null
            // getChildren returns source without flattening it.
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (getChildren == null)
                return source;

            return SelectRecursiveIterator(source, getChildren);
        }

        private static IEnumerable<T>
        SelectRecursiveIterator<T>(
            IEnumerable<T> source, Func<T, IEnumerable<T>> getChildren)
        {
            // Walks the tree pre-order, yielding each node before its children. For example, A
            // with children B and C, where B has child D, gives A, B, D, C. The stack holds one
            // enumerator per open level.
            var stack = new Stack<IEnumerator<T>>();
            try
            {
                stack.Push(source.GetEnumerator());

                while (stack.Count > 0)
                {
                    var enumerator = stack.Peek();
                    if (enumerator.MoveNext())
                    {
                        T current = enumerator.Current;
                        yield return current;

                        // Children are fetched only after the consumer resumes past the yielded
                        // item, and a cycle among children makes the walk endless.
                        IEnumerable<T> children = getChildren(current);
                        if (children != null)
                            stack.Push(children.GetEnumerator());
                    }
                    else
                    {
                        enumerator.Dispose();
                        stack.Pop();
                    }
                }
            }
            finally
            {
                // Runs when the consumer stops early or an exception escapes, disposing every
                // enumerator still open.
                while (stack.Count > 0) // Clean up in case of an exception.
                {
                    stack.Pop().Dispose();
                }
            }
        }
    }

}
