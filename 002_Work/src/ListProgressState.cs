/*
 * Tracks progress through a list job. The count to do is the list's length at construction, and
 * the done count is given by the caller. The fraction and finished flag derive from those two
 * counts.
 */
using System.Threading;
using System.Collections.Generic;

namespace Work
{
    public class ListProgressState<T>
    {
        public ListProgressState(int totDone, List<T> objects)
        {
            this.Objects = objects;
            this.TotalDone = totDone;
            this.TotalToDo = objects.Count;
        }

        public CancellationTokenSource CancToken
        {
            get;
            private set;
        }

        public int TotalToDo
        {
            get;
            private set;
        }

        public int TotalDone
        {
            get;
            private set;
        }

        public List<T> Objects
        {
            get;
            private set;
        }

        public double PercentComplete
        {
            get
            {
                // e.g. 3 of 12 gives 0.25; with an empty list the floating-point division yields
                // NaN or infinity.
                return (double)this.TotalDone / (double)this.TotalToDo;
            }
        }

        public bool IsFinished
        {
            get { return this.TotalDone == this.TotalToDo; }
        }
    }
}
