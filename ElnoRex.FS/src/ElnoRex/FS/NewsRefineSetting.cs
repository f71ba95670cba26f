/*
 * Holds three internal flags, IncludeJapan, IncludeForeign and ShowMoreFilters, and has no
 * behavior of its own.
 */
using Microsoft.FSharp.Core;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class NewsRefineSetting{
 internal bool IncludeJapan;
 internal bool IncludeForeign;
 internal bool ShowMoreFilters;
}
}
