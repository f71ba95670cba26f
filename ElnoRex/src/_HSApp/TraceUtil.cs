using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace _HSApp
{
    class LogInfo
    {
        public DateTimeOffset DateTime { get; set; }
        public MELSALIN.Common.Log.LogType Level { get; set; }
        public String Tag { get; set; }
        public String Message { get; set; }
    }

    /// <summary>
    /// In-memory log that keeps only the newest _logCntMax entries and raises LogEvent for each one
    /// added.
    /// </summary>
    class LogMgr
    {
        public event Action<LogInfo> LogEvent;
        ConcurrentQueue<LogInfo> _queue = new ConcurrentQueue<LogInfo>();

        static LogMgr _instance;

        /// <summary>
        /// Creates the instance lazily without a lock, so the first calls must not race.
        /// </summary>
        public static LogMgr Instance
        {
            get
            {
                if (_instance != null) return _instance;
                else
                {
                    _instance = new LogMgr();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Once the queue passes this size, the oldest entries are dropped, so at most 500 remain
        /// after each add.
        /// </summary>
        const int _logCntMax = 500;

        void AddLog(MELSALIN.Common.Log.LogType level, String tag, String msg)
        {
            var lInfo = new LogInfo() { DateTime = DateTimeOffset.UtcNow, Level = level, Tag = tag, Message = msg };
            var s = ToS(lInfo);

            _queue.Enqueue(lInfo);

            // Subscribers see the entry before trimming, so even an entry about to be dropped is
            // always delivered.
            LogEvent?.Invoke(lInfo);

            // Another thread may add between the count check and the dequeue, so the size can
            // briefly exceed the cap.
            while (_queue.Count > _logCntMax)
            {
                _queue.TryDequeue(out var removed);
            }
        }

        public void Trace(MELSALIN.Common.Log.LogType level, String tag, String message, params object[] args)
        {
            try
            {
                // A format error, such as a placeholder with no matching argument, falls back to
                // logging the raw message plus the exception text.
                AddLog(level, tag, String.Format(message, args));
            }
            catch (Exception ex)
            {
                AddLog(level, tag, message);
                AddLog(MELSALIN.Common.Log.LogType.LTERR, tag, ex.Message);
            }
        }

        public static String ToS(LogInfo lInfo)
        {
            // Tag is passed as {1} but never printed. "hh" is a 12-hour clock, so 13:05 shows as
            // 01:05.
            return string.Format("[{0}]:{2}:{3}", lInfo.DateTime.ToString("hh:mm:ss.fff"), lInfo.Tag, lInfo.Level, lInfo.Message);
        }

        public String[] LogsToStrs(Func<LogInfo, bool> filter = null)
        {
            filter = filter ?? new Func<LogInfo, bool>((l) => true);

            // Newest first, since the queue is reversed before filtering.
            return _queue.Reverse().Where(filter).Select(ToS).ToArray();
        }


        private string AppendStr(string[] strs)
        {
            var sb = new StringBuilder();
            foreach (var s in strs )
            {
                sb.Append(s + "\n");
            }
            return sb.ToString();
        }

        public string LogsToStr(Func<LogInfo, bool> filter = null)
        {
            return AppendStr(LogsToStrs(filter));
        }


        public void Trace(MELSALIN.Common.Log.LogType level, String tag, String message)
        {
            AddLog(level, tag, message);
        }

        public void Trace(MELSALIN.Common.Log.LogType level, String tag, Func<string> message)
        {
            AddLog(level, tag, message());
        }

        public void Diagnostic(String s)
        {
            AddLog(MELSALIN.Common.Log.LogType.LTDEBUG, "", s);
        }

        public void Warning(String s)
        {
            AddLog(MELSALIN.Common.Log.LogType.LTWARN, "", s);
        }

        public void Error(String s)
        {
            AddLog(MELSALIN.Common.Log.LogType.LTERR, "", s);
        }
    }
}
