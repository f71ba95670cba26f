/*
 * Holds one hit of the simple symbol search as read-only values together with a symbol-list toggle
 * button, and pairs two hits into one result row. Each cell builds its own toggle from the symbol,
 * code, short name, security type and the exchange's numeric code. Disposing a cell, or the pair
 * that holds it, disposes the cell's toggle. The visibility subjects come from resType and secT
 * and are built fresh on each read.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;
using static MELSALIN.Model.JsonParseUtil;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    /// <summary>
    /// The constructor stores its arguments unchanged; only the toggle is derived, and the cell
    /// owns that toggle until it is disposed.
    /// </summary>
    [Serializable]
    public class KantanSymbolSearchCellVM : IDisposable
    {
        #region constructor ...
        /// <summary>
        /// One hit of the simple search, in the order the reply is read; resType tells which search
        /// (keyword, theme, condition) found it. The star registers it on the first symbol list sheet.
        /// </summary>
        public KantanSymbolSearchCellVM(string symbol, string symbolCode, string name, string nameS, ExchangeCode exchangeValue, string exName, SecT secT, string jsecCode, string ezt, string rimawari, string relateDegree, int cellType, string color, bool isVisible, KantanResultType resType)
        {
            this.symbol = symbol;
            this.symbolCode = symbolCode;
            this.name = name;
            this.nameS = nameS;
            this.exchangeValue = exchangeValue;
            this.exName = exName;
            this.secT = secT;
            this.jsecCode = jsecCode;
            this.ezt = ezt;
            this.rimawari = rimawari;
            this.relateDegree = relateDegree;
            this.cellType = cellType;
            this.color = color;
            this.isVisible = isVisible;
            this.resType = resType;
            // The exchange is passed as the invariant-culture text of its enum's integer value, so
            // an ExchangeCode whose value is 1 becomes "1" whatever the current culture.
            _slToggleBtnVm = new SymbolListToggleBtnVM(symbol, symbolCode, nameS, secT, ((int)exchangeValue).ToString(System.Globalization.CultureInfo.InvariantCulture), 0);
        }

        #endregion


        #region public props ...
        /// <summary>
        /// シンボル
        /// </summary>
        public string Symbol => symbol;

        /// <summary>
        /// 銘柄コード
        /// </summary>
        public string SymbolCode => symbolCode;

        /// <summary>
        /// 銘柄名
        /// </summary>
        public string SymbolName => name;

        /// <summary>
        /// 略称
        /// </summary>
        public string  SymbolNameS => nameS;
        
        /// <summary>
        /// 取引所
        /// </summary>
        public ExchangeCode Exchange => exchangeValue;

        /// <summary>
        /// 取引所名
        /// </summary>
        public string ExchangeName => exName;

        /// <summary>
        /// 証券種別
        /// </summary>
        public SecT SecurityType => secT;

        /// <summary>
        /// 証券種別(数値)
        /// </summary>
        public int SecurityTypeInt => (int)secT;

        /// <summary>
        /// JSECコード
        /// </summary>
        public string JsecCode => jsecCode;
        
        /// <summary>
        /// 売買代金
        /// </summary>
        public string EzTradableValue => ezt;

        /// <summary>
        /// 配当利回り
        /// </summary>
        public string HaitouRimawari => rimawari;

        /// <summary>
        /// 関連度
        /// </summary>
        public string RelateDegree => relateDegree;


        /// <summary>
        /// 種別
        /// </summary>
        public int Type => cellType;

        /// <summary>
        /// 色
        /// </summary>
        public string Color => color;


        #region ui bindings ...

        /// <summary>
        /// 表示になってるか
        /// </summary>
        public Subject<bool> VisibleSub => new Subject<bool>(isVisible);

        /// <summary>
        /// 関連度の表示が必要な項目かどうか
        /// </summary>
        public Subject<bool> RelateDegreeVisSub => new Subject<bool>(resType == KantanResultType.Theme && secT == SecT.Kabushiki);


        /// <summary>
        /// ヒットアイコンの表示が必要な項目かどうか
        /// </summary>
        public Subject<bool> HitIconVisSub => new Subject<bool>(resType == KantanResultType.Keyword);


        #endregion

        #region public methods ...

        public SymbolListToggleBtnVM SymbolListToggleBtnVM => _slToggleBtnVm;

        /// <summary>
        /// The only resource a cell holds is its toggle, so disposing the cell disposes just that
        /// toggle.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_slToggleBtnVm).Dispose();
        }

        #endregion

        #endregion

        #region private members ...

        /// <summary>
        /// These fields are internal so that KantanSymbolSearchPairCellVM can reach _slToggleBtnVm
        /// directly when it is disposed.
        /// </summary>
        internal bool isVisible;
        internal int cellType;
        internal string symbolCode;
        internal string symbol;
        internal SecT secT;
        internal string rimawari;
        internal KantanResultType resType;
        internal string relateDegree;
        internal string nameS;
        internal string name;
        internal string jsecCode;
        internal string ezt;
        internal string exName;
        internal ExchangeCode exchangeValue;
        internal string color;
        internal SymbolListToggleBtnVM _slToggleBtnVm;

        #endregion

    }


    /// <summary>
    /// Groups two cells as one row; the row does not copy the cells, it holds references to them.
    /// </summary>
    [Serializable]
    public class KantanSymbolSearchPairCellVM : IDisposable
    {
        #region constructor ...

        #endregion

        #region public members ...
        internal KantanSymbolSearchCellVM leftCell;
        internal KantanSymbolSearchCellVM rightCell;
        [DebuggerNonUserCode]
        internal KantanSymbolSearchPairCellVM(KantanSymbolSearchCellVM leftCell, KantanSymbolSearchCellVM rightCell)
        {
            // Either cell is stored as given; the constructor does not check for null.
            this.leftCell = leftCell; this.rightCell = rightCell;
        }

        /// <summary>The row's left and right cards (the result row binds CellL and CellR).</summary>
        public KantanSymbolSearchCellVM CellL => leftCell;

        public KantanSymbolSearchCellVM CellR => rightCell;
        #endregion

        /// <summary>
        /// This disposes each cell's toggle directly rather than through the cell's own Dispose;
        /// the effect is the same, because the cell's Dispose only disposes that toggle.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)leftCell._slToggleBtnVm).Dispose();
            ((IDisposable)rightCell._slToggleBtnVm).Dispose();
        }

    }
}
