/*
 * Hosts the walk-through as a carousel of four pages plus a row of indicator dots. The constructor
 * builds the pages, hands them to the carousel by index starting at 0, and adds one dot for every
 * page except the last. On CenterChanged it moves the highlight by toggling the old and new dots,
 * and hides the dot row on the final selection page.
 */
using System;
using System.Linq;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThroughContainerView : ContentView
    {
        /// <summary>
        /// Index of the highlighted dot; it stays unchanged while the last page is shown, so
        /// returning from there unhighlights the right dot.
        /// </summary>
        private int _currentIndex = 0;

        public WalkThroughContainerView()
        {
            InitializeComponent();

            var views = new WalkThroughViewBase[]
            {
                new WalkThroughView(){ ImageSource = "walk_through_B01.jpg" },
                new WalkThroughView(){ ImageSource = "walk_through_B02.jpg" },
                new WalkThrough3View(),
                new WalkThroughSelectView(){ ImageSource = "walk_through_B04.jpg" }
            };
            _carousel.CycleDisable = true;
            this._carousel.SetInitialViews( i => views[i], views.Length, 0);

            // Three dots for four pages, because the selection page at index 3 has no dot.
            var indexViews = Enumerable.Range(0, views.Length - 1).Select(x => new WalkThroughIndexView()).ToArray();
            indexViews[0].ToggleCurrent();
            foreach (var idxView in indexViews)
            {
                this._indexTab.Children.Add(idxView);
            }

            this._carousel.CenterChanged += (newIndex) => 
            { 
                // Checked first so that index 3 never reaches indexViews, which only covers 0 to
                // 2.
                if (newIndex == views.Length - 1)
                { 
                    this._indexGrid.IsVisible = false;
                }
                else
                {
                    indexViews[this._currentIndex].ToggleCurrent();
                    indexViews[newIndex].ToggleCurrent();
                    this._indexGrid.IsVisible = true;
                    this._currentIndex = newIndex;
                }
            };
        }
    }
}
