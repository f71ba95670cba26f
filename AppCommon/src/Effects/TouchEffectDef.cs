/*
 * Defines the event-handler delegate and the kinds of touch action that touch events report.
 */
using System.Reactive.Linq;
using Xamarin.Forms;
using AppCommon.Controls;

namespace AppCommon.Effects
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    // Touch action enumeration
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }

}
