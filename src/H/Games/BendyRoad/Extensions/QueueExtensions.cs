/*
 * Gives Queue an Each method that returns a struct wrapper around its enumerator and visits items
 * from front to back. GetEnumerator returns the wrapper itself, so foreach can use it without
 * boxing.
 */
using System.Collections.Generic;

namespace H.Games.BendyRoad.Extensions
{
	public static class QueueExtensions
	{
		public struct GCFreeEnumerator<T>
		{
			Queue<T>.Enumerator _enumerator;

			public GCFreeEnumerator(Queue<T> collection)
			{
				this._enumerator = collection.GetEnumerator();
			}

			public T Current
			{
				get
				{
					return _enumerator.Current;
				}
			}

			public GCFreeEnumerator<T> GetEnumerator()
			{
				return this;
			}

			public bool MoveNext()
			{
				return _enumerator.MoveNext();
			}
		}

		public static GCFreeEnumerator<T> Each<T>(this Queue<T> collection)
		{
			return new GCFreeEnumerator<T>(collection);
		}
	}
}
