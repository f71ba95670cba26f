using System;
using Xamarin.Forms;
using ConfirmRowVM = MELSALIN.Model.OrderUtil.ConfirmRowVM;

namespace AppCommon.Views.OrderPanels
{
    /// <summary>
    /// Picks the order confirm list's cell by the row's case (symbol, normal, side, tail); the
    /// subclass gives the four templates in that order. ElnoRex's ConfirmRowTemplateSelector derives
    /// from it.
    /// </summary>
    public abstract class ConfirmRowTemplateSelectorBase : DataTemplateSelector
    {
        readonly DataTemplate _symbolTemplate;
        readonly DataTemplate _normalTemplate;
        readonly DataTemplate _sideTemplate;
        readonly DataTemplate _tailTemplate;

        protected ConfirmRowTemplateSelectorBase(DataTemplate symbolT, DataTemplate normalT, DataTemplate sideT, DataTemplate tailT)
        {
            _symbolTemplate = symbolT;
            _normalTemplate = normalT;
            _sideTemplate = sideT;
            _tailTemplate = tailT;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var row = (ConfirmRowVM)item;
            if (row.IsCRSymbol) return _symbolTemplate;
            if (row.IsCRNormal) return _normalTemplate;
            if (row.IsCRSide) return _sideTemplate;
            if (row.IsCRTail) return _tailTemplate;
            throw new Exception($"unexpected row:{row}");
        }
    }
}
