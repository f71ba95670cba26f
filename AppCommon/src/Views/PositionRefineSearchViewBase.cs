/*
 * Abstract ContentView base for the position refine search view, with no members of its own.
 */
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PositionRefineSearchViewBase : ContentView
    {
        public PositionRefineSearchViewBase() : base() { }
    }
}
