/*
 * Extends AccountPLVM with an internal RowIndex integer and adds no behavior.
 */
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class SimpleAccountPL : AccountPLVM{
 internal int RowIndex;
}
}
