/*
 * Gives SortedDictionary an Each method that returns a struct wrapper yielding pairs in the
 * dictionary's key order.
 */
using System.Collections.Generic;

namespace H.Games.BendyRoad.Extensions
{
	public static class SortedDictionaryExtensions
	{
		public struct GCFreeEnumerator<TKey, TValue>
		{
			SortedDictionary<TKey, TValue>.Enumerator _enumerator;

			public GCFreeEnumerator(SortedDictionary<TKey, TValue> collection)
			{
				this._enumerator = collection.GetEnumerator();
			}

			public KeyValuePair<TKey, TValue> Current
			{
				get
				{
					return _enumerator.Current;
				}
			}

			/// <summary>
			/// Returning itself lets foreach over Each() bind to this struct by pattern, so no
			/// boxed IEnumerator is created.
			/// </summary>
			public GCFreeEnumerator<TKey, TValue> GetEnumerator()
			{
				return this;
			}

			public bool MoveNext()
			{
				return _enumerator.MoveNext();
			}
		}

		public static GCFreeEnumerator<TKey, TValue> Each<TKey, TValue>(this SortedDictionary<TKey, TValue> collection)
		{
			return new GCFreeEnumerator<TKey, TValue>(collection);
		}
	}
}
