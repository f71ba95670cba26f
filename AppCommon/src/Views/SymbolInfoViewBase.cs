/*
 * ContentView base that picks the ControlTemplate for the subclass's templated View from the bound
 * SymbolInfoVM's layout stream, where each layout pushed through LayoutSub selects a template key.
 * The subscription is disposed when the context changes or Perge is called. A null view model gets
 * "EmptyTemplate".
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;
using System.Reactive.Disposables;

namespace AppCommon.Views
{
	public abstract class SymbolInfoViewBase : ContentView
	{
		/// <summary>
		/// Subscription to vm.LayoutSub; it is replaced on each binding change, so only the latest
		/// view model drives the template.
		/// </summary>
		protected IDisposable _lDisp;

		protected virtual TemplatedView View { get; }

		public SymbolInfoViewBase() : base()
		{
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			_lDisp?.Dispose();
			_lDisp = null;

			var vm = this.BindingContext as SymbolInfoVM;
			// The subclass's View must be non-null, because it is used here whether or not a view
			// model is bound.
			View.BindingContext = vm;

			SetLayout(vm);
		}

		/// <summary>
		/// Disposes the layout subscription, removes bindings and content, and then clears the
		/// context. If a context was set, this reruns OnBindingContextChanged with null, which
		/// applies "EmptyTemplate".
		/// </summary>
		public virtual void Perge()
		{
			_lDisp?.Dispose();
			this.UnapplyBindings();
			this.Content = null;
			this.BindingContext = null;
		}

		public virtual void SetLayout(SymbolInfoVM vm)
		{
			if(null != vm)
			{
				_lDisp = vm.LayoutSub.AsObservable().WeakSubscribe((l) =>
				{
					// Flags are tested in order and the first true one wins. SILA and SILB share
					// "SILAB", and SILH2 reuses "SILH". A layout with no flag set keeps the
					// current template.
					if (l.IsSILA) View.ControlTemplate = GetTemplate("SILAB");
					else if (l.IsSILB) View.ControlTemplate = GetTemplate("SILAB");
					else if (l.IsSILC) View.ControlTemplate = GetTemplate("SILC");
					else if (l.IsSILD) View.ControlTemplate = GetTemplate("SILD");
					else if (l.IsSILE) View.ControlTemplate = GetTemplate("SILE");
					else if (l.IsSILF) View.ControlTemplate = GetTemplate("SILF");
					else if (l.IsSILG) View.ControlTemplate = GetTemplate("SILG");
					else if (l.IsSILH) View.ControlTemplate = GetTemplate("SILH");
					else if (l.IsSILH2) View.ControlTemplate = GetTemplate("SILH");
					else if (l.IsSILI) View.ControlTemplate = GetTemplate("SILI");
				});
			}
			else
			{
				View.ControlTemplate = GetTemplate("EmptyTemplate");
			}
		}

		/// <summary>
		/// A resource that exists but is not a ControlTemplate becomes null through the as cast.
		/// </summary>
		private ControlTemplate GetTemplate(string key)
		{
			//Firstから読み込んでダメならローカルから取る
			if(Application.Current.Resources.ContainsKey(key))
			{
				return Application.Current.Resources[key] as ControlTemplate;
			}
			else
			{
				return this.Resources[key] as ControlTemplate;
			}
		}
	}
}
