/*
 * Wraps a result together with its origin. A success is marked online or backup by the flag, and a
 * failure keeps its error. The first constructor takes a plain element or one whose runtime type
 * is exactly Outcome<T, E>, which it unpacks like the second constructor. The third constructor
 * records only an error.
 */
using System;

namespace Work
{
    public class OutcomeData<T, E>
        where E : Exception
    {
        private OutcomeDataEvents _event;
        private T _element;
        private E _error;

        public OutcomeData(T element, bool online)
        {
            // element must not be null since GetType is called on it, and a subclass of Outcome<T,
            // E> is treated as a plain element.
            if (element.GetType() == typeof(Outcome<T, E>))
            {
                Outcome<T,E> temp = element as Outcome<T, E>;
                if (temp.Event == OutcomeEvents.success)
                {
                    if (online)
                        _event = OutcomeDataEvents.onlineSuccess;
                    else
                        _event = OutcomeDataEvents.backupSuccess;
                }
                else
                    _error = temp.Error;
                _element = temp.Element;
            }
            else
            {
                if (online)
                    _event = OutcomeDataEvents.onlineSuccess;
                else
                    _event = OutcomeDataEvents.backupSuccess;
                _element = element;
            }
        }
        public OutcomeData(Outcome<T, E> outcome, bool online)
        {
            if (outcome.Event == OutcomeEvents.success)
            {
                if (online)
                    _event = OutcomeDataEvents.onlineSuccess;
                else
                    _event = OutcomeDataEvents.backupSuccess;
            }
            else
                _error = outcome.Error;
            _element = outcome.Element;
        }

        public OutcomeData(E error)
        {
            _event = OutcomeDataEvents.error;
            _error = error;
        }

        public OutcomeDataEvents Event { get { return _event; } }
        public T Element { get { return _element; } }
        public E Error { get { return _error; } }
    }
}
