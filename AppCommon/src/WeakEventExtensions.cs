using System;

namespace AppCommon
{
	// AppCommonで使えるというか、良い場所がないのでここに定義
	// Rxの弱参照実装。アンサブスクライブを明示的呼ばなくていい
	public static class WeakEventExtensions
	{
		/// <summary>
		/// Once the returned disposable has been collected, the next value disposes the
		/// subscription instead of calling onNext. Values that arrive before the weak reference is
		/// set are always passed on.
		/// </summary>
		public static IDisposable WeakSubscribe<T>(this IObservable<T> observable, Action<T> onNext)
		{
			WeakReference<IDisposable> weakSubscription = null;
			IDisposable subscription = null;

			subscription = observable.Subscribe(x =>
			{
				if (weakSubscription != null)
				{
					IDisposable temp;
					if (!weakSubscription.TryGetTarget(out temp))
					{
						//If we can't get a weak reference back then the
						//other object must have been destroyed, so unsubscribe
						subscription.Dispose();
					}
					else
						onNext(x);
				} else
				{
					onNext(x);
				}
			});

			// weakrefの生成はラムダ内でできないのでSSDを利用する。
			var ssd = new System.Reactive.Disposables.SingleAssignmentDisposable();
			ssd.Disposable = subscription;
			weakSubscription = new WeakReference<IDisposable>(ssd);

			return ssd;
		}
	}
}
