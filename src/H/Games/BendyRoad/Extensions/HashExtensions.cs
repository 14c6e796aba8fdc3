/*
 * Gives HashSet an Each method that returns a struct wrapper over its enumerator. The wrapper's
 * GetEnumerator returns itself, so foreach over Each() iterates without boxing the enumerator.
 */
using System.Collections.Generic;

namespace H.Games.BendyRoad.Extensions
{
	public static class HashExtensions
	{
		public struct GCFreeEnumerator<T>
		{
			private HashSet<T>.Enumerator enumerator;

			public GCFreeEnumerator(HashSet<T> collection)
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

		public static GCFreeEnumerator<T> Each<T>(this HashSet<T> collection)
		{
			return new GCFreeEnumerator<T>(collection);
		}
	}
}
