// Stand-in for Android.OS, Android.Net, Android.Runtime and Android.Media of Mono.Android, which cannot be had here:
// only the members that ElnoRex.Droid and AppCommon.Droid use, plus the main thread's message queue (Looper) that
// the Forms stand-in runs main-thread work on.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
	/// <summary>Saved activity state; a first start passes null.</summary>
	public class Bundle : Java.Lang.Object
	{
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		M = 23,
		Tiramisu = 33,
	}

	/// <summary>The device this runs on: the stand-in reports one fixed Android 13 phone.</summary>
	public static class Build
	{
		public static string Model => "Android stand-in";

		public static class VERSION
		{
			public static string Release => "13";
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
		}
	}

	/// <summary>A message for a handler; no handler waits on one here, so sending does nothing.</summary>
	public class Message : Java.Lang.Object
	{
		public Java.Lang.Object Obj { get; set; }

		public void SendToTarget()
		{
		}
	}

	/// <summary>
	/// The main thread's message queue. The thread that calls Prepare is the main thread; Post queues
	/// work for it from any thread and Loop runs the queue on it.
	/// </summary>
	public sealed class Looper
	{
		static Looper _main;
		readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

		public Thread Thread { get; }

		Looper(Thread thread) { Thread = thread; }

		public static Looper MainLooper => _main ?? Prepare();

		/// <summary>
		/// Makes the calling thread the main thread (once). As on Android, work that continues on the
		/// main thread's synchronization context (an await begun there) comes back through its queue.
		/// </summary>
		public static Looper Prepare()
		{
			if (_main == null)
			{
				_main = new Looper(Thread.CurrentThread);
				SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext(_main));
			}
			return _main;
		}

		sealed class MainSynchronizationContext : SynchronizationContext
		{
			readonly Looper _looper;

			public MainSynchronizationContext(Looper looper) { _looper = looper; }

			public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (_looper.IsCurrentThread)
				{
					d(state);
					return;
				}
				using (var done = new ManualResetEventSlim())
				{
					_looper.Post(() => { try { d(state); } finally { done.Set(); } });
					done.Wait();
				}
			}

			public override SynchronizationContext CreateCopy() => this;
		}

		public bool IsCurrentThread => Thread.CurrentThread == Thread;

		public void Post(Action action) => _queue.Add(action);

		/// <summary>
		/// Runs queued work on the calling (main) thread until none has come for quietPeriod or
		/// limit has passed.
		/// </summary>
		public void Loop(TimeSpan quietPeriod, TimeSpan limit)
		{
			var end = DateTime.UtcNow + limit;
			while (DateTime.UtcNow < end && _queue.TryTake(out var action, quietPeriod)) action();
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _text;

		Uri(string text) { _text = text; }

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => _text;
	}
}

namespace Android.Runtime
{
	/// <summary>Tells the linker to keep a type's members; nothing links here.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}
}

namespace Android.Media
{
	/// <summary>MyLabelRenderer imports Android.Media without using a member of it; this keeps the namespace.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
	}
}
