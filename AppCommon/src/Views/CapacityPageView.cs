/*
 * Holds a template selector that gives three specific shortage rows a detail template. It also
 * holds the base page for a capacity screen whose tap handler shows or hides a shortage detail
 * list. The page finds its named child views with FindByName on every access, so the derived
 * page's XAML must define those names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace AppCommon.Views
{
    public class ShortageTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Matching uses exact string equality against the item's Name value.
        /// </summary>
        private List<string> detailTarget = new List<string> { "立替金", "差金防止必要額", "保証金不足額" };

        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate DetailTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var owner = item as KVOwner;
            // Items that are not KVOwner, or that have no Name key, get DefaultTemplate.
            if (owner != null && owner.KV.Map.ContainsKey("Name"))
            {
                var name = owner.KV["Name"];
                if (detailTarget.Contains(name))
                {
                    return DetailTemplate;
                }
            }
            return DefaultTemplate;
        }
    }

    public class CapacityPageViewBase : PageViewBase
    {
        private bool detailVisible = false;

        private StackLayout _parent { get { return this.FindByName<StackLayout>("_parent"); } }
        private StackLayout _shortage { get { return this.FindByName<StackLayout>("_shortage"); } }
        private Image _detailImg { get { return this.FindByName<Image>("_detailImg"); } }
        private ItemsView _shortageDetail { get { return this.FindByName<ItemsView>("_shortageDetail"); } }
        private Grid _normal { get { return this.FindByName<Grid>("_normal"); } }

        public CapacityPageViewBase()
        {
            _titleSub.Value = "余力・維持率";
        }

        public CapacityPageViewBase(string title)
        {
            _titleSub.Value = title;
        }

        protected void OnDetailTapped(object sender, EventArgs e)
        {
            // detailVisible starts false, so the first tap shows the detail list with the up
            // arrow, and each later tap flips both back.
            detailVisible = !detailVisible;
            _shortageDetail.IsVisible = detailVisible;
            _detailImg.Source = detailVisible ? "arrow_red_up.png" : "arrow_red_down.png";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
