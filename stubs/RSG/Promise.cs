// Stand-in for RSG's promises (C-Sharp-Promise), written for this project from its callers:
// IPromise<T> with Then and Done, Promise<T> with Resolve, Reject, Resolved and Rejected.
// Handlers run when the promise settles, or at once if it already has.
using System;
using System.Collections.Generic;

namespace RSG
{
	public interface IPromise<PromisedT>
	{
		IPromise<PromisedT> Then(Action<PromisedT> onResolved);

		void Done(Action<PromisedT> onResolved);

		void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
	}

	public enum PromiseState
	{
		Pending,
		Rejected,
		Resolved
	}

	// The non-generic promise: named by an alias in CameraInputChecker.cs.
	public class Promise
	{
	}

	public class Promise<PromisedT> : IPromise<PromisedT>
	{
		private readonly List<Action> _handlers = new List<Action>();
		private PromisedT _value;
		private Exception _error;

		public PromiseState CurState { get; private set; }

		public static IPromise<PromisedT> Resolved(PromisedT value)
		{
			var promise = new Promise<PromisedT>();
			promise.Resolve(value);
			return promise;
		}

		public static IPromise<PromisedT> Rejected(Exception ex)
		{
			var promise = new Promise<PromisedT>();
			promise.Reject(ex);
			return promise;
		}

		public void Resolve(PromisedT value)
		{
			Settle(PromiseState.Resolved, value, null);
		}

		public void Reject(Exception ex)
		{
			Settle(PromiseState.Rejected, default(PromisedT), ex);
		}

		public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
		{
			var next = new Promise<PromisedT>();
			OnSettled(() =>
			{
				if (CurState == PromiseState.Rejected)
				{
					next.Reject(_error);
					return;
				}
				try
				{
					onResolved(_value);
				}
				catch (Exception ex)
				{
					next.Reject(ex);
					return;
				}
				next.Resolve(_value);
			});
			return next;
		}

		public void Done(Action<PromisedT> onResolved)
		{
			// In this stub a rejection without a handler is thrown from wherever the promise
			// settles, or from this call if it already has; RSG instead reports it through
			// Promise.UnhandledException.
			Done(onResolved, ex => { throw ex; });
		}

		public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
		{
			OnSettled(() =>
			{
				if (CurState == PromiseState.Resolved)
				{
					onResolved(_value);
				}
				else
				{
					onRejected(_error);
				}
			});
		}

		private void Settle(PromiseState state, PromisedT value, Exception error)
		{
			if (CurState != PromiseState.Pending)
			{
				throw new InvalidOperationException("The promise is already " + CurState);
			}
			_value = value;
			_error = error;
			CurState = state;
			foreach (var handler in _handlers)
			{
				handler();
			}
			_handlers.Clear();
		}

		private void OnSettled(Action handler)
		{
			if (CurState == PromiseState.Pending)
			{
				_handlers.Add(handler);
			}
			else
			{
				handler();
			}
		}
	}
}
