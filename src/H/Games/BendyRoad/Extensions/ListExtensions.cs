/*
 * Adds struct-based foreach enumeration and small LINQ-like helpers to List. Each wraps List's
 * struct enumerator so foreach can use it without boxing. Count, All and Any walk the list by
 * index and treat a null predicate as 0 or false. AddUnique and ToStringFull help with building
 * lists and printing them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace H.Games.BendyRoad.Extensions
{
	public static class ListExtensions
	{
		public struct GCFreeEnumerator<T>
		{
			private List<T>.Enumerator enumerator;

			public GCFreeEnumerator(List<T> collection)
			{
				this.enumerator = collection.GetEnumerator();
			}

			public T Current
			{
				get
				{
					return enumerator.Current;
				}
			}

			public GCFreeEnumerator<T> GetEnumerator()
			{
				return this;
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}

		public static GCFreeEnumerator<T> Each<T>(this List<T> collection)
		{
			return new GCFreeEnumerator<T>(collection);
		}

		public static int Count<T>(this List<T> collection, Predicate<T> predicate)
		{
			if (predicate == null) return 0;

			int count = 0;
			for (int i = 0; i < collection.Count; i++)
			{
				if (predicate(collection[i]))
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Stops at the first failing item; an empty list yields true.
		/// </summary>
		public static bool All<T>(this List<T> collection, Predicate<T> predicate)
		{
			if (predicate == null) return false;

			for (int i = 0; i < collection.Count; i++)
			{
				if (!predicate(collection[i]))
				{
					return false;
				}
			}

			return true;
		}

		public static bool Any<T>(this List<T> collection, Predicate<T> predicate)
		{
			if (predicate == null) return false;

			for (int i = 0; i < collection.Count; i++)
			{
				if (predicate(collection[i]))
				{
					return true;
				}
			}

			return false;
		}

		public static T FirstOrDefault<T>(this List<T> collection)
		{
			// Returns the first item, or default(T) for an empty list, without throwing.
			return collection.Count > 0 ? collection[0] : default;
		}

		public static T FirstOrDefault<T>(this List<T> collection, Predicate<T> predicate)
		{
			foreach (var item in collection)
			{
				if(predicate(item))
				{
					return item;
				}
			}
			return default;
		}

		/// <summary>
		/// Adds value only if Contains finds no equal item, which is a linear scan, then returns
		/// the same list for chaining.
		/// </summary>
		public static List<T> AddUnique<T>(this List<T> collection, T value)
		{
			if (!collection.Contains(value))
			{
				collection.Add(value);
			}

			return collection;
		}

		/// <summary>
		/// Formats items so that [1, 2, 3] gives "[ 1, 2, 3 ]"; null gives "null" and an empty list
		/// gives "[]".
		/// </summary>
		public static string ToStringFull<T>(this List<T> collection)
		{
			if (collection == null)
			{
				return "null";
			}
			if (collection.Count <= 0)
			{
				return "[]";
			}
			StringBuilder list = new StringBuilder();
			list.Append("[ ");

			// Stops before the last item so that the final element gets no trailing separator.
			for (int i = 0; i < collection.Count - 1; i++)
			{
				list.Append(collection[i]);
				list.Append(", ");
			}
			list.Append(collection[collection.Count - 1]);

			list.Append(" ]");

			return list.ToString();
		}
	}
}
