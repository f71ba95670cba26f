/*
 * Maps a labelled token column to a label and text pair by taking the entry at one fixed position.
 * A single instance serves every column for one row index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed partial class IndexedLabelPairer : FSharpFunc<Tuple<string, IEnumerable<JToken>>, Tuple<string, string>>
        {
            /// <summary>
            /// Zero-based position read from each column. It must be below the column's length, or
            /// StringAt throws.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int index;

            [DebuggerNonUserCode]
            internal IndexedLabelPairer(int index)
            {
                this.index = index;
            }

            /// <summary>Pairs the column's label with its text at index (see StringAt).</summary>
            public override Tuple<string, string> Invoke(Tuple<string, IEnumerable<JToken>> column)
            {
                return new Tuple<string, string>(column.Item1, SPAnalysisUtil.StringAt(this.index, column.Item2));
            }
        }
    }
}
