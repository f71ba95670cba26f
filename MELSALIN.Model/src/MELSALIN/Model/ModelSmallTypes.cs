using System;
using MELSALIN.Model.Core;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// The kinds of changed-symbol lists; ChangedSymbolVMBase.apiTtoApi maps each to its endpoint.
    /// </summary>
    [Serializable]
    public enum ChgSymApiT
    {
        IPO,
        ExTran,
        Finance,
        Stable,
        Mergered,
        Capital,
        ChangedUnit,
        Listing,
        ListSuspension,
        ListDelay,
        BizName,
        Delist,
        Supervis,
        CodeChange,
        SpinOff,
        DivStocks,
        NewMergered
    }

    /// <summary>Background of a board row's price cells: none, quote side, or own order side.</summary>
    [Serializable]
    public enum BoardCellBk
    {
        NoneBk,
        BuyBk,
        SellBk,
        BuyOrderBk,
        SellOrderBk
    }

    /// <summary>Which notices the information screen lists.</summary>
    [Serializable]
    public enum AllOrIndividual
    {
        All,
        Individual
    }

    /// <summary>
    /// How dividends are received; sent to the server as its integer (GetDividendReceiveType's
    /// DividendReceiveType). None means no type chosen (DividedReceiveSettingVM.setReq then sends
    /// nothing).
    /// </summary>
    [Serializable]
    public enum DividedReceiveType
    {
        None = 0,
        KabushikiSuuHirei = 1,
        TourokuKouza = 2,
        Ryoushuusho = 3
    }

    /// <summary>
    /// One row of a single-choice list (DSViewHelper.toChoiceItemVM): its title, the command that
    /// selects it, and whether it is the selected one.
    /// </summary>
    [Serializable]
    public class CheckItem : ViewModelBase
    {
        internal readonly MELSALIN.Common.CommonUtil.Subject<string> _label;
        internal readonly System.Windows.Input.ICommand _tapCmd;
        internal readonly MELSALIN.Common.CommonUtil.Subject<bool> _checkedSub;

        public CheckItem(MELSALIN.Common.CommonUtil.Subject<string> label, System.Windows.Input.ICommand tapCmd, MELSALIN.Common.CommonUtil.Subject<bool> checkedSub)
        {
            this._label = label;
            this._tapCmd = tapCmd;
            this._checkedSub = checkedSub;
            // A label given as a subject may change; the row shows the latest text.
            label.Changed += (sender, v) => this.RaisePropertyChanged("Title");
        }

        public string Title => this._label.Value;

        public System.Windows.Input.ICommand TapCmd => this._tapCmd;

        public MELSALIN.Common.CommonUtil.Subject<bool> CheckedSub => this._checkedSub;
    }

    /// <summary>
    /// A symbol of a general symbol list with its name and whether the user shows it; the list's
    /// order and visibility are saved as an array of these.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DisplaySymbol : IEquatable<DisplaySymbol>
    {
        internal string symbol;
        internal string symbolName;
        internal bool isDisplay;

        public DisplaySymbol(string symbol, string symbolName, bool isDisplay)
        {
            this.symbol = symbol;
            this.symbolName = symbolName;
            this.isDisplay = isDisplay;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Symbol => this.symbol;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string SymbolName => this.symbolName;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool IsDisplay => this.isDisplay;

        public bool Equals(DisplaySymbol obj) =>
            obj != null && string.Equals(this.symbol, obj.symbol) && string.Equals(this.symbolName, obj.symbolName) && this.isDisplay == obj.isDisplay;

        public override bool Equals(object obj) => this.Equals(obj as DisplaySymbol);

        public override int GetHashCode() => (this.symbol ?? "").GetHashCode() ^ (this.symbolName ?? "").GetHashCode() ^ this.isDisplay.GetHashCode();
    }

    /// <summary>
    /// Whether a board row holds the best bid, the best ask, or neither (F# union without fields;
    /// Tag 0, 1, 2).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class BestBidOrAsk : IEquatable<BestBidOrAsk>
    {
        readonly int _tag;

        BestBidOrAsk(int tag)
        {
            this._tag = tag;
        }

        public static BestBidOrAsk BBABid { get; } = new BestBidOrAsk(0);

        public static BestBidOrAsk BBAAsk { get; } = new BestBidOrAsk(1);

        public static BestBidOrAsk BBANone { get; } = new BestBidOrAsk(2);

        public int Tag => this._tag;

        public bool IsBBABid => this._tag == 0;

        public bool IsBBAAsk => this._tag == 1;

        public bool IsBBANone => this._tag == 2;

        public bool Equals(BestBidOrAsk obj) => obj != null && obj._tag == this._tag;

        public override bool Equals(object obj) => this.Equals(obj as BestBidOrAsk);

        public override int GetHashCode() => this._tag;
    }

    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// How showNotReadDocAlert tells of unread documents: the plain alert, or a web view built
        /// by the app's factory from the documents' URL.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ShowNotReadDocMode
        {
            internal ShowNotReadDocMode()
            {
            }

            public static ShowNotReadDocMode SNRDAlert { get; } = new _SNRDAlert();

            public static ShowNotReadDocMode NewSNRDWebView(Func<string, ViewModelBase> item)
            {
                return new SNRDWebView(item);
            }

            internal sealed class _SNRDAlert : ShowNotReadDocMode
            {
            }

            public sealed class SNRDWebView : ShowNotReadDocMode
            {
                internal readonly Func<string, ViewModelBase> item;

                internal SNRDWebView(Func<string, ViewModelBase> item)
                {
                    this.item = item;
                }

                public Func<string, ViewModelBase> Item => this.item;
            }
        }
    }
}
