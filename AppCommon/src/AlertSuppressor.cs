/*
 * Suppresses repeats of a single alert message, ErrorDef.errRetryOrOther. After it passes once, it
 * is blocked until an expiry time set durationSec seconds ahead. Any other message always passes.
 * Expired entries are removed only when the map grows past its capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELSALIN.Model;

namespace AppCommon
{
    /// <summary>
    /// アラート抑止管理バッファ
    /// </summary>
    internal class AlertSuppressor
    {
        private TimeSpan _duration;
        private int _capacity;
        Dictionary<string, DateTime> _msgToTimeDic = new Dictionary<string, DateTime>();

        public AlertSuppressor(int durationSec, int capacity)
        {
            _duration = TimeSpan.FromSeconds(durationSec);
            _capacity = capacity;
        }

        /// <summary>アラート重複抑止され場合は true</summary>
        public bool ShouldSuppress(string msg)
        {
            if (msg != ErrorDef.errRetryOrOther) return false;

            DateTime now = DateTime.Now;
            // A suppressed call returns before the expiry is rewritten, so repeats inside the
            // window do not extend it.
            if (_msgToTimeDic.TryGetValue(msg, out var prevDT) && now < prevDT) return true;
            _msgToTimeDic[msg] = now + _duration;
            if (_msgToTimeDic.Count > _capacity)
                foreach (var p in _msgToTimeDic.Where(kv => kv.Value < now).ToArray())
                    _msgToTimeDic.Remove(p.Key);
            return false;
        }
        public void OverwriteSuppressTime(string msg)
        {
            var now = DateTime.Now;
            _msgToTimeDic[msg] = now + _duration;
        }

    }

}
