/*
 * Sends each notification to subscribers in the order they subscribed, holding them in a linked
 * list guarded by a lock on that list. OnNext, OnError and OnCompleted each take a snapshot under
 * the lock and call observers after releasing it, so a callback that subscribes or unsubscribes
 * does not change the current pass.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// "Hot" subject, аналог стандартного Subject, только с порядком вызова обработчиков, равным порядку подписки.
	/// Реализован на обычном связном списке.
	/// </summary>
	public sealed class LinkedListSubject<T> : ISubject<T> 
	{
		public void OnNext(T value)
		{
			var currentObservers = GetLocalCopy();
			foreach (var observer in currentObservers)
				observer.OnNext(value);
		}

		public void OnError(Exception exception)
		{
			var currentObservers = GetLocalCopy();
			foreach (var observer in currentObservers)
				observer.OnError(exception);
		}

		public void OnCompleted()
		{
			var currentObservers = GetLocalCopy();
			foreach (var observer in currentObservers)
				observer.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			LinkedListNode<IObserver<T>> node;
			lock (observers)
				node = observers.AddLast(observer);
			// Removing by node rather than by value keeps two subscriptions of the same observer
			// separate.
			return Disposable.Create(() =>
			{
				lock (observers)
					observers.Remove(node);
			});
		}

		/// <summary>
		/// The array is filled under the lock but iterated by callers after it is released, so
		/// observer callbacks never run while the lock is held.
		/// </summary>
		private IEnumerable<IObserver<T>> GetLocalCopy()
		{
			lock (observers)
			{
				var currentObservers = new IObserver<T>[observers.Count];
				observers.CopyTo(currentObservers, 0);
				return currentObservers;
			}
		}

		private readonly LinkedList<IObserver<T>> observers = new LinkedList<IObserver<T>>();
	}
}
