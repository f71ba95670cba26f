namespace MELSALIN.Common {
using Microsoft.FSharp.Core;

public static partial class CommonUtil {
  /// <summary>
  /// The builder behind CommonUtil.option (F#'s option { } expression); no caller builds with it
  /// in C#, so it has no members.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class OptionBuilder {
  }
}
}
