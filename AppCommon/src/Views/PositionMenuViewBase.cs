/*
 * Abstract ContentView base for the position menu. DummyCmd is an empty event handler that markup
 * can point events at.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PositionMenuViewBase : ContentView
    {
        public PositionMenuViewBase() : base() { }

        protected void DummyCmd(object sender, EventArgs e) { }
    }
}
