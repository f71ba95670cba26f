/*
 * Lets callers raise DataChanged themselves to tell subscribers that the list's data changed.
 */
using System;
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class ResizableListView : ListView
    {
        public event EventHandler<EventArgs> DataChanged;

        public void OnDataChanged() => DataChanged?.Invoke(this, EventArgs.Empty);
    }
}
