/*
 * Supplies the base selector with four cell templates, built from CRSymbolCell, CRNormalCell,
 * CRSideCell and CRTailCell, in that fixed argument order.
 */
using Xamarin.Forms;

using AppCommon.Views.OrderPanels;

namespace ElnoRex.Views.OrderPanels
{
  public class ConfirmRowTemplateSelector : ConfirmRowTemplateSelectorBase
  {
    public ConfirmRowTemplateSelector()
      : base(
          new DataTemplate(typeof(CRSymbolCell)), 
          new DataTemplate(typeof(CRNormalCell)), 
          new DataTemplate(typeof(CRSideCell)), 
          new DataTemplate(typeof(CRTailCell)))
    {
    }
  }
}
