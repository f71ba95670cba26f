/*
 * Page base that sets its subtitle and gives subclasses a factory that wraps each item in an
 * OPTBtnView bound to that item. It also maps a boolean state to an up or down arrow image name.
 */
using System;

using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class SpecialBenefitConditionPageViewBase : PageViewBase
	{
		protected   Func<object, View>    _btnFactory;

		public SpecialBenefitConditionPageViewBase() : base()
		{
			_titleSub.Value = "株主優待検索";

			_btnFactory = (item) =>
			{
				var View = new OPTBtnView(){ BindingContext=item };
				return View;
			};
		}

		protected string GetImagePath(bool val)
		{
			return val ? "arrow_up.png" : "arrow_down.png";
		}
	}
}
