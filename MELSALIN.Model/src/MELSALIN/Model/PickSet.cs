/*
 * Bundles the inputs for a choice among strings: a title, the array of strings, a starting index,
 * and two F# functions, one to run with an int when a choice is made and one to run on cancel.
 * Each field is set once, in the constructor, and afterwards only read through properties. Nothing
 * here calls the functions or checks the index against the array.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public sealed class PickSet {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string title;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string[] pairs;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int initialIndex;
    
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
    public string[] Pairs {
      get {
        return pairs;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public int InitInd {
      get {
        return initialIndex;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpFunc<int,Unit> SelectedCont {
      get {
        return selectedCont;
      }
    }
    
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpFunc<Unit,Unit> CancelCont {
      get {
        return cancelCont;
      }
    }
    
    /// <summary>
    /// Stores the arguments as given, with no null or range checks. The array is kept by reference,
    /// so any later change the caller makes to it shows through Pairs.
    /// </summary>
    public PickSet(string title, string[] pairs, int initInd, FSharpFunc<int,Unit> selectedCont, FSharpFunc<Unit,Unit> cancelCont) {
      this.title = title;
      this.pairs = pairs;
      this.initialIndex = initInd;
      this.selectedCont = selectedCont;
      this.cancelCont = cancelCont;
    }
    
    /// <summary>
    /// Formats the whole object, function fields included, with F#'s structured %+A printing.
    /// </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<
          FSharpFunc<PickSet, string>, Unit, string, string, PickSet
        >("%+A")
      ).Invoke(this);
    }
  }
}
