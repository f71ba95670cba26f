/*
 * Shows log lines filtered by a case-insensitive key, in reverse order, in a bindable collection.
 * Setting Key feeds a throttled subject, so a rebuild runs on the main thread only after typing
 * pauses. Each rebuild also copies the matched lines to the clipboard.
 */
using System;
using System.Linq;
using MELSALIN.Model.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Common;
using AppCommon.Util;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace AppCommon.Views
{
    public class LogViewModel : ViewModelBase
    {
        ObservableCollection<string> _col = new ObservableCollection<string>();
        Subject<string> _keySub = new Subject<string>();

        private string _key;


        public ObservableCollection<string> Collection { get => _col; }


        public LogViewModel()
        {
            // Throttle emits only after 500 ms without a new key, so typing several characters
            // quickly triggers a single rebuild.
            _keySub.Throttle(TimeSpan.FromMilliseconds(500)).Subscribe(s => Device.BeginInvokeOnMainThread(SetLogStr));
            SetLogStr();
        }

        void SetLogStr()
        {
            _col.Clear();
            // A null or empty key keeps every entry.
            var t = LogMgr.Instance.LogsToStrs(l => string.IsNullOrEmpty(_key) || l.Message.ToLower().Contains(_key?.ToLower())).ToArray();
            // Inserting at index 0 reverses the order, so the last string from LogsToStrs appears
            // first.
            foreach (var r in t)
                _col.Insert(0, r);

            Util.Util.CopyToClipboad(string.Join("\r\n", t));
        }

        /// null is for all 
        public string Key
        {
            get { return _key; }
            set { 
                _key = value;
                _keySub.OnNext(value);
            }
        }
    }
}
