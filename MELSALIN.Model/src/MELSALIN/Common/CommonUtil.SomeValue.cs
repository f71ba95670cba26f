namespace MELSALIN.Common {
using System;
using Microsoft.FSharp.Core;

public static partial class CommonUtil {
  /// <summary>
  /// The value of an option the caller knows to be Some; None is a fault and throws (as F#'s
  /// Option.get does).
  /// </summary>
  public static a someValue<a>(FSharpOption<a> opt) {
    if (opt == null) throw new ArgumentException("The option value was None", nameof(opt));
    return opt.Value;
  }
}
}
