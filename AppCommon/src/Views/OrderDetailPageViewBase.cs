/*
 * Abstract page base that sets the inherited subtitle either to a fixed heading or to a title the
 * caller supplies.
 */
using MELSALIN.Model;
using Xamarin.Forms;
using AppCommon.Controls;

namespace AppCommon.Views
{
	public abstract class OrderDetailPageViewBase : PageViewBase
	{
		#region constract

		public OrderDetailPageViewBase()
		{
			_titleSub.Value = "本日の注文詳細";
			
		}

        public OrderDetailPageViewBase(string title)
        {
            _titleSub.Value = title;
        }
        #endregion
    }
}
