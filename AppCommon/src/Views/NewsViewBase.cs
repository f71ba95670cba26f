/*
 * Abstract news list page base that sets the inherited subtitle to a fixed label.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Controls;

namespace AppCommon.Views
{
	public abstract class NewsViewBase:PageViewBase
	{
		ListView listview => this.FindByName<ListView>("list");

        public NewsViewBase()
		{
			_titleSub.Value="ニュース";
        }
    }
}
