/*
 * Page base that mirrors a SymbolInfoContainerVM. The page title follows the content container's
 * CurrentName, and the header container gets the same binding context. One right nav button opens
 * order type selection unless a subclass supplies OrdRegBtnF. OnClose forwards to the header
 * container.
 */
using System;
using System.ComponentModel;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Xamarin.Forms;

namespace AppCommon.Views
{
	public abstract class SymbolInfoContainerPageViewBase : PageViewBase, IOnClose, IContainerView
	{
		protected abstract ViewContainerWithHeaderPageViewBase ViewContainerWH { get; }

		public View CurrentView => ViewContainerWH.CurrentView;

		/// <summary>
		/// Override this to replace the default button, which takes its text from
		/// Environment.N_OrdReg, its color from the "OrdRegBtnColor" resource and its command from
		/// ShowOrdTypeSeleCmd.
		/// </summary>
		protected virtual Func<NavigateBarButton>   OrdRegBtnF => null;

		/// <summary>
		/// Holds the last non-null context; it is kept when the context later becomes null.
		/// </summary>
		SymbolInfoContainerVM  _vm = null;

		public SymbolInfoContainerPageViewBase() : base()
		{
		}

		protected override void OnBindingContextChanged()
		{
			try
			{
				//いんすたんす切り替え時のpropertychanged取り外し
				if (null != _vm) ((INotifyPropertyChanged)_vm.ContentContainer).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(SymbolInfoContainerPageView_PropertyChanged);

				// This is a direct cast: a context of another type throws, and the catch below
				// logs the exception. A null context skips the setup.
				var svm = (SymbolInfoContainerVM)this.BindingContext;
				if (null != svm)
				{
					_vm = svm;
					((INotifyPropertyChanged)_vm.ContentContainer).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SymbolInfoContainerPageView_PropertyChanged);
					this.ViewContainerWH.BindingContext = svm;
					this._titleSub.Value = _vm.ContentContainer.CurrentName;

					// For a non-null context, the base handler runs only after the title and the
					// child context are set.
					base.OnBindingContextChanged();
					this._navBtnSub.Value = new[] { 
						OrdRegBtnF == null
							? new NavigateBarButton{ Text = MELSALIN.Model.Environment.N_OrdReg, TextColor = UIUtil.ToColor("OrdRegBtnColor"), Command=svm.ShowOrdTypeSeleCmd }
							: OrdRegBtnF()
					};
				}
			}catch(Exception e)
			{
				Log.error(e.ToString());
			}
		}

		void SymbolInfoContainerPageView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Other property names are ignored.
			if (e.PropertyName == "CurrentName")
				this._titleSub.Value = _vm.ContentContainer.CurrentName;
		}

		public void OnClose()
		{
			ViewContainerWH.OnClose();
		}
	}
}
