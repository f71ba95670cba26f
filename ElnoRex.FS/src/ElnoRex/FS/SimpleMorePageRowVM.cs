/*
 * Pairs a row's display name with its navigation command; both are set in the constructor and read
 * back through the Name and NavCmd properties.
 */
using System.Windows.Input;
using Microsoft.FSharp.Core;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class SimpleMorePageRowVM{
 internal ICommand navCmd;
 internal string name;
 public SimpleMorePageRowVM(string name, ICommand navCmd) { this.name = name; this.navCmd = navCmd; }
 public string Name => name;
 public ICommand NavCmd => navCmd;
}
}
