namespace MELSALIN.Common {
using System;
using System.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

public static partial class CommonUtil {
  /// <summary>
  /// The builder behind CommonUtil.option (F#'s option { } expression); no caller builds with it
  /// in C#, so it has no members.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class OptionBuilder {
  }

  /// <summary>
  /// Runs f on v only the first time any caller sharing the flag gets here; later calls do nothing.
  /// </summary>
  internal static void callOnce<a>(FSharpRef<bool> called, FSharpFunc<a, Unit> f, a v) {
    if (!called.contents) {
      called.contents = true;
      f.Invoke(v);
    }
  }

  public partial class Subject<a> {
    /// <summary>A subject holding init until a value is set.</summary>
    public Subject(a init) {
      @this = new FSharpRef<Subject<a>>(null);
      currentValue = init;
      valueChangedEvent = new FSharpEvent<a>();
      observers = FSharpList<IObserver<a>>.Empty;
      propChanged = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
      @this.contents = this;
      initStage = 1;
    }

    /// <summary>A subject holding the type's default value (null, false, 0) until a value is set.</summary>
    public Subject() : this(default(a)) {
    }
  }
}
}
