/*
 * Abstract page base for a news detail screen that sets the inherited page subtitle to a fixed
 * label.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class NewsDetailViewBase :PageViewBase
	{
		/// <summary>
		/// Each access looks the element up again by the property's own name, so the XAML x:Name
		/// must match it.
		/// </summary>
		SwitchView _switchView =>this.FindByName<SwitchView>(nameof(_switchView));
		Grid _oneSymbol => this.FindByName<Grid>(nameof(_oneSymbol));
		Grid _twoSymbols => this.FindByName<Grid>(nameof(_twoSymbols));
		Button _relatedSymbols => this.FindByName<Button>(nameof(_relatedSymbols));

		public NewsDetailViewBase ()
		{
            _titleSub.Value = "ニュース";
        }
        
    }
}
