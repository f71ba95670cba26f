/*
 * Shows a scrollable row of tab buttons, one per non-null view model in the bound ViewContainerVM,
 * and keeps the highlighted tab in step with its CurrentIndex. CreateTabs builds each tab, and the
 * template's ChildAdded handler fills in the label and records the underline view. A tap writes
 * CurrentIndex, and the resulting PropertyChanged recolors the underlines and scrolls to that tab.
 * _lines and _lineIndexes are parallel lists, and _dicTabs is keyed by the same tabs. The color
 * pattern subscription starts in the constructor and ends only when OnClose is called.
 */
using System;
using System.Collections.Generic;
using AppCommon;
using AppCommon.Utils; 
using MELSALIN.Model;
using MELSALIN.Model.Core;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;

namespace ElnoRex.Views
{
	public partial class ViewContainerScrollTab : ContentView, IOnClose
	{
        /// <summary>
        /// Container currently subscribed to, kept so its PropertyChanged handler can be removed
        /// when the binding context changes.
        /// </summary>
        ViewContainerVM _containerVM = null;

        List<TemplatedView> _lines = new List<TemplatedView>();

        // View index of each entry in _lines, since entries with a null VM get no tab.
        List<int> _lineIndexes = new List<int>();

        /// <summary>
        /// Underline view of each tab, filled in only once the tab's template content has been
        /// added.
        /// </summary>
        Dictionary<TemplatedView, View> _dicTabs = new Dictionary<TemplatedView, View>();

        public ViewContainerScrollTab ()
		{
			InitializeComponent ();

            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChange;
        }

        private void ColorPatternUtil_ColorPatternChange(string patternName, Dictionary<string, Color> pattern)
        {
            foreach (var shape in _lines)
            {
                // Assigning null first makes the template apply anew, so ChildAdded runs again and
                // re-reads the pattern's colors.
                shape.ControlTemplate = null;
                shape.ControlTemplate = this.Resources["TabBtn"] as ControlTemplate;
            }
        }


        protected override void OnBindingContextChanged()
        {
            // Detach from the previous container so its index changes no longer drive these tabs.
            if (null != _containerVM)
            {
                ((System.ComponentModel.INotifyPropertyChanged)_containerVM).PropertyChanged -= ViewContainerPageView_PropertyChanged;
            }

            base.OnBindingContextChanged();
            _containerVM = this.BindingContext as ViewContainerVM;
            if (null == _containerVM) return;
            CreateTabs(_containerVM);

            ((System.ComponentModel.INotifyPropertyChanged)_containerVM).PropertyChanged += ViewContainerPageView_PropertyChanged;
        }


        /// <summary>
        /// Container VM current index changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewContainerPageView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if( e.PropertyName == nameof(ViewContainerVM.CurrentIndex))
            {
                if (null == _containerVM) return;
                SetCurrentMark(_containerVM);

                // _lines holds only views whose VM was non-null, so the tab is found through
                // its view index rather than by position.
                int pos = _lineIndexes.IndexOf(_containerVM.CurrentIndex);
                // A negative position means the current index belongs to a view with a null VM,
                // which has no tab to scroll to.
                if (pos < 0) return;
                var line = _lines[pos];
                _scroll.ScrollToAsync(line, ScrollToPosition.Start, false);
            }
        }

        private void CreateTabs(ViewContainerVM vm)
        {
            _lines.Clear();
            _lineIndexes.Clear();
            _dicTabs.Clear();

            _viewnamestack.Children.Clear();

            var vms = MELSALIN.Services.resolve<ViewMgr>();

            for (int i=0, n=vm.ViewNum;i<n;i++)
            {
                var p = vm.VMByIndex(i);
                if (null == p) continue;

                string name = vm.NameByInd(i);
                if(String.IsNullOrEmpty(name))
                    name = vm.VMByIndex(i).ToString();

                // The for variable is shared by all iterations, so each tap closure needs its own
                // copy.
                int ind = i;
                var tp = new TapGestureRecognizer() { Command = new Command(() => OnTapped(ind)) };

                var line = new TemplatedView();
                _lines.Add(line);
                _lineIndexes.Add(i);
                // Runs when the template content is instantiated, then fills in the tab label and
                // sets the underline color from the captured name and index.
                line.ChildAdded += delegate (object sender, ElementEventArgs e)  {
                    var nameLbl = e.Element.FindByName<Label>("_name_wh");
                    if( null != nameLbl )
                    {
                        nameLbl.TextColor = "ContentMainColor".ToColor();
                        nameLbl.Text =name;
                    }
                    var lineView = e.Element.FindByName<View>("_line_wh");
                    if( null != lineView )
                    {
                        lineView.BackgroundColor = vm.CurrentIndex == ind ? "AccentColor".ToColor() : Color.Transparent;
                        _dicTabs[sender as TemplatedView] = lineView;
                    }
                };
                line.ControlTemplate = this.Resources["TabBtn"] as ControlTemplate;
                line.GestureRecognizers.Add(tp);

                // With at most three tabs they spread across the row; for two tabs, tab 0 is Start
                // and tab 1 is Center.
                if (n <= 3)
                {
                    line.HorizontalOptions = i == 0 ? LayoutOptions.Start : (i == 2 ? LayoutOptions.End : LayoutOptions.Center);
                }

                _viewnamestack.Children.Add(line);
            }
        }

        private void SetCurrentMark(ViewContainerVM vm)
        {
            if (null == vm) return;

            foreach(var shape in _lines)
            {
                // The tab's position in _lines gives its view index. For example, if view 0 has a
                // null VM, _lines[0] stands for view 1.
                _dicTabs[shape].BackgroundColor = vm.CurrentIndex == _lineIndexes[_lines.IndexOf(shape)] ? "AccentColor".ToColor() : Color.Transparent;
            }
        }

        /// <summary>
        /// Receives the view index captured when the tab was created, not the tab's position in
        /// _lines.
        /// </summary>
        public void OnTapped(object o)
        {
            int index = (int)o;
            ViewContainerVM vmm = this.BindingContext as ViewContainerVM;
            if (null != vmm)
            {
                vmm.CurrentIndex = index;
            }
        }

        /// <summary>
        /// Call explicitly when this view is closed, to release the color pattern subscription.
        /// </summary>
        public void OnClose()
        {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChange;
        }
    }
}
