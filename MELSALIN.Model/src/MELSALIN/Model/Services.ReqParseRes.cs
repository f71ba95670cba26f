/*
 * Defines ReqParseRes<a>, a three-case result shaped as an F# union. RPRSuccess holds a payload of
 * type a, RPRParseErr holds error text, and RPRHttpErr holds a ReqErrType paired with text. Each
 * case's constructor is internal, so outside code creates values through the static NewRPR*
 * factories and tells them apart with the Is* properties or Tag (0, 1, 2). Equality, ordering and
 * hashing all check the case first and then the payload. The same file adds read-only debugger
 * views over RestMsg message cases and ContainsPredicate, an F# function object over strings.
 */
namespace MELSALIN.Model {
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using System;
  using System.Net.Http;
  using System.Runtime.CompilerServices;
  using MELSALIN.Common;
  
  
  public static partial class Services {
    
    public abstract partial class RestMsg {
      internal partial class LoginMsgView {
        /// <summary>
        /// Exposes the pass field of the wrapped login message, which the mapping attribute marks
        /// as field 2 of union case 1. It reads through _obj on every access, so the view shows the
        /// current message and keeps no value of its own.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
        public string pass {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj._pass;
          }
        }
        
        /// <summary>
        /// Fourth field of the login case: the FSharpAsyncReplyChannel on which the handler of the
        /// message answers the sender. The reply is a ResultCommon that carries either LoginData or
        /// a ReqErrType and text pair, so the sender gets either the login result or a typed error
        /// on one channel.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
        public global::Microsoft.FSharp.Control.FSharpAsyncReplyChannel<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>> Item4 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item4;
          }
        }
        
      }
      
      /// <summary>
      /// Debugger view over an RMNewToken message, union case 2 by its mapping attributes. It shows
      /// that case's two fields through the held reference.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class NewTokenMsgView {
        /// <summary>
        /// Hidden from the debugger, so only the properties below are listed and the raw message is
        /// not shown twice.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::MELSALIN.Model.Services.RestMsg.RMNewToken _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public NewTokenMsgView(global::MELSALIN.Model.Services.RestMsg.RMNewToken obj) {
          this._obj = obj;
        }
        /// <summary>
        /// Field 0 of case 2, read directly from the wrapped message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        public string oldToken {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj._oldToken;
          }
        }
        
        /// <summary>
        /// Field 1 of case 2. F# represents None as null, so a debugger sees null here when the
        /// message carries no token.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
        public global::Microsoft.FSharp.Core.FSharpOption<string> tokenOpt {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj._tokenOpt;
          }
        }
        
      }
      
      /// <summary>
      /// Debugger view over an RMGetToken message, case 3, whose only field is the reply channel.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class GetTokenMsgView {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::MELSALIN.Model.Services.RestMsg.RMGetToken _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public GetTokenMsgView(global::MELSALIN.Model.Services.RestMsg.RMGetToken obj) {
          this._obj = obj;
        }
        /// <summary>
        /// Channel for the handler's answer. The answer is an FSharpOption&lt;string&gt;, so the
        /// handler can reply either with a token string or with None.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        public global::Microsoft.FSharp.Control.FSharpAsyncReplyChannel<global::Microsoft.FSharp.Core.FSharpOption<string>> Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item;
          }
        }
        
      }
    }
    
    /// <summary>
    /// An FSharpFunc&lt;string, bool&gt; object, so it can be passed wherever F# code expects a
    /// string predicate. It captures one string, fragment, at construction.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class ContainsPredicate : global::Microsoft.FSharp.Core.FSharpFunc<string, bool> {
      /// <summary>
      /// The string that Invoke searches. It is public and not readonly, so assigning a new value
      /// changes the result of every later call.
      /// </summary>
      public string fragment;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ContainsPredicate(string fragment) {
        this.fragment = fragment;
      }
      /// <summary>
      /// Checks whether the argument occurs inside the stored fragment, so the argument is the part
      /// being looked for. With fragment "abcdef", Invoke("cd") is true and Invoke("abcdefg") is
      /// false. An empty argument always yields true, and string.Contains(string) is ordinal and
      /// case-sensitive, so "CD" is not found in "abcdef".
      /// </summary>
      public override bool Invoke(string value) {
        return fragment.Contains(value);
      }
    }
    
    [global::System.Serializable()]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract partial class ReqParseRes<a> : global::System.IEquatable<global::MELSALIN.Model.Services.ReqParseRes<a>>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::MELSALIN.Model.Services.ReqParseRes<a>>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// The internal constructor keeps the hierarchy closed to this assembly, so the nested case
      /// classes below are the shapes the equality and ordering code expects.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ReqParseRes() {
      }
      /// <summary>
      /// Builds case 0 around a payload. The item is stored as given, and a null item is not
      /// rejected here.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static global::MELSALIN.Model.Services.ReqParseRes<a> NewRPRSuccess(a item) {
        return new global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess(item);
      }
      /// <summary>
      /// A runtime type test on the case object. Tag and the comparison members use the same tests.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsRPRSuccess {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess;
        }
      }
      
      /// <summary>
      /// Builds case 1. The text may be null: hashing maps a null text to 0, ordinal comparison
      /// sorts null first, and string.Equals treats two nulls as equal.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static global::MELSALIN.Model.Services.ReqParseRes<a> NewRPRParseErr(string _s) {
        return new global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr(_s);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsRPRParseErr {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr;
        }
      }
      
      /// <summary>
      /// Builds case 2 from one Tuple, which is stored by reference. CompareTo, the hash and
      /// Equals(object, comp) read Item1 and Item2 directly, so they need a non-null tuple.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static global::MELSALIN.Model.Services.ReqParseRes<a> NewRPRHttpErr(global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> item) {
        return new global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr(item);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsRPRHttpErr {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr;
        }
      }
      
      /// <summary>
      /// Numbers the cases in declaration order: RPRHttpErr is 2, RPRParseErr is 1, and anything
      /// else falls to the default arm as 0. CompareTo uses the same numbering to order results of
      /// different cases.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Tag {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return (((global::MELSALIN.Model.Services.ReqParseRes<a>)this) switch {
            global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
            global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
            _ => 0}
          );
        }
      }
      
      /// <summary>
      /// Supplies the text for the DebuggerDisplay attribute on this type and its cases, using F#
      /// structured "%A" formatting with the flags and precision given in the format string.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal string __DebugDisplay() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.Services.ReqParseRes<a>, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.Services.ReqParseRes<a>, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      }
      
      /// <summary>
      /// Formats the whole value with F# structured "%A" printing, which writes the case name
      /// followed by its payload.
      /// </summary>
      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.Services.ReqParseRes<a>, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.Services.ReqParseRes<a>, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.Services.ReqParseRes<a>>("%+A")).Invoke(this);
      }
      
      /// <summary>
      /// Orders first by case and then by payload. Between different cases the result is the raw
      /// tag difference: a success against an RPRHttpErr gives 0 - 2 = -2, so callers must test the
      /// sign rather than expect exactly -1 or 1. A non-null receiver against a null argument gives
      /// 1, so null sorts first.
      /// </summary>
      public int CompareTo(global::MELSALIN.Model.Services.ReqParseRes<a> obj) {
        if ((object)this == (object)obj) {
          return 0;
        } else {
          if (!object.ReferenceEquals(this, null)) {
            if (!object.ReferenceEquals(obj, null)) {
              // Tags are computed inline with the same mapping as the Tag property, for both
              // sides.
              int thisTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)this) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              int otherTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)obj) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              // Only when both sides are the same case are their payloads compared. Otherwise the
              // case order decides the result.
              if (thisTag == otherTag) {
                {
                  // Success payloads go through F# generic comparison with the default comparer,
                  // which compares F# records, unions and tuples structurally.
                  global::System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                  if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess) {
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess thisSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)this;
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess otherSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)obj;
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comparer, thisSuccess.item, otherSuccess.item);
                  } else {
                    // Parse errors compare by ordinal character codes, so "B" (66) sorts before
                    // "a" (97), and a null text sorts before any non-null text.
                    if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr) {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr thisParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr otherParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)obj;
                      comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                      return string.CompareOrdinal(thisParseErr.errorText, otherParseErr.errorText);
                    } else {
                      // Having ruled out the other two cases, both sides are RPRHttpErr.
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr thisHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr otherHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)obj;
                      comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> thisError = thisHttpErr.item;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> otherError = otherHttpErr.item;
                      global::MELSALIN.Model.Services.ReqErrType thisType = thisError.Item1;
                      string thisText = thisError.Item2;
                      global::MELSALIN.Model.Services.ReqErrType otherType = otherError.Item1;
                      string otherText = otherError.Item2;
                      // The ReqErrType orders first. The text is compared only when the two types
                      // tie, again ordinally.
                      int typeOrder = thisType.CompareTo(otherType, comparer);
                      if (typeOrder != 0) {
                        return typeOrder;
                      } else {
                        return string.CompareOrdinal(thisText, otherText);
                      }
                    }
                  }
                }
              } else {
                // Different cases: the result is the tag difference, which ranges from -2 to 2.
                return thisTag - otherTag;
              }
            } else {
              return 1;
            }
          } else {
            // Handles a null receiver: it sorts before any value, and two nulls compare as 0.
            if (!object.ReferenceEquals(obj, null)) {
              return -1;
            } else {
              return 0;
            }
          }
        }
      }
      
      /// <summary>
      /// Non-generic IComparable entry point. The cast throws InvalidCastException when obj is some
      /// other type. A null obj passes the cast and, against a non-null receiver, yields 1.
      /// </summary>
      public int CompareTo(object obj) {
        return CompareTo((global::MELSALIN.Model.Services.ReqParseRes<a>)obj);
      }
      
      /// <summary>
      /// Same ordering as the typed CompareTo, but the caller's comparer is used for success
      /// payloads and for the ReqErrType. Texts stay ordinal whatever comp is. The initial cast
      /// throws when obj is not a ReqParseRes&lt;a&gt;.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        global::MELSALIN.Model.Services.ReqParseRes<a> other = (global::MELSALIN.Model.Services.ReqParseRes<a>)obj;
        if ((object)this == obj) {
          return 0;
        } else {
          if (!object.ReferenceEquals(this, null)) {
            if (!object.ReferenceEquals(other, null)) {
              int thisTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)this) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              int otherTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)other) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              if (thisTag == otherTag) {
                {
                  if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess) {
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess thisSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)this;
                    // Fetched with as. The tags already matched, so other is the same case here.
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess otherSuccess = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess;
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, thisSuccess.item, otherSuccess.item);
                  } else {
                    if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr) {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr thisParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr otherParseErr = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr;
                      return string.CompareOrdinal(thisParseErr.errorText, otherParseErr.errorText);
                    } else {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr thisHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr otherHttpErr = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> thisError = thisHttpErr.item;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> otherError = otherHttpErr.item;
                      global::MELSALIN.Model.Services.ReqErrType thisType = thisError.Item1;
                      string thisText = thisError.Item2;
                      global::MELSALIN.Model.Services.ReqErrType otherType = otherError.Item1;
                      string otherText = otherError.Item2;
                      // Passes comp on, so a structural comparer supplied by the caller also
                      // governs the error type.
                      int typeOrder = thisType.CompareTo(otherType, comp);
                      if (typeOrder != 0) {
                        return typeOrder;
                      } else {
                        return string.CompareOrdinal(thisText, otherText);
                      }
                    }
                  }
                }
              } else {
                return thisTag - otherTag;
              }
            } else {
              return 1;
            }
          } else {
            if (!object.ReferenceEquals(other, null)) {
              return -1;
            } else {
              return 0;
            }
          }
        }
      }
      
      /// <summary>
      /// Starts from the case tag as a seed and folds in the payload hash as constant +
      /// (payloadHash + (seed &lt;&lt; 6) + (seed &gt;&gt; 2)), so the case contributes to the hash
      /// as well as the payload. Arithmetic overflow wraps in the default unchecked context.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (!object.ReferenceEquals(this, null)) {
          if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess) {
            global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess success = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)this;
            int hash = 0;
            // Seed 0 adds (0 << 6) + (0 >> 2) = 0, so the result is the constant plus the payload
            // hash from comp.
            hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, success.item) + ((hash << 6) + (hash >> 2)));
            return hash;
          } else {
            if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr) {
              global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr parseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)this;
              int hash = 1;
              // Seed 1 adds (1 << 6) + (1 >> 2) = 64. A null text hashes as 0, and a non-null text
              // uses string.GetHashCode directly rather than comp.
              hash = -1640531527 + (((parseErr.errorText != null) ? parseErr.errorText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
              return hash;
            } else {
              global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr httpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)this;
              int hash = 2;
              {
                global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> error = httpErr.item;
                global::MELSALIN.Model.Services.ReqErrType errorType = error.Item1;
                string text = error.Item2;
                // The error type's hash is multiplied by 33 through (h << 5) + h and XORed with
                // the text hash. Seed 2 then adds (2 << 6) + (2 >> 2) = 128. For example, typeHash
                // 1 with a null text gives 33 ^ 0 = 33, and the result is the constant + 33 + 128.
                int typeHash = errorType.GetHashCode(comp);
                int mixedTypeHash = (typeHash << 5) + typeHash;
                int textHash;
                if (text != null) {
                  textHash = text.GetHashCode();
                } else {
                  textHash = 0;
                }
                hash = -1640531527 + ((mixedTypeHash ^ textHash) + ((hash << 6) + (hash >> 2)));
                return hash;
              }
            }
          }
        }
        // Reached only for a null receiver.
        return 0;
      }
      
      /// <summary>
      /// Hashes with F#'s default generic equality comparer, following the same case-then-payload
      /// walk as GetHashCode(comp).
      /// </summary>
      public sealed override int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      
      /// <summary>
      /// IStructuralEquatable form. The same reference is equal, and a null obj or one of another
      /// type is not. Otherwise the cases must match, success items are compared through comp,
      /// texts with ordinal string.Equals, and the ReqErrType through its own Equals with comp.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if ((object)this != obj) {
          if (!object.ReferenceEquals(this, null)) {
            global::MELSALIN.Model.Services.ReqParseRes<a> other = obj as global::MELSALIN.Model.Services.ReqParseRes<a>;
            if (!object.ReferenceEquals(other, null)) {
              int thisTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)this) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              int otherTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)other) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              // A mismatch of case ends the test with false before any payload is read.
              if (thisTag == otherTag) {
                {
                  if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess) {
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess thisSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)this;
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess otherSuccess = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess;
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, thisSuccess.item, otherSuccess.item);
                  } else {
                    if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr) {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr thisParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr otherParseErr = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr;
                      return string.Equals(thisParseErr.errorText, otherParseErr.errorText);
                    } else {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr thisHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr otherHttpErr = other as global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> thisError = thisHttpErr.item;
                      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> otherError = otherHttpErr.item;
                      global::MELSALIN.Model.Services.ReqErrType thisType = thisError.Item1;
                      string thisText = thisError.Item2;
                      global::MELSALIN.Model.Services.ReqErrType otherType = otherError.Item1;
                      string otherText = otherError.Item2;
                      // The error type must match before the text is compared. Two null texts
                      // count as equal.
                      if (thisType.Equals(otherType, comp)) {
                        return string.Equals(thisText, otherText);
                      } else {
                        return false;
                      }
                    }
                  }
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            // With a null receiver, only a null obj is equal.
            return object.ReferenceEquals(obj, null);
          }
        } else {
          return true;
        }
      }
      
      /// <summary>
      /// Typed equality. It has the same case-then-payload shape as the comparer form, but uses F#
      /// equivalence-relation equality, under which a NaN float equals itself. The RPRHttpErr tuple
      /// is compared as a whole rather than field by field.
      /// </summary>
      public bool Equals(global::MELSALIN.Model.Services.ReqParseRes<a> obj) {
        if ((object)this == (object)obj) {
          return true;
        } else {
          if (!object.ReferenceEquals(this, null)) {
            if (!object.ReferenceEquals(obj, null)) {
              int thisTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)this) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              int otherTag = (((global::MELSALIN.Model.Services.ReqParseRes<a>)obj) switch {
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _ => 2, 
                global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _ => 1, 
                _ => 0}
              );
              if (thisTag == otherTag) {
                {
                  if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess) {
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess thisSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)this;
                    global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess otherSuccess = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess)obj;
                    // Success payloads are compared with the F# equivalence-relation intrinsic,
                    // not with a caller's comparer.
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(thisSuccess.item, otherSuccess.item);
                  } else {
                    if (((object)this) is global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr) {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr thisParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr otherParseErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr)obj;
                      return string.Equals(thisParseErr.errorText, otherParseErr.errorText);
                    } else {
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr thisHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)this;
                      global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr otherHttpErr = (global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr)obj;
                      // Compares the tuple structurally, so both the ReqErrType and the text must
                      // be equal.
                      return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>(thisHttpErr.item, otherHttpErr.item);
                    }
                  }
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return object.ReferenceEquals(obj, null);
          }
        }
      }
      
      /// <summary>
      /// Anything that is not a ReqParseRes&lt;a&gt;, including null, is unequal. Otherwise this
      /// defers to the typed Equals, so both overloads agree.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed override bool Equals(object obj) {
        global::MELSALIN.Model.Services.ReqParseRes<a> other = obj as global::MELSALIN.Model.Services.ReqParseRes<a>;
        if (!object.ReferenceEquals(other, null)) {
          return this.Equals(other);
        } else {
          return false;
        }
      }
      
      /// <summary>
      /// Case 0. Its payload sits in a readonly field that is set once by the internal constructor
      /// and read through Item. The debugger shows it through RPRSuccessProxy.
      /// </summary>
      [global::System.Serializable()]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::MELSALIN.Model.Services.ReqParseRes<>.RPRSuccessProxy))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class RPRSuccess : global::MELSALIN.Model.Services.ReqParseRes<a> {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly a item;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal RPRSuccess(a item) {
          this.item = item;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public a Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item;
          }
        }
        
      }
      
      /// <summary>
      /// Case 1, holding only the error text. Comparison and hashing read the errorText field
      /// directly.
      /// </summary>
      [global::System.Serializable()]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::MELSALIN.Model.Services.ReqParseRes<>.RPRParseErrProxy))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class RPRParseErr : global::MELSALIN.Model.Services.ReqParseRes<a> {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string errorText;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal RPRParseErr(string errorText) {
          this.errorText = errorText;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public string ErrorText {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.errorText;
          }
        }
        
      }
      
      /// <summary>
      /// Case 2, holding the ReqErrType and text as one tuple. The debugger shows it through
      /// HttpErrWrapper.
      /// </summary>
      [global::System.Serializable()]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::MELSALIN.Model.Services.ReqParseRes<>.HttpErrWrapper))]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      public class RPRHttpErr : global::MELSALIN.Model.Services.ReqParseRes<a> {
        /// <summary>
        /// Readonly reference to the tuple. Tuple items cannot be reassigned, so the stored pair
        /// keeps its values after construction.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> item;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal RPRHttpErr(global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> item) {
          this.item = item;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        public global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item;
          }
        }
        
      }
      
      /// <summary>
      /// Debugger view for RPRSuccess that lists Item in place of the hidden field.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class RPRSuccessProxy {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RPRSuccessProxy(global::MELSALIN.Model.Services.ReqParseRes<a>.RPRSuccess obj) {
          this._obj = obj;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public a Item {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item;
          }
        }
        
      }
      
      /// <summary>
      /// Debugger view for RPRParseErr that lists ErrorText read from the wrapped case.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class RPRParseErrProxy {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RPRParseErrProxy(global::MELSALIN.Model.Services.ReqParseRes<a>.RPRParseErr obj) {
          this._obj = obj;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public string ErrorText {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.errorText;
          }
        }
        
      }
      
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal partial class HttpErrWrapper {
        /// <summary>
        /// The RPRHttpErr that this debugger view reads from. It is hidden so that only the view's
        /// own members are listed.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::MELSALIN.Model.Services.ReqParseRes<a>.RPRHttpErr _obj;
      }
    }
  }
}
