/*
 * Two display modes: Default with value 0 and Kantan with value 1.
 */
using Microsoft.FSharp.Core;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum DisplayMode{Default=0,Kantan=1}
}
