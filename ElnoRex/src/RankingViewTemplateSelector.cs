/*
 * Chooses a Xamarin.Forms row template for each ranking item from its "Rank" string, sending top
 * ranks to UpperTemplate and all others to DefaultTemplate.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;



namespace ElnoRex.Views
{
    /// <summary>
    /// ランキング View 用の Template Selector
    /// </summary>
    class RankingViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate UpperTemplate { get; set; }

        public RankingViewTemplateSelector()
        {
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var owner = item as KVOwner;
            if (owner != null)
            {
                var rank = 0;
                if (Int32.TryParse(owner.KV["Rank"], out rank))
                {
                    // For example, "3" yields UpperTemplate and "4" yields DefaultTemplate; zero
                    // or negative ranks also get UpperTemplate.
                    return (rank <= 3) ? UpperTemplate : DefaultTemplate;
                }
            }
            // Reached for items that are not a KVOwner or whose rank does not parse.
            return DefaultTemplate;
        }
    }
}
