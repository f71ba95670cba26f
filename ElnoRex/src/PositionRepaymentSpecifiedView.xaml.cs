/*
 * Shows a list whose rows are built by RepaymentRowTemplate, with each row template given this
 * view as its parent value. Tapping the header steps the list's CurrentCellIndex through "0", "1"
 * and "2" and swaps the header view to match, while item taps go to the base class handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;


namespace ElnoRex.Views
{
    /// <summary>
    /// 保有ポジション描画クラス
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionRepaymentSpecifiedView : PositionRepaymentSpecifiedViewBase
    {
        /// <summary>
        /// 基底クラスの初期化
        /// </summary>
        public PositionRepaymentSpecifiedView()
        {
            InitializeComponent();
            // Passing this in parentValues lets each generated row reach the owning view.
            _list.ItemTemplate = new DataTemplate(new RepaymentRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        /// <summary>
        /// title付きコンストラクタ
        /// </summary>
        /// <param name="title"></param>
        public PositionRepaymentSpecifiedView(string title) : base(title)
        {
            InitializeComponent();
            _list.ItemTemplate = new DataTemplate(new RepaymentRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        /// <summary>
        /// ヘッダのタッチハンドラ
        /// </summary>
        protected void HeaderTapped(object sender, EventArgs e)
        {
            // For example, "0" shows _header2 and sets "1", "1" shows _header3 and sets "2", and
            // any other value, null included, shows _header1 and sets "0".
            string current = this._list.CurrentCellIndex;
            this._switchViewHeader.CurrentView = (View)(current == "0" ? this._header2 :
                                                        current == "1" ? this._header3 : this._header1);
            // This cycle must mirror the one above so the header stays in step with the list's
            // index.
            this._list.CurrentCellIndex = current == "0" ? "1" : current == "1" ? "2" : "0";
        }

        /// <summary>
        /// リストタイル選択変更時の処理。
        /// </summary>
        protected void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            base.OnItemTapped(sender, e);
        }
    }
}
