/*
 * Holds the theme subject for the theme detail view: the internal constructor stores the subject
 * passed in, and ThemeSub hands back that same reference.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Timers;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;

using static MELSALIN.Model.JsonParseUtil;

using MELSALIN.Model.Core;
using MELSALIN.Model.CommonType;
using MELSALIN.Common;
using static MELSALIN.Model.Items;
using static MELSALIN.Common.CommonUtil;


namespace MELSALIN.Model
{
    /// <summary>
    /// Exposes only the theme subject, which stays null until it is assigned elsewhere.
    /// </summary>
    [Serializable]
    public class KantanThemeDetailVM : ViewModelBase
    {

        #region ---- ctor ------
        #endregion


        #region ---- public members ------

        /// <summary>
        /// テーマ
        /// </summary>
        public Subject<ThemeObj> ThemeSub => theme;

        #endregion

        #region ---- private members ------

        /// <summary>
        /// テーマ
        /// </summary>
        Subject<ThemeObj> theme;
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create this view model,
        /// and DebuggerNonUserCode makes the debugger step over it.
        /// </summary>
        [DebuggerNonUserCode]
        internal KantanThemeDetailVM(Subject<ThemeObj> theme)
        {
            // The subject is stored without a null check, and ThemeSub returns this same object,
            // so the creator and the view share one subject.
            this.theme = theme;
        }

        #endregion
    }
}
