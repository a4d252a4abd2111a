/*
 * Returns the element whose selected key is smallest, scanning the sequence once. On ties it keeps
 * the earliest element, because a later key replaces the minimum only when it compares strictly
 * lower. For key types that can be null, null keys are skipped.
 */
using System;
using System.Collections.Generic;

public static class LinqExtensions {
	public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => MinBy(source, keySelector, null);

	public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) {
		// Passing null uses the default ordering for the key type.
		comparer ??= Comparer<TKey>.Default;

		using var sourceIterator = source.GetEnumerator();
		// An empty sequence returns default rather than throwing.
		if (!sourceIterator.MoveNext())
			return default!;

		var min = sourceIterator.Current;
		var minKey = keySelector(min);

		// True for reference and nullable key types, which need null keys skipped.
		if (default(TKey) is null) {
			// Skips leading null keys. If every key is null, the first element is returned. For
			// example, keys [null, 3, 1, 1] skip the null, start at 3, then take the first 1, and
			// the second 1 is not lower.
			if (minKey is null) {
				var firstNode = min;
				do {
					if (!sourceIterator.MoveNext())
						return firstNode;

					min = sourceIterator.Current;
					minKey = keySelector(min);
				} while (minKey is null); // Unfortunately we have to do extra checks if it's a null

				while (sourceIterator.MoveNext()) {
					var nextCurrent = sourceIterator.Current;
					var nextKey = keySelector(nextCurrent);
					if (nextKey is not null && comparer.Compare(nextKey, minKey) < 0) {
						minKey = nextKey;
						min = nextCurrent;
					}
				}
			}
			else {
				while (sourceIterator.MoveNext()) {
					var nextCurrent = sourceIterator.Current;
					var nextKey = keySelector(nextCurrent);
					if (nextKey is not null && comparer.Compare(nextKey, minKey) < 0) {
						minKey = nextKey;
						min = nextCurrent;
					}
				}
			}
		}
		else {
			// Calling Comparer.Default directly when it is the comparer in use gives the same
			// result as going through the interface.
			if (comparer == Comparer<TKey>.Default) {
				while (sourceIterator.MoveNext()) {
					var nextCurrent = sourceIterator.Current;
					var nextKey = keySelector(nextCurrent);
					if (Comparer<TKey>.Default.Compare(nextKey, minKey) < 0) {
						minKey = nextKey;
						min = nextCurrent;
					}
				}
			}
			else {
				while (sourceIterator.MoveNext()) {
					var nextCurrent = sourceIterator.Current;
					var nextKey = keySelector(nextCurrent);
					if (comparer.Compare(nextKey, minKey) < 0) {
						minKey = nextKey;
						min = nextCurrent;
					}
				}
			}
		}

		return min;
	}
}
