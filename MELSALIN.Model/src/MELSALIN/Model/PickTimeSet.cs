/*
 * Bundles the inputs for picking an hhmm value: a title, the starting hhmm integer, and two F#
 * functions, one to run with an int on selection and one to run on cancel. Fields are written only
 * by the constructor and exposed read-only; nothing here calls the functions.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class PickTimeSet {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string title;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int hhmm;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpFunc<int,Unit> selectedCont;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpFunc<Unit,Unit> cancelCont;
    
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Title {
      get {
        return title;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int HHMM {
      get {
        return hhmm;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpFunc<int,Unit> SelectedCont {
      get {
        return selectedCont;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpFunc<Unit,Unit> CancelCont {
      get {
        return cancelCont;
      }
    }
    
    /// <summary>
    /// Copies the arguments unchanged; hHMM is stored without any validation, so any int is
    /// accepted.
    /// </summary>
    public PickTimeSet(string title, int hHMM, FSharpFunc<int,Unit> selectedCont, FSharpFunc<Unit,Unit> cancelCont) {
      this.title = title;
      this.hhmm = hHMM;
      this.selectedCont = selectedCont;
      this.cancelCont = cancelCont;
    }
    
    /// <summary>
    /// Formats the whole object, function fields included, with F#'s structured %+A printing.
    /// </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<
          FSharpFunc<PickTimeSet, string>, Unit, string, string, PickTimeSet
        >("%+A")
      ).Invoke(this);
    }
  }
}
