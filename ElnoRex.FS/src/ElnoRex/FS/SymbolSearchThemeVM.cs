/*
 * Subclass of the model's SymbolSearchThemeVM that adds an internal ThemeIndex and keeps the base
 * tap handling unchanged.
 */
using Microsoft.FSharp.Core;

namespace ElnoRex.FS {
[global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class SymbolSearchThemeVM : MELSALIN.Model.SymbolSearchThemeVM{
 internal int ThemeIndex;
 /// <summary>
 /// Passes onTapF straight to the base class. The callback gets the tapped result view model with a
 /// SecT, two strings, an ExchangeCode and a string.
 /// </summary>
 public SymbolSearchThemeVM(FSharpFunc<System.Tuple<MELSALIN.Model.SymbolSearchThemeResultVM, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string>, Unit> onTapF) : base(onTapF) { }
}
}
