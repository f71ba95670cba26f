/*
 * Chooses how a list row is displayed by mapping an EnterpriseInfoRowVM's Type to one of five
 * templates that are assigned from outside. Any item that isn't such a row, or whose type isn't
 * listed, gets TextTemplate.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public class RowTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate UrlTemplate { get; set; }
        public DataTemplate DateTemplate { get; set; }
        public DataTemplate AmountTemplate { get; set; }
        public DataTemplate RateTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item of another type, including null, fails this pattern match and falls through
            // to TextTemplate.
            if (item is EnterpriseInfoRowVM rvm)
            {
                switch (rvm.Type)
                {
                    case EIRowType.Text:
                        return TextTemplate;
                    case EIRowType.URL:
                        return UrlTemplate;
                    case EIRowType.Date:
                        return DateTemplate;
                    case EIRowType.Amount:
                        return AmountTemplate;
                    case EIRowType.Rate:
                        return RateTemplate;
                    // EIRowType values with no case of their own are shown as plain text.
                    default:
                        return TextTemplate;
                }
            }
            return TextTemplate;
        }
    }
}
