/*
 * Immutable record of one option contract month: security type, name, month text and month code,
 * plus the action to run when it is picked. SelectCmd feeds this symbol back into that action, so
 * whoever builds the symbol decides what picking it does.
 */
using Microsoft.FSharp.Core;
using System;
using System.Windows.Input;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public sealed class OPSymbol
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseDef.SecT secType;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string symbolName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string yearMonthText;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string yearMonthCode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<OPSymbol, Unit> selectAction;
        public BaseDef.SecT SecT => this.secType;
        public string Name => this.symbolName;
        public string YearMonthS => this.yearMonthText;
        public string YearMonth => this.yearMonthCode;
        public FSharpFunc<OPSymbol, Unit> SelectF => this.selectAction;
        public OPSymbol(BaseDef.SecT secT, string name, string yearMonthS, string yearMonth, FSharpFunc<OPSymbol, Unit> selectF)
        {
            this.secType = secT;
            this.symbolName = name;
            this.yearMonthText = yearMonthS;
            this.yearMonthCode = yearMonth;
            this.selectAction = selectF;
        }
        /// <summary>
        /// Uses F# structured printing with "%+A", typed as a function from OPSymbol to string and
        /// then applied to this instance.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPSymbol, string>>(new PrintfFormat<FSharpFunc<OPSymbol, string>, Unit, string, string, OPSymbol>("%+A")).Invoke(this);
        }
        /// <summary>
        /// A new command is built on every read; the command argument is ignored and the stored
        /// action receives this instance.
        /// </summary>
        public ICommand SelectCmd => VmUtil.toEverCmd(FSharpFunc<Unit, Unit>.FromConverter(_ => this.selectAction.Invoke(this)));
    }
}
