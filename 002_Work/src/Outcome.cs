using System;

namespace Work
{
    /// <summary>
    /// Result of a remote call: either the element (success) or the typed error.
    /// </summary>
    public class Outcome<T, E>
        where E : Exception
    {
        public Outcome(T element)
        {
            Event = OutcomeEvents.success;
            Element = element;
        }

        public Outcome(E error)
        {
            Event = OutcomeEvents.error;
            Error = error;
        }

        public OutcomeEvents Event { get; }
        public T Element { get; }
        public E Error { get; }
    }
}
