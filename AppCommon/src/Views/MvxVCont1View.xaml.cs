/*
 * Test page whose code-behind wires sample data into its controls and forwards button clicks to
 * the view model or to services resolved from the container. The constructor fills the pickers,
 * lists, carousel and symbol panel, and starts a timer that pushes random prices into _sInfoVM.
 * Most click handlers cast BindingContext to MvxVCont1VM and call one of its Show methods, or post
 * a ViewMessage through GlobalDef.postVMsg. A tapped label replaces a hidden Picker in _pickerGrid
 * each time, tracked through _curPicker. The remaining handlers swap layouts, lists and text to
 * exercise the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using AppCommon.Util;
using FFImageLoading.Forms;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.CommonServices;
using MELSALIN.Model.CommonType;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Items;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.Services;
using static MELSALIN.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using EventArgs = System.EventArgs;
using Ex = MELSALIN.Model.BaseDef.ExchangeCode;
using MrgnTT = MELSALIN.Model.BaseDef.MarginTerm;

namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MvxVCont1View : PageViewBase
    {
        /// <summary>
        /// Starts in layout SILA; the A to F handlers later switch LayoutSub among SILA to SILF,
        /// and the timer keeps writing prices into it.
        /// </summary>
        SymbolInfoVM _sInfoVM = new SymbolInfoVM(false,SymbolInfoLayout.SILA);
        Data[] _data;
        /// <summary>
        /// Bound to list.ItemsSource in the constructor, so upd_Clicked and del_Clicked change the
        /// shown rows through collection notifications alone.
        /// </summary>
        ObservableCollection<Data> _listCol = new ObservableCollection<Data>();
        /// <summary>
        /// The picker created by the most recent tap on _label, kept so the next tap can remove it
        /// from _pickerGrid before adding a fresh one.
        /// </summary>
        private Picker _curPicker;
        private bool _pickerInit;

        /// <summary>
        /// Used by TxtBtn_OnClicked_OnClicked; the timer callback in the constructor uses its own
        /// local Random instead.
        /// </summary>
        Random rnd = new Random();
        int _numPadInd = 0;

        public MvxVCont1View()
        {
            InitializeComponent();
            foreach (var i in Enumerable.Range(0, 10))
            {
                picker.Items.Add($"Item- {i}");
            }

            // The handler is attached before SelectedIndex is set to 3, so that assignment runs it
            // and testBtn starts with the text "Item- 3". The negative-index guard returns when no
            // item is selected.
            picker.SelectedIndexChanged += (sender, e) =>
            {
                if (picker.SelectedIndex < 0)
                {
                    return;
                }

                testBtn.Text = picker.Items[picker.SelectedIndex];
            };

            picker.Focused += (sender, e) => { };
            picker.Unfocused += (sender, e) => { };
            picker.SelectedIndex = 3;

            var margins = new Tuple<MrgnTT[], MrgnTT[]>(new MrgnTT[0], new MrgnTT[0]);
            _sInfoVM.UpdSInfo(true, true,
                new SymbolInfo(SecT.Kabushiki, "8703", "テスト銘柄", Ex.Tse, "東証", 1, 1, true, "0000", 0, "", "", "", margins));

            var rnd = new Random();
            // Each callback builds a price with random values: a first amount from 0 to 99999, a
            // pair in 0..11 and 0..59, and two offsets from -500 to 499 and -10 to 9. It adds nine
            // OHLC values, each from 0.00 to 99.99 because Next(10000) is divided by 100m.
            var timer = new Timer(() =>
            {
                var price = new SymbolInfoPrice(
                    FSharpUtil.AsSome((decimal)rnd.Next(100000)),
                    FSharpUtil.AsSome(Tuple.Create(rnd.Next(12), rnd.Next(60))),
                    FSharpUtil.AsSome((decimal)rnd.Next(1000) - 500m),
                    FSharpUtil.AsSome((decimal)rnd.Next(20) - 10m),
                    0, 0);
                _sInfoVM.UpdOHLCPrice(new SymbolInfoPriceOHLC(price,
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m),
                    FSharpUtil.AsSome((decimal)rnd.Next(10000) / 100m)));
            }, 0, 2000);

            // Shows the BaseUri of the IRestRequester resolved from the container.
            uriLbl.Text = resolve<IRestRequester>().BaseUri;
            list.ItemsSource = _listCol;

            var views = new[]
            {
                new Button { Text = "View1+0", BackgroundColor = Color.FromRgba(1d, 0d, 0d, 0.5) },
                new Button { Text = "View2+1", BackgroundColor = Color.Green },
                new Button { Text = "View3+2", BackgroundColor = Color.FromRgba(0d, 0d, 0.1, 0.5) },
                new Button { Text = "View1+3", BackgroundColor = Color.FromRgba(1d, 0d, 1d, 0.5) },
                new Button { Text = "View2+4", BackgroundColor = Color.Green },
                new Button { Text = "View3+5", BackgroundColor = Color.Gray },
                new Button { Text = "View1+6", BackgroundColor = Color.Blue },
                new Button { Text = "View2+7", BackgroundColor = Color.Green },
                new Button { Text = "View3+8", BackgroundColor = Color.Gray },
            };
            // The factory indexes the nine-element views array, so any index above 8 it is asked
            // for would throw IndexOutOfRangeException.
            carousel.SetInitialViews(i => views[i], 9, 2);

            // Sets a single "Close" bar button whose command does nothing when run.
            _navBtnSub.Value = new[]
            {
                new NavigateBarButton { Text = "Close", Command = new Command(() => { }) }
            };

            // The source mixes a string, an int and a bool in one collection.
            var items = new ObservableItems<object>(new object[] { "string", 1, true });
            _itemsView.Source = items;

            var textTemplate = new DataTemplate(typeof(TextCell));
            // The "." path binds each item itself, so the entry "hoge" is displayed as
            // "text=hoge".
            textTemplate.SetBinding(TextCell.TextProperty, new Binding(".", stringFormat: "text={0}"));
            var switchTemplate = new DataTemplate(typeof(SwitchCell));
            switchTemplate.SetBinding(SwitchCell.OnProperty, ".");

            _listView.ItemsSource = new[] { "hoge", "huga", "unko" };
            _listView.ItemTemplate = textTemplate;

            // Each tap discards the previous picker and builds a new one with the items "0" to
            // "4". Picking an item writes its text into _label. Losing focus hides the picker and
            // writes "unfocused:" plus the index into _label2.
            _label.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (_curPicker != null)
                        _pickerGrid.Children.Remove(_curPicker);

                    var newPicker = new Picker();
                    newPicker.SelectedIndexChanged += _picker_OnSelectedIndexChanged;
                    foreach (var t in Enumerable.Range(0, 5))
                    {
                        newPicker.Items.Add(t.ToString());
                    }

                    _pickerGrid.Children.Add(newPicker);
                    newPicker.Unfocused += (sender, e) =>
                    {
                        newPicker.IsVisible = false;
                        _label2.Text = "unfocused:" + newPicker.SelectedIndex.ToString();
                    };
                    newPicker.Focus();
                    // The picker is already focused when it becomes fully transparent, so it stays
                    // focused while unseen.
                    newPicker.Opacity = 0;
                    _curPicker = newPicker;
                })
            });
        }

        public event Action ShowPicker;

        /// <summary>
        /// This and the other view-model handlers require BindingContext to be an MvxVCont1VM; any
        /// other type makes the cast throw InvalidCastException.
        /// </summary>
        private void OrderPanelBtn_OnClicked(object sender, EventArgs e) {
            ((MvxVCont1VM)BindingContext).ShowOrderPanelAsPopup(
                Commodity.Genbutsu, 
                 Ticket.New("1@6501@1"),
                 FSharpUtil.AsSome(Side.Sell),
                 CashMrgn.Genbutsu);
        }

        private void RepPanelBtn_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowRepPanelAsPopup(Commodity.Genbutsu,repId.Text);
        }

        private void FullBoardBtn_OnClicked(object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowFullBoardAsPopup(
                Commodity.Genbutsu,
                    Ticket.New("1@6758@1"));
        }

        private void _2wayBtn_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).Show2WayAsPopup(Commodity.Sakimono, Ticket.New("101@161120018@2"));
        }
         
        private void _mvx1Btn_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowMvx1AsPopup();
        }

        public void Slide(double dx)
        {
        }

        void OtSele1_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowOTSele1AsPopup();
        }
        
        void OtSele2_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowOTSele2AsPopup();
        }

        void Button_OnClicked(Object sender, EventArgs e)
        {
            // Cycles through the children. Take three children: a CurrentView that is not among
            // them gives -1 and selects child 0; index 0 moves to 1, 1 moves to 2, and index 2
            // clears CurrentView to null. The next click then starts over at child 0.
            var ind = switchView.Children.IndexOf(switchView.CurrentView);
            if (ind < 0)
            {
                switchView.CurrentView = switchView.Children[0];
                return;
            }
            else
            {
                if (ind >= switchView.Children.Count - 1)
                {
                    switchView.CurrentView = null;
                    return;
                }

                var i = ind < (switchView.Children.Count - 1) ? ind + 1 : 0;
                switchView.CurrentView = switchView.Children[i];
            }
        }

        /// <summary>
        /// Shared by every picker the _label tap creates, so it reads the picker from sender
        /// instead of _curPicker.
        /// </summary>
        void _picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var v = (Picker)sender;
            if (v.SelectedIndex < 0)
                return;

            _label.Text = v.Items[v.SelectedIndex];
        }


        void TxtBtn_OnClicked_OnClicked(Object sender, EventArgs e)
        {
            // Appends a random number from 0 to 999, so successive clicks usually set different
            // text.
            txtLbl.BlinkText = "Hoge" + rnd.Next(1000).ToString();
        }

        void FmtTxtBtn_OnClickedTxtBtn_OnClicked_OnClicked(Object sender, EventArgs e)
        {
            // The two spans show a large white amount followed by a smaller grey currency label in
            // the same label.
            var formattedText = new FormattedString();
            formattedText.Spans.Add(new Span { Text = "1234.567", FontFamily = "Futura", FontSize = 30.0, ForegroundColor = Color.White });
            formattedText.Spans.Add(new Span { Text = "JPY", FontFamily = "Futura", FontSize = 11.0, ForegroundColor = Color.Gray });
            txtLbl.BlinkFormattedText = formattedText;
        }


        void NumPadBtn_OnClicked(Object sender, EventArgs e)
        {
            // Posts an overlay message that shows a NumPadVM centred on the page, with no callback
            // supplied.
            var npad = MELSALIN.Model.ViewMessage.NewVMOverwrap(
                new NumPadVM("0",
                    "金額入力",
                    11,
                    2,
                    false, FSharpOption<FSharpFunc<FSharpOption<decimal>, Unit>>.None),
                new CenterOverwrapVM());

            GlobalDef.postVMsg(BindingContext, npad);

            // The Task from Hoge is not awaited, so the handler returns at once while the
            // one-second delay keeps running.
            var hoge = Hoge(1);
        }


        void Perf_OnClicked(Object sender, EventArgs e)
        {
            // Joins the analyzer's log lines with CRLF, then shows the same text in an alert and
            // copies it to the clipboard.
            string[] lines = PerfDef.PerfAnalyzer.ToLogS(false);

            var s = string.Join("\r\n", lines);
            UIUtil.ShowAlert("", s, "OK");
            Util.Util.CopyToClipboad.Invoke(s);
        }

        private IObservable<int> ToObservable(int i)
        {
            // Emits a single 0 to the subscriber once the one-second delay in Hoge has finished.
            return Observable.Create<int>(async sub =>
            {
                await Hoge(i);
                sub.OnNext(0);
            });
        }

        /// <summary>
        /// Ignores v and finishes after about one second.
        /// </summary>
        private async Task Hoge(long v)
        {
            await Task.Delay(1000);
        }

        void LogoutBtn_OnClicked(Object sender, EventArgs e)
        {
            resolve<ILoginMgr>().Logout();
        }

        void LoginBtn_OnClicked(Object sender, EventArgs e)
        {
            // Builds the LoginVM through iocConstruct and posts it as a topmost popup with no
            // callback.
            GlobalDef.postVMsg(BindingContext, ViewMessage.NewVMShowAsTopmostPopup(iocConstruct<LoginVM>(),
                false, true, false, FSharpOption<FSharpFunc<Unit, Unit>>.None));
        }

        void Confirmn_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowConfirm();
        }

        void Alert_OnClicked(Object sender, EventArgs e)
        {
            ((MvxVCont1VM) BindingContext).ShowAlert();
        }

        void upd_Clicked(Object sender, EventArgs e)
        {
            // Clearing first keeps the list at exactly ten rows, "row-0" to "row-9", however many
            // times the button is pressed.
            _listCol.Clear();
            foreach (var i in Enumerable.Range(0, 10))
                _listCol.Add(new Data { Text = "row-" + i.ToString() });
        }

        void del_Clicked(Object sender, EventArgs e)
        {
            _listCol.Clear();
        }

        void addVs_Clicked(Object sender, EventArgs e)
        {
            // Replaces _data with five items whose Text runs from "0" to "4"; delVs_Clicked sets
            // it back to null.
            _data = Enumerable.Range(0, 5).Select(i =>
                new Data {Text = i.ToString()}).ToArray();
        }

        void delVs_Clicked(Object sender, EventArgs e)
        {
            _data = null;
        }

        void OnShowLogClicked(Object sender, EventArgs e)
        {
            // Each click posts a new LogViewModel to be shown as a popup.
            MELSALIN.Model.GlobalDef.postVMsg(BindingContext,
                MELSALIN.Model.ViewMessage.NewVMShowAsPopup(new LogViewModel()));
        }

        void A_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILA;
        }

        void B_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILB;
        }

        void C_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILC;
        }

        void D_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILD;
        }

        void E_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILE;
        }

        void F_Clicked(Object sender, EventArgs e)
        {
            _sInfoVM.LayoutSub.Value = SymbolInfoLayout.SILF;
        }


        void Test_OnClicked(Object sender, EventArgs e)
        {
            // Calls Test on the ViewMgr resolved from the container.
            resolve<ViewMgr>().Test();
       }

        void ThrowEx_OnClicked2(Object sender, EventArgs e)
        {
            // Throws NotImplementedException every time the button is clicked.
            throw new NotImplementedException("ThrowEx_OnClicked2");
        }


        void PickerReset_OnClicked(Object sender, EventArgs e)
        {
            var t = DateTime.Now;
            // The rebuilt items get a minute-and-second suffix, so at 10:05:07 the first item
            // reads "Item- 0[0507]". Setting SelectedIndex to 3 afterwards runs the selection
            // handler, which copies the new item text into testBtn.
            picker.Items.Clear();
            foreach (var i in Enumerable.Range(0, 10))
            {
                picker.Items.Add($"Item- {i}[{t.Minute.ToString("D2")}{t.Second.ToString("D2")}]");
            }

            picker.SelectedIndex = 3;
        }

        void PickTestButtonOnClicked(Object sender, EventArgs e)
        {
            // The null-conditional call makes the click do nothing while no ShowTimerPicker action
            // is assigned.
            ShowTimerPicker?.Invoke();
        }

        public Action ShowTimerPicker { get; set; }

        void Notify_OnClicked(Object sender, EventArgs e)
        {
            // Sends a normal-type notification with the fixed Japanese message text.
            Notify.notify("注文を受け付けました。", MELSALIN.Model.NotifyType.NTNormal);
        }
    }
}
