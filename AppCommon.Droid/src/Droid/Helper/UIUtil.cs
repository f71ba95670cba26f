/*
 * Android UI helpers. They map Xamarin.Forms text alignment to native gravity flags. They show a
 * list picker and a time picker that report a choice through the SelectedCont and CancelCont
 * callbacks of PickSet and PickTimeSet. They also show a review-request dialog that records the
 * user's answer through ModelCommonUtil. ShowPicker takes its context from ActivityF, so that
 * delegate must be set first. The review dialog's buttons and its dismiss listener share the
 * static dismiss flag, and each button handler runs before the dismissal it causes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Xamarin.Forms;
using MELSALIN.Model;
using System.Text;
using Android.Widget;
using Microsoft.FSharp.Core;

namespace AppCommon.Droid.Helper
{
	public static class UIUtil
	{
		// ラベルの表示位置をAndroidネイティブのテキスト表示位置に転換する
		public static GravityFlags TextAlignmentToGravityFlags(this Label label)
		{
			var horizontal = label.HorizontalTextAlignment.ToHorizontalGravityFlags();
			var vertical = label.VerticalTextAlignment.ToVerticalGravityFlags();

			return horizontal | vertical;
		}

		/// <summary>
		/// Start, Center and End become Left, CenterHorizontal and Right; any other value falls
		/// back to Left.
		/// </summary>
		public static GravityFlags ToHorizontalGravityFlags(
			this Xamarin.Forms.TextAlignment horizontalTextAlignment)
		{
			switch (horizontalTextAlignment)
			{
				case Xamarin.Forms.TextAlignment.Start:
					return GravityFlags.Left;
				case Xamarin.Forms.TextAlignment.Center:
					return GravityFlags.CenterHorizontal;
				case Xamarin.Forms.TextAlignment.End:
					return GravityFlags.Right;
				default:
					return GravityFlags.Left;
			}
		}

		/// <summary>
		/// Start, Center and End become Top, CenterVertical and Bottom; any other value falls back
		/// to Top.
		/// </summary>
		public static GravityFlags ToVerticalGravityFlags(
			this Xamarin.Forms.TextAlignment verticalTextAlignment)
		{
			switch (verticalTextAlignment)
			{
				case Xamarin.Forms.TextAlignment.Start:
					return GravityFlags.Top;
				case Xamarin.Forms.TextAlignment.Center:
					return GravityFlags.CenterVertical;
				case Xamarin.Forms.TextAlignment.End:
					return GravityFlags.Bottom;
				default:
					return GravityFlags.Top;
			}
		}

		/// <summary>
		/// Supplies the Activity that ShowPicker builds its dialog on; ShowPicker calls it without
		/// a null check.
		/// </summary>
		public static Func<Activity> ActivityF{ get; set; }

		public static void ShowPicker(PickSet pSet)
		{
			AlertDialog _dialog;

			// The builder is disposed once Create returns; the created dialog lives on and is
			// shown after the using block.
			using (var builder = new AlertDialog.Builder(ActivityF()))
			{
				builder.SetTitle(pSet.Title);
				string[] items = pSet.Pairs;
				builder.SetItems(items, 
					(s, e) =>
					{
						// e.Which is the zero-based index of the tapped entry in Pairs.
						pSet.SelectedCont.Invoke(e.Which);
					});

				builder.SetNegativeButton(Android.Resource.String.Cancel,
					(o, args) =>
					{
						pSet.CancelCont.Invoke(null);
					});

				_dialog = builder.Create();
			}

			// A touch outside the dialog dismisses it, which reaches CancelCont through
			// DismissEvent below.
			_dialog.SetCanceledOnTouchOutside(true);

			// Every dismissal ends here, including the one that follows an item tap. Callers
			// therefore get CancelCont after SelectedCont, and a Cancel tap reaches CancelCont
			// from its own handler and again here.
			_dialog.DismissEvent += (sender, args) =>
			{
				pSet.CancelCont.Invoke(null);
				_dialog.Dispose();
				_dialog = null;
			};

			_dialog.Show();
		}

		public static void ShowTimePicker(PickTimeSet pSet)
		{
			var selected = false;
			// Times are packed as hour*100+minute, both in and out: HHMM 1430 opens at 14:30, and
			// picking 9:05 reports 905. The final true selects the 24-hour view.
			TimePickerDialog dialog = new TimePickerDialog(
				Xamarin.Forms.Forms.Context,
				(sender2, te) =>
				{
					Console.WriteLine(String.Format("---{0}:{1}", te.HourOfDay, te.Minute));
					pSet.SelectedCont.Invoke(te.HourOfDay * 100 + te.Minute);
					selected = true;
				}, pSet.HHMM / 100, pSet.HHMM % 100, true
			);
			// Dismissal calls CancelCont whether or not a time was set; selected only feeds the
			// log line.
			dialog.DismissEvent += (sender3, e3) =>
			{
				Console.WriteLine(String.Format("-dismissed-{0}", selected));
				pSet.CancelCont.Invoke(null);
			};
			dialog.Show();
		}

		/// <summary>
		/// Read by the dismiss listener to decide whether the dialog was closed without a Yes or No
		/// answer; set back to true after each dismissal.
		/// </summary>
		private static bool dismiss = true;
        public static void ShowRequestReview(Context context,  int execCnt)
        {
            TextView tv = new TextView(context);

            var s = new StringBuilder("アプリ評価にご協力をお願いします。\n\n")
                .Append(MELSALIN.Model.Environment.reviewMsg).ToString();
            tv.SetText(s, TextView.BufferType.Normal);
            tv.SetTextSize(Android.Util.ComplexUnitType.Dip, 14); // ここではでシステムフォントサイズの影響はなさそう
            tv.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
            tv.SetSingleLine(false);
            tv.SetPadding(30, 30, 0, 30);

            new AlertDialog.Builder(context)
            .SetView(tv)
            .SetPositiveButton("はい", new EventHandler<DialogClickEventArgs> ((sender, arg) => { dismiss = false;
                                                     navUtil.openAppStoreURL.Invoke(MELSALIN.Model.Environment.appStoreUrl);
                                                            ModelCommonUtil.writeLoginCnt(0, true, 0, 0);}))
            .SetNegativeButton("いいえ", new EventHandler<DialogClickEventArgs>((sender, arg) => { dismiss = false;
                ModelCommonUtil.writeLoginCnt(0, true, 0, 0);}))
            .SetNeutralButton("後で", new EventHandler<DialogClickEventArgs>((sender, arg) => { dismiss = true; }))
            .SetOnDismissListener(new OnDismissListener(() =>
            {
                // Only Later, the back key or an outside touch leave dismiss true, so only those
                // paths store execCnt through writeExecCnt.
                if (dismiss)
                {
                      ModelCommonUtil.writeExecCnt(execCnt , 0);
                }
                      dismiss = true;
            }))
            .Show();
        }

        /// <summary>
        /// Adapts a C# Action to Android's dismiss-listener interface. The Java.Lang.Object base
        /// lets the Java side hold and call it.
        /// </summary>
        private class OnDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
        {
            private readonly Action action;
            public OnDismissListener(Action action)
            {
                this.action = action;
            }

            public void OnDismiss(IDialogInterface dialog)
            {
                if (this != null)
                {
                    action();
                }
            }
        }

    }
}
