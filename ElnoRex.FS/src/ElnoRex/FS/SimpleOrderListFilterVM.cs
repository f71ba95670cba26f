/*
 * Extends OrderRefineSearchViewModel with an internal FilterIndex integer and adds no other
 * members.
 */
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class SimpleOrderListFilterVM : OrderRefineSearchViewModel{
 internal int FilterIndex;
}
}
