/*
 * Builds home-page view content in code and supplies ranking-row and template-choice helpers.
 * LoadRankingTemplate stacks a ranking view and a security-type switch button in one grid, both
 * driven by the grid's inherited binding context, while the theme and position-cell loaders hand
 * their templated parent's context to a single view. RankItemWrapper turns a key-value ranking row
 * into a toggle-button model and a command that posts a popup symbol-detail message.
 * RankingTempSelectConverter maps a ranking category string to one of three control templates.
 */
using AppCommon.Views;
using System;
using System.ComponentModel;
using System.Reactive;
using System.Windows.Input;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using BaseDef = MELSALIN.Model.BaseDef;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class HomeKantanView : PageViewBase, ICompositeView
    {
        private object LoadRankingTemplate()
        {
            var parentGrid = new Grid { StyleId = "_parentGrid" };

            var rankingView = new HomeRankingView2();
            // The ranking view binds to the current sub-model held by the grid's context, so
            // replacing that value swaps the view's data without rebuilding the grid.
            rankingView.SetBinding(BindableObject.BindingContextProperty, "CurrentVmSub.Value");
            parentGrid.Children.Add(rankingView);

            var secTChangeBtn = new OPTBtnView();
            // The grid defines no columns or rows, so both children share one cell; end alignment
            // and top alignment place the button over the ranking view's top-right corner.
            Grid.SetColumn(secTChangeBtn, 0);
            secTChangeBtn.Margin = new Thickness(0, 0, 10, 0);
            secTChangeBtn.SetBinding(BindableObject.BindingContextProperty, "ChangeSecTBtn");
            secTChangeBtn.DefaultTemplate = (ControlTemplate)FindStaticResource("secTChangeBtnFace");
            secTChangeBtn.HorizontalOptions = LayoutOptions.End;
            // The button's own context is ChangeSecTBtn, so the icon binding uses the grid as its
            // source to read SecurityTypeSub from the page-level context instead.
            secTChangeBtn.SetBinding(OPTBtnView.ImageSourceProperty,
                new Binding("BindingContext.SecurityTypeSub.Value",
                    converter: (IValueConverter)FindStaticResource("secTFlagConv"),
                    source: parentGrid));
            // Unlike the icon, this path resolves against the button's context, ChangeSecTBtn.
            secTChangeBtn.SetBinding(VisualElement.IsVisibleProperty, "EnableSub.Value");
            secTChangeBtn.SetDynamicResource(OPTBtnViewBase.OffBtnColorProperty, "ContentMainColor");
            secTChangeBtn.SetDynamicResource(OPTBtnViewBase.OnBtnColorProperty, "AccentColor");
            secTChangeBtn.VerticalOptions = LayoutOptions.Start;
            parentGrid.Children.Add(secTChangeBtn);

            return parentGrid;
        }

        private object LoadThemeTemplate()
        {
            var themeView = new ThemeView();
            // TemplateBinding forwards the templated parent's binding context, so this works only
            // as the content of a ControlTemplate.
            themeView.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
            return themeView;
        }

        private object LoadPositionCellTemplate()
        {
            var cellView = new SimplePositionListCellView();
            cellView.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
            return cellView;
        }

    }

    public class RankItemWrapper : IDisposable
    {
        private ICommand _showSymbolDetailCmd;
        public ICommand ShowSymbolDetailCmd => _showSymbolDetailCmd;
        public string Category { get; set; }
        public KVOwner KVOwner => _kvo;

        object _owner = null;
        MELSALIN.Model.KVOwner _kvo;
        public SymbolListToggleBtnVM SymbolListToggleBtnVM { get; }

        /// <summary>
        /// Releases only the toggle-button model; the key-value owner is not disposed here.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)SymbolListToggleBtnVM).Dispose();
        }

        public RankItemWrapper(object owner, MELSALIN.Model.KVOwner kvo)
        {
            _owner = owner;
            _kvo = kvo;
            // The security type comes from KVtoSecT, and the row's symbol, code, name and exchange
            // values are passed as read from the key-value map.
            SymbolListToggleBtnVM = new SymbolListToggleBtnVM(kvo.KV["Symbol"], kvo.KV["SymbolCode"], kvo.KV["Name"], KVtoSecT(kvo), kvo.KV["Exchange"], 0);

            _showSymbolDetailCmd = new Command(() =>
            {
                string ex = _kvo.KV["Exchange"];
                // Null or empty exchange text maps to code 0; non-numeric text makes int.Parse
                // throw FormatException when the command runs.
                var exi = (BaseDef.ExchangeCode)(string.IsNullOrEmpty(ex) ? 0 : int.Parse(ex));
                // Reads the row fields when the command executes, not at construction, and posts
                // the popup message with the owner passed to the constructor.
                GlobalDef.postVMsg(_owner, ViewMessage.NewVMShowAsPopup2(new FS.SimpleSymbolDetailVM(KVtoSecT(_kvo), _kvo.KV["Symbol"], _kvo.KV["SymbolCode"], exi, _kvo.KV["Name"]), false, true));
            });
        }

        /// <summary>
        /// For example, "3" gives (SecT)3, while a missing key or text such as "abc" falls back to
        /// Kabushiki.
        /// </summary>
        private BaseDef.SecT KVtoSecT(KVOwner kv)
        {
            if (kv.KV.Map.ContainsKey("SecurityType"))
            {
                int secT;
                if (int.TryParse(kv.KV["SecurityType"], out secT))
                {
                    return (BaseDef.SecT)secT;
                }
            }
            return BaseDef.SecT.Kabushiki;
        }

        private void ShowSymbolDetail()
        {
            string ex = _kvo.KV["Exchange"];
            var exi = (BaseDef.ExchangeCode)(string.IsNullOrEmpty(ex) ? 0 : int.Parse(ex));
            GlobalDef.postVMsg(_owner, ViewMessage.NewVMShowAsPopup2(new FS.SimpleSymbolDetailVM(KVtoSecT(_kvo), _kvo.KV["Symbol"], _kvo.KV["SymbolCode"], exi, _kvo.KV["Name"]), false, true));
        }
    }

    public class RankingTempSelectConverter : IValueConverter
    {
        public ControlTemplate TypeA { get; set; }
        public ControlTemplate TypeB { get; set; }
        public ControlTemplate TypeC { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string or null value matches no case and yields null, as does any unlisted
            // category.
            switch (value as string)
            {
                case "値上がり率":
                case "値下がり率":
                case "売買高急増":
                case "売買代金急増":
                case "業種別指数値上がり率":
                case "業種別指数値下がり率":
                    return TypeA;

                case "売買高":
                case "売買代金":
                case "TICK回数":
                case "信用高倍率":
                case "信用低倍率":
                    return TypeB;

                case "信用売残増":
                case "信用売残減":
                case "信用買残増":
                case "信用買残減":
                    return TypeC;

                default:
                    break;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
