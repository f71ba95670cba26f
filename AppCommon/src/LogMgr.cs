/*
 * Keeps an in-memory log of only the most recent entries in a concurrent queue so that any thread
 * can write to it. Each write stamps the entry with UTC time, enqueues it, raises LogEvent for
 * listeners and then trims the oldest entries. Readers take snapshots, newest first, either as
 * LogInfo objects or as formatted lines with an optional filter.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using MELSALIN.Common;
using System.Text;

namespace AppCommon
{
	// Logがスレッドセーフで取得できない為の対策。
	public class LogInfo
	{
		public DateTimeOffset DateTime { get; set; }
		public Log.LogType Level { get; set; }
		public string Tag { get; set; }
		public string Message { get; set; }
	}
	public class LogMgr
	{
		static LogMgr _instance;
		/// <summary>
		/// Lazy creation is not locked, so two threads could each build an instance on first use.
		/// </summary>
		public static LogMgr Instance
		{
			get
			{
				if (_instance != null) return _instance;
				_instance = new LogMgr();
				return _instance;
			}
		}

		public event Action<LogInfo> LogEvent;
		ConcurrentQueue<LogInfo> _queue = new ConcurrentQueue<LogInfo>();
		private void AddLog(Log.LogType level, string tag, string msg)
		{
			var lInfo = new LogInfo() { DateTime = DateTimeOffset.UtcNow, Level = level, Tag = tag, Message = msg };
			_queue.Enqueue(lInfo);
			// Handlers run synchronously on the writing thread before trimming, so a handler that
			// throws reaches the caller and skips the trim.
			LogEvent?.Invoke(lInfo);
			// Drops the oldest entries so that about 100 are kept; concurrent writers may briefly
			// go over that limit.
			while (_queue.Count > _logCntMax)
			{
				LogInfo res;
				_queue.TryDequeue(out res);
			}
		}
		public static string ToS(LogInfo lInfo)
		{
			// The hour uses a 12-hour clock with no AM/PM marker, the time stays in UTC, and Tag
			// is left out.
			return $"[{lInfo.DateTime.ToString("hh:mm:ss.fff")}]:{lInfo.Level}:{lInfo.Message}";
		}
		const int _logCntMax = 100;
		public string[] LogsToStrs(Func<LogInfo, bool> filter = null)
		{
			var f = filter ?? (l=>true);
			// Newest first.
			return _queue.Reverse().Where(f).Select(ToS).ToArray();
		}
		public LogInfo[] Logs
		{
			get
			{
				// Enumerating a ConcurrentQueue reads a point-in-time snapshot, so concurrent
				// writes do not disturb this copy.
				return _queue.Reverse().ToArray();
			}
		}

		string AppendStr(string[] strs)
		{
			var sb = new StringBuilder();
			foreach (var str in strs)
				sb.Append(str + "\n");
			return sb.ToString();
		}
		public string LogsToStr(Func<LogInfo, bool> filter = null)
		{
			return AppendStr(LogsToStrs(filter));
		}
		public void Trace(Log.LogType level, string tag, string message)
		{
			AddLog(level, tag, message);
		}
		public void Trace(Log.LogType level, string tag, Func<string> message)
		{
			// The delegate is called at once, even though the entry could be trimmed away soon
			// after.
			AddLog(level, tag, message());
		}
		public void Diagnostic(string s)
		{
			AddLog(Log.LogType.LTDEBUG, "", s);
		}
		public void Warning(string s)
		{
			AddLog(Log.LogType.LTWARN, "", s);
		}
		public void Error(string s)
		{
			AddLog(Log.LogType.LTERR, "", s);
		}
		public static void LogS(string s)
		{
			Instance.Diagnostic(s);
		}
	}
}
