/*
 * Shows a strip of view names for a ViewContainerVM set as BindingContext, and keeps the
 * highlighted entry and the strip's centre in step with the view model's CurrentIndex. A
 * binding-context change rebuilds the name list and moves the PropertyChanged subscription to the
 * new view model. Strip centre changes and taps both write CurrentIndex. SetCurrentMark then
 * recentres the strip and sets IsCurrent on each entry. The constructor subscribes to a static
 * colour-pattern event that only OnClose removes, so OnClose must be called to release that
 * handler.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;

using MELSALIN.Model;

using AppCommon;
using AppCommon.Views;
using AppCommon.Utils;

namespace ElnoRex.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ViewContainerTab: ContentView, IOnClose {
		#region DependencyProperty

		/// <summary>
		/// Defaults to 3, and each change is pushed straight to the strip's PaneCount.
		/// </summary>
		public static readonly BindableProperty PaneCountProperty =
			BindableProperty.Create(nameof(PaneCount), typeof(int), typeof(ViewContainerTab), 3, BindingMode.TwoWay, propertyChanged: (bindableObject, oldValue, newValue) => {
                ((ViewContainerTab)bindableObject)._viewnamestack.PaneCount = (int)newValue;
            }); 

		public int PaneCount {
			get { return (int)GetValue(PaneCountProperty); }
			set { SetValue(PaneCountProperty, value); }
		}

		#endregion

		#region field

		ViewContainerVM _containerVM = null;
        /// <summary>
        /// One entry per view, in index order, rebuilt by CreateViewList and shared with the strip
        /// as its ItemSource.
        /// </summary>
        List<VMNameInfo> _viewlist = null;

		#endregion

		#region 構築破棄

		public ViewContainerTab () {
			this.InitializeComponent ();

            this._viewnamestack.CenterChanged += new System.Action<int>(_viewnamestack_CenterChanged);
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChange;
        }

        /// <summary>
        /// Writes the strip's new centre back to the view model and marks it at once. If the index
        /// actually changed, PropertyChanged runs SetCurrentMark a second time.
        /// </summary>
        void _viewnamestack_CenterChanged(int idx)
        {
            if (null == this._containerVM) return;
            this._containerVM.CurrentIndex = idx;
            this.SetCurrentMark(this._containerVM);
        }

        void ColorPatternUtil_ColorPatternChange(string patternName, Dictionary<string, Xamarin.Forms.Color> pattern)
        {
        }

        protected override void OnBindingContextChanged() {
            // The handler is detached before the base call switches the context, so the old view
            // model stops driving this view.
            if (null != this._containerVM) {
                ((INotifyPropertyChanged)this._containerVM).PropertyChanged -= ViewContainerPageView_PropertyChanged;
			}
			base.OnBindingContextChanged();

			this._containerVM = BindingContext as ViewContainerVM;
			// With any other context type, _containerVM stays null and the event handlers return
			// early.
			if (null == this._containerVM) {
				MELSALINDebug.Assert (false);
				return;
			}
			this.CreateViewList (this._containerVM);
            ((INotifyPropertyChanged)this._containerVM).PropertyChanged += ViewContainerPageView_PropertyChanged;
		}

        void ViewContainerPageView_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "CurrentIndex") {
                if (null == this._containerVM) {
                    return;
                }
                this.SetCurrentMark (this._containerVM);
            }
        }

		#endregion

		#region メソッド

		public class VMNameInfo: BindableObject {
			public static readonly BindableProperty NameProperty =
				BindableProperty.Create(nameof(Name), typeof(string), typeof(VMNameInfo), "名無し", BindingMode.TwoWay, propertyChanged: (bindableObject, oldValue, newValue) => {
				});
			public string Name {
				get { return (string)GetValue(NameProperty); }
				set { SetValue(NameProperty, value); }
			}

			public static readonly BindableProperty IsCurrentProperty =
				BindableProperty.Create(nameof(IsCurrent), typeof(bool), typeof(VMNameInfo), false, BindingMode.TwoWay, propertyChanged: (bindableObject, oldValue, newValue) => {
                });
			public bool IsCurrent {
				get { return (bool)GetValue(IsCurrentProperty); }
				set { SetValue(IsCurrentProperty, value); }
			}
		}

		/// <summary>
		/// Only the entry at CurrentIndex starts as current; with ViewNum 3 and CurrentIndex 1,
		/// IsCurrent reads false, true, false.
		/// </summary>
		void CreateViewList(ViewContainerVM vm) {
            this._viewlist = new List<VMNameInfo>();
			ViewMgr viewmgr = MELSALIN.Services.resolve<ViewMgr>();
			for (int i = 0; i < vm.ViewNum; i++) {
                this._viewlist.Add(
                    new VMNameInfo { Name = vm.NameByInd(i), IsCurrent = (i == vm.CurrentIndex) }
					);
			}
			this._viewnamestack.ItemSource = this._viewlist;
			this.SetCurrentMark (vm);
		}

		void SetCurrentMark(ViewContainerVM vm) {
			if (null == vm) {
				MELSALINDebug.Assert (false);
				return;
			}
			// This builds the list lazily. It does not recurse again, because CreateViewList
			// assigns ItemSource before calling back here.
			if (null == this._viewnamestack.ItemSource) {
				this.CreateViewList (vm);
            }
			this._viewnamestack.SetCenter (vm.CurrentIndex);

            // Every entry is rewritten so that the previously current one is cleared.
            for (int i = 0; i < this._viewlist.Count(); i++) {
                this._viewlist[i].IsCurrent = (i == vm.CurrentIndex);
            }
        }

        public void OnTapped(object o) {
            // The tap argument must be a boxed int index, or the cast throws. Setting CurrentIndex
            // updates the mark through the PropertyChanged handler.
            int idx = (int)o;
            var vm = this.BindingContext as ViewContainerVM;
            if (null != vm) {
                vm.CurrentIndex = idx;
            }
        }

        public void OnClose() {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChange;
        }

		#endregion
	}
}
