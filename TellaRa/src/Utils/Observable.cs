/*
 * Holds one value and pushes each assigned value to the subscribed observers; Observer adapts the
 * three IObserver callbacks to optional delegates. Subscribe adds an observer once and returns a
 * token that removes it from the same shared list. Setting Value stores it and then calls Notify,
 * which calls only OnNext, so OnError and OnCompleted are never raised from here.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.Utils
{
    public class Observer<T> : IObserver<T>
    {
        public Action<T> OnNextAction { get; set; }
        public Action<Exception> OnErrorAction { get; set; }
        public Action OnCompletedAction { get; set; }

        /// <summary>
        /// Unset delegates are skipped, so a caller can supply only OnNextAction.
        /// </summary>
        public void OnNext(T value)
        {
            OnNextAction?.Invoke(value);
        }

        public void OnError(Exception error)
        {
            OnErrorAction?.Invoke(error);
        }

        public void OnCompleted()
        {
            OnCompletedAction?.Invoke();
        }
    }

    public class Observable<T>
    {
        private T _value;

        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();

        public Observable()
        {
        }

        /// <summary>
        /// This goes through the Value setter, but no observer can be subscribed yet, so nothing is
        /// notified.
        /// </summary>
        public Observable(T initialValue)
        {
            Value = initialValue;
        }

        public T Value
        {
            get => _value;
            // Every assignment notifies, even when the new value equals the old one.
            set
            {
                _value = value;
                Notify(_value);
            }
        }

        /// <summary>
        /// A repeated subscription adds nothing but still gets its own token; disposing any token
        /// for that observer removes it.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }

            return new UnSubscribe(_observers, observer);
        }

        public void Notify(T value)
        {
            // An observer that subscribes or unsubscribes inside OnNext changes the list, so this
            // loop walks a copy taken before the first callback.
            foreach (var observer in _observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        /// <summary>
        /// The token keeps a reference to the observable's own list, so Dispose removes a live
        /// subscription; calling Dispose again does nothing.
        /// </summary>
        private sealed class UnSubscribe : IDisposable
        {
            private readonly List<IObserver<T>> _observers;
            private readonly IObserver<T> _observer;

            public UnSubscribe(List<IObserver<T>> observers, IObserver<T> observer)
            {
                _observers = observers;
                _observer = observer;
            }

            public void Dispose()
            {
                if (_observers?.Contains(_observer) ?? false)
                {
                    _observers.Remove(_observer);
                }
            }
        }
    }
}
