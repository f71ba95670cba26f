using System;
using Xamarin.Forms;

namespace AppCommon.Effects
{
    /// <summary>
    /// What the platform touch effect reports for one touch: which finger (Id), the stage and where (in the
    /// element's coordinates).
    /// </summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location)
        {
            Id = id;
            Type = type;
            Location = location;
        }

        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }
    }
}
