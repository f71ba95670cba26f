/*
 * Holds the screen hint sets: their JSON parsers, one view model per key that records when its set
 * has been shown, and async lookup of the registered manager. The JSON parsers are built from
 * small closure classes. Each class reads one property and hands it on to the next, so a case is
 * read in the order TargetType, Target, Text, DirectionType. CoachMarkNavigater gets a CoachMarkVM
 * from the registered ICoachMarkMgr under the page type's name. It asks HaveToShow, then marks the
 * set finished and posts view messages. tryResolve awaits the registered manager task. On
 * ServicesNotFound it logs the error, waits 100 ms and starts over.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
	public static class CoachMark
	{
		/// <summary>
		/// CasesByKeyParser uses this parser for each element of a "Cases" array, so changing it
		/// changes how every case in a keyed list is read.
		/// </summary>
		public static JsonParseUtil.JsonParser<CoachMark.CoachCase> caseParser
		{
			get { return CoachMarkJsonParsers.TargetTypeParser; }
		}

		/// <summary>
		/// Yields a key paired with its case array, the same key-and-cases shape that
		/// BuildCoachMarkEntry takes as separate arguments.
		/// </summary>
		public static JsonParseUtil.JsonParser<Tuple<string, CoachMark.CoachCase[]>> coachParser
		{
			get { return CoachMarkJsonParsers.KeyedCasesParser; }
		}

		/// <summary>
		/// The key counts as finished when it appears in the history record's finCoachMarks list,
		/// matched with ordinal equality. For example, key "Home" with finCoachMarks ["Home";
		/// "Index"] builds a VM whose HaveToShow returns false.
		/// </summary>
		internal static Tuple<string, CoachMark.CoachMarkVM> BuildCoachMarkEntry(OnceExecHistory.IOnceExecHistoryMgr _hMgr, string key, CoachMark.CoachCase[] cases)
		{
			bool isFinished = ListModule.Exists<string>(new CoachMark.StringEqualsPredicate(key), _hMgr.Data.finCoachMarks);
			return new Tuple<string, CoachMark.CoachMarkVM>(key, new CoachMark.CoachMarkVM(key, cases, isFinished));
		}

		/// <summary>
		/// Only a ServicesNotFound error leads to a retry: its message is logged as an error, then
		/// the returned async sleeps 100 ms and runs tryResolve again, which has its own handler,
		/// so this repeats for as long as resolution keeps failing this way. Any other exception is
		/// rethrown through ExceptionDispatchInfo so its original stack trace is kept.
		/// </summary>
		internal static FSharpAsync<CoachMark.ICoachMarkMgr> HandleServicesNotFound(Exception error)
		{
			if (error is ServicesNotFound notFound)
			{
				string message = notFound.Data0;
				Log.logF.Invoke(Log.LogType.LTERR, message);
				FSharpAsync<Unit> a = FSharpAsync.Sleep(100);
				FSharpFunc<Unit, FSharpAsync<CoachMark.ICoachMarkMgr>> c = new CoachMark.CoachMgrResolveThunk();
				return AsyncPrimitives.MakeAsync<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrRetryAsync(a, c));
			}
			ExceptionDispatchInfo.Capture(error).Throw();
			// Not reached, since Throw does not return; the line only satisfies the return type.
			return null;
		}

		/// <summary>
		/// Nothing runs until the returned async is started, and each start looks up the registered
		/// manager task anew through CoachMgrDelayedResolve.
		/// </summary>
		public static FSharpAsync<CoachMark.ICoachMarkMgr> tryResolve()
		{
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrDelayedResolve());
		}

		/// <summary>
		/// One hint made of four strings with value semantics. Equality, hashing and ordering all
		/// use the four fields with ordinal string rules, so two cases built from the same values
		/// are equal and sort together.
		/// </summary>
		[Serializable]
		public sealed class CoachCase : IEquatable<CoachMark.CoachCase>, IStructuralEquatable, IComparable<CoachMark.CoachCase>, IComparable, System.Collections.IStructuralComparable
		{
			/// <summary>
			/// The four backing fields are assigned only by the constructor, so a case does not
			/// change once built; the CompilationMapping indexes 0 to 3 follow the constructor's
			/// argument order.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal string targetTypeValue;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal string targetValue;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal string textValue;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal string directionTypeValue;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			public string TargetType
			{
				get { return this.targetTypeValue; }
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			public string Target
			{
				get { return this.targetValue; }
			}

			[CompilationMapping(SourceConstructFlags.Field, 2)]
			public string Text
			{
				get { return this.textValue; }
			}

			[CompilationMapping(SourceConstructFlags.Field, 3)]
			public string DirectionType
			{
				get { return this.directionTypeValue; }
			}

			public CoachCase(string targetType, string target, string text, string directionType)
			{
				this.targetTypeValue = targetType;
				this.targetValue = target;
				this.textValue = text;
				this.directionTypeValue = directionType;
			}

			/// <summary>
			/// "%+A" prints F#'s structured text for the record, including field names, rather than
			/// the type name.
			/// </summary>
			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CoachMark.CoachCase, string>>(new PrintfFormat<FSharpFunc<CoachMark.CoachCase, string>, Unit, string, string, CoachMark.CoachCase>("%+A")).Invoke(this);
			}

			/// <summary>
			/// Compares the fields in the order TargetType, Target, Text, DirectionType and returns
			/// the first nonzero ordinal result. For example, TargetType "a" against "b" gives a
			/// negative value without looking at later fields. A null argument sorts before any
			/// case, so it gives 1.
			/// </summary>
			public int CompareTo(CoachMark.CoachCase obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						int num;
						num = string.CompareOrdinal(this.targetTypeValue, obj.targetTypeValue);
						if (num < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						int num1 = string.CompareOrdinal(this.targetValue, obj.targetValue);
						if (num1 < 0)
						{
							return num1;
						}
						if (num1 > 0)
						{
							return num1;
						}
						int num2 = string.CompareOrdinal(this.textValue, obj.textValue);
						if (num2 < 0)
						{
							return num2;
						}
						if (num2 > 0)
						{
							return num2;
						}
						return string.CompareOrdinal(this.directionTypeValue, obj.directionTypeValue);
					}
					else
					{
						return 1;
					}
				}
				else if (obj != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}

			/// <summary>
			/// The cast throws InvalidCastException for an object of another type, while null casts
			/// to null and yields 1.
			/// </summary>
			public int CompareTo(object obj)
			{
				return this.CompareTo((CoachMark.CoachCase)obj);
			}

			/// <summary>
			/// The comparer argument is not used; the result matches CompareTo(CoachCase) field for
			/// field.
			/// </summary>
			public int CompareTo(object obj, System.Collections.IComparer comp)
			{
				CoachMark.CoachCase _arg = (CoachMark.CoachCase)obj;
				if (this != null)
				{
					if ((CoachMark.CoachCase)obj != null)
					{
						int num;
						num = string.CompareOrdinal(this.targetTypeValue, _arg.targetTypeValue);
						if (num < 0)
						{
							return num;
						}
						if (num > 0)
						{
							return num;
						}
						int num1 = string.CompareOrdinal(this.targetValue, _arg.targetValue);
						if (num1 < 0)
						{
							return num1;
						}
						if (num1 > 0)
						{
							return num1;
						}
						int num2 = string.CompareOrdinal(this.textValue, _arg.textValue);
						if (num2 < 0)
						{
							return num2;
						}
						if (num2 > 0)
						{
							return num2;
						}
						return string.CompareOrdinal(this.directionTypeValue, _arg.directionTypeValue);
					}
					else
					{
						return 1;
					}
				}
				else if ((CoachMark.CoachCase)obj != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}

			/// <summary>
			/// Mixes the fields in reverse order, DirectionType first and TargetType last, each
			/// step computing constant + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)); a null
			/// field adds 0. With all fields null, the first step gives num = -1640531527 and later
			/// steps fold that value in again. The comparer argument is not used, which keeps
			/// hashing consistent with the ordinal Equals.
			/// </summary>
			public int GetHashCode(System.Collections.IEqualityComparer comp)
			{
				if (this != null)
				{
					int num = 0;
					int num1 = -1640531527;
					string str = this.directionTypeValue;
					int num2;
					if (str != null)
					{
						num2 = str.GetHashCode();
					}
					else
					{
						num2 = 0;
					}
					// The arithmetic wraps on overflow in C#'s default unchecked context, and >>
					// on an int is arithmetic, so a negative num keeps its sign bit.
					num = num1 + (num2 + ((num << 6) + (num >> 2)));
					int num3 = -1640531527;
					str = this.textValue;
					int num4;
					if (str != null)
					{
						num4 = str.GetHashCode();
					}
					else
					{
						num4 = 0;
					}
					num = num3 + (num4 + ((num << 6) + (num >> 2)));
					int num5 = -1640531527;
					str = this.targetValue;
					int num6;
					if (str != null)
					{
						num6 = str.GetHashCode();
					}
					else
					{
						num6 = 0;
					}
					num = num5 + (num6 + ((num << 6) + (num >> 2)));
					int num7 = -1640531527;
					str = this.targetTypeValue;
					int num8;
					if (str != null)
					{
						num8 = str.GetHashCode();
					}
					else
					{
						num8 = 0;
					}
					num = num7 + (num8 + ((num << 6) + (num >> 2)));
					return num;
				}
				else
				{
					return 0;
				}
			}

			/// <summary>
			/// Routes through the structural overload with F#'s generic comparer, which that
			/// overload does not consult.
			/// </summary>
			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Returns false for null or a non-CoachCase object. Fields compare with ordinal
			/// string.Equals, so "Home" and "home" differ; the comparer argument is not used.
			/// </summary>
			public bool Equals(object obj, System.Collections.IEqualityComparer comp)
			{
				if (this != null)
				{
					CoachMark.CoachCase coachCase = obj as CoachMark.CoachCase;
					if (coachCase != null)
					{
						if (string.Equals(this.targetTypeValue, coachCase.targetTypeValue))
						{
							if (string.Equals(this.targetValue, coachCase.targetValue))
							{
								if (string.Equals(this.textValue, coachCase.textValue))
								{
									return string.Equals(this.directionTypeValue, coachCase.directionTypeValue);
								}
								else
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return obj == null;
				}
			}

			/// <summary>
			/// Same four field checks as the structural overload; a null argument gives false.
			/// </summary>
			public bool Equals(CoachMark.CoachCase obj)
			{
				if (this != null)
				{
					if (obj != null)
					{
						if (string.Equals(this.targetTypeValue, obj.targetTypeValue))
						{
							if (string.Equals(this.targetValue, obj.targetValue))
							{
								if (string.Equals(this.textValue, obj.textValue))
								{
									return string.Equals(this.directionTypeValue, obj.directionTypeValue);
								}
								else
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return obj == null;
				}
			}

			/// <summary>
			/// Any object that is not a CoachCase, null included, gives false; otherwise the typed
			/// Equals decides.
			/// </summary>
			public sealed override bool Equals(object obj)
			{
				CoachMark.CoachCase coachCase = obj as CoachMark.CoachCase;
				if (coachCase != null)
				{
					return this.Equals(coachCase);
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Turns a token into text. Null gives an empty string. An IFormattable token such as a
		/// JValue is formatted with the invariant culture, so numbers do not depend on the
		/// machine's locale. Any other token falls back to ToString, which for an object or array
		/// gives its JSON text.
		/// </summary>
		[Serializable]
		internal sealed class JTokenValueString : FSharpFunc<JToken, string>
		{
			[DebuggerNonUserCode]
			internal JTokenValueString()
			{
			}

			public override string Invoke(JToken value)
			{
				object obj = (object)value;
				if (obj != null)
				{
					IFormattable formattable = obj as IFormattable;
					IFormattable formattable1;
					if (formattable != null)
					{
						formattable1 = formattable;
						return formattable1.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						object obj1 = obj;
						return obj1.ToString();
					}
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Same token-to-text rule as JTokenValueString; CoachCaseTargetBinder uses it to read the
		/// "Target" property.
		/// </summary>
		[Serializable]
		internal sealed class TargetTokenText : FSharpFunc<JToken, string>
		{
			[DebuggerNonUserCode]
			internal TargetTokenText()
			{
			}

			public override string Invoke(JToken value)
			{
				object obj = (object)value;
				if (obj != null)
				{
					IFormattable formattable = obj as IFormattable;
					IFormattable formattable1;
					if (formattable != null)
					{
						formattable1 = formattable;
						return formattable1.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						object obj1 = obj;
						return obj1.ToString();
					}
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Same token-to-text rule as JTokenValueString, applied to the "Text" property by
		/// CoachCaseTextBinder.
		/// </summary>
		[Serializable]
		internal sealed class TextTokenText : FSharpFunc<JToken, string>
		{
			[DebuggerNonUserCode]
			internal TextTokenText()
			{
			}

			public override string Invoke(JToken value)
			{
				object obj = (object)value;
				if (obj != null)
				{
					IFormattable formattable = obj as IFormattable;
					IFormattable formattable1;
					if (formattable != null)
					{
						formattable1 = formattable;
						return formattable1.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						object obj1 = obj;
						return obj1.ToString();
					}
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Same token-to-text rule as JTokenValueString, applied to the "DirectionType" property by
		/// CoachCaseDirectionBinder.
		/// </summary>
		[Serializable]
		internal sealed class DirectionTypeTokenText : FSharpFunc<JToken, string>
		{
			[DebuggerNonUserCode]
			internal DirectionTypeTokenText()
			{
			}

			public override string Invoke(JToken value)
			{
				object obj = (object)value;
				if (obj != null)
				{
					IFormattable formattable = obj as IFormattable;
					IFormattable formattable1;
					if (formattable != null)
					{
						formattable1 = formattable;
						return formattable1.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						object obj1 = obj;
						return obj1.ToString();
					}
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Last step of the case parser chain. It holds the three strings read earlier and, given
		/// DirectionType, returns a parser that reads nothing more and yields the finished
		/// CoachCase.
		/// </summary>
		[Serializable]
		internal sealed class CoachCaseBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<CoachMark.CoachCase>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string targetType;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string target;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string text;

			[DebuggerNonUserCode]
			internal CoachCaseBuilder(string targetType, string target, string text)
			{
				this.targetType = targetType;
				this.target = target;
				this.text = text;
			}

			public override JsonParseUtil.JsonParser<CoachMark.CoachCase> Invoke(string directionType)
			{
				return JsonParseUtil.jparser.Return<CoachMark.CoachCase>(new CoachMark.CoachCase(this.targetType, this.target, this.text, directionType));
			}
		}

		/// <summary>
		/// Third step: given Text, reads "DirectionType" from the same JSON object and passes it to
		/// CoachCaseBuilder with the captured TargetType and Target.
		/// </summary>
		[Serializable]
		internal sealed class CoachCaseDirectionBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CoachMark.CoachCase>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string targetType;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string target;

			[DebuggerNonUserCode]
			internal CoachCaseDirectionBinder(string targetType, string target)
			{
				this.targetType = targetType;
				this.target = target;
			}

			public override JsonParseUtil.JsonParser<CoachMark.CoachCase> Invoke(string text)
			{
				return JsonParseUtil.jparser.Bind<string, CoachMark.CoachCase>(JsonParseUtil.atAs<string>("DirectionType", new CoachMark.DirectionTypeTokenText()), new CoachMark.CoachCaseBuilder(this.targetType, this.target, text));
			}
		}

		/// <summary>
		/// Second step: given Target, reads "Text" and continues with CoachCaseDirectionBinder,
		/// carrying TargetType along.
		/// </summary>
		[Serializable]
		internal sealed class CoachCaseTextBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CoachMark.CoachCase>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string targetType;

			[DebuggerNonUserCode]
			internal CoachCaseTextBinder(string targetType)
			{
				this.targetType = targetType;
			}

			public override JsonParseUtil.JsonParser<CoachMark.CoachCase> Invoke(string target)
			{
				return JsonParseUtil.jparser.Bind<string, CoachMark.CoachCase>(JsonParseUtil.atAs<string>("Text", new CoachMark.TextTokenText()), new CoachMark.CoachCaseDirectionBinder(this.targetType, target));
			}
		}

		/// <summary>
		/// First step after TargetType is read: reads "Target" and continues with
		/// CoachCaseTextBinder. Each later closure receives the values read so far, so the
		/// constructor arguments line up with the JSON property names.
		/// </summary>
		[Serializable]
		internal sealed class CoachCaseTargetBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CoachMark.CoachCase>>
		{
			[DebuggerNonUserCode]
			internal CoachCaseTargetBinder()
			{
			}

			public override JsonParseUtil.JsonParser<CoachMark.CoachCase> Invoke(string targetType)
			{
				return JsonParseUtil.jparser.Bind<string, CoachMark.CoachCase>(JsonParseUtil.atAs<string>("Target", new CoachMark.TargetTokenText()), new CoachMark.CoachCaseTextBinder(targetType));
			}
		}

		/// <summary>
		/// Same token-to-text rule as JTokenValueString.
		/// </summary>
		[Serializable]
		internal sealed class JTokenKeyString : FSharpFunc<JToken, string>
		{
			[DebuggerNonUserCode]
			internal JTokenKeyString()
			{
			}

			public override string Invoke(JToken value)
			{
				object obj = (object)value;
				if (obj != null)
				{
					IFormattable formattable = obj as IFormattable;
					IFormattable formattable1;
					if (formattable != null)
					{
						formattable1 = formattable;
						return formattable1.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						object obj1 = obj;
						return obj1.ToString();
					}
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Final step of the keyed parser: pairs the key captured earlier with the parsed case
		/// array.
		/// </summary>
		[Serializable]
		internal sealed class CaseListPairing : FSharpFunc<CoachMark.CoachCase[], JsonParseUtil.JsonParser<Tuple<string, CoachMark.CoachCase[]>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string key;

			[DebuggerNonUserCode]
			internal CaseListPairing(string key)
			{
				this.key = key;
			}

			public override JsonParseUtil.JsonParser<Tuple<string, CoachMark.CoachCase[]>> Invoke(CoachMark.CoachCase[] cases)
			{
				return JsonParseUtil.jparser.Return<Tuple<string, CoachMark.CoachCase[]>>(new Tuple<string, CoachMark.CoachCase[]>(this.key, cases));
			}
		}

		/// <summary>
		/// Given a key that has already been read, parses the "Cases" property as an array, each
		/// element with caseParser, and yields (key, cases). An empty array yields the key with
		/// zero cases, which a CoachMarkVM treats as nothing to show.
		/// </summary>
		[Serializable]
		internal sealed class CasesByKeyParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, CoachMark.CoachCase[]>>>
		{
			[DebuggerNonUserCode]
			internal CasesByKeyParser()
			{
			}

			public override JsonParseUtil.JsonParser<Tuple<string, CoachMark.CoachCase[]>> Invoke(string key)
			{
				return JsonParseUtil.jparser.Bind<CoachMark.CoachCase[], Tuple<string, CoachMark.CoachCase[]>>(JsonParseUtil.parseAt<CoachMark.CoachCase[]>("Cases", JsonParseUtil.arrayAs<CoachMark.CoachCase>(CoachMark.caseParser)), new CoachMark.CaseListPairing(key));
			}
		}

		/// <summary>
		/// View model for one key's hint set. It holds the cases, whether the set is finished, and
		/// the login manager used for HaveToShow's user check. It posts view messages with itself
		/// as sender.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class CoachMarkVM : ViewModelBase
		{
			internal string key;

			internal CoachMark.CoachCase[] coachCases;

			internal FSharpFunc<ViewMessage, Unit> postVMsg;

			internal CommonServices.ILoginMgr _lMgr;

			internal bool _containsCase;

			internal bool _isFin;

			/// <summary>
			/// Set to 1 as the constructor's last step. Every public member calls FailInit while it
			/// is below 1, which catches use of the object from within its own construction.
			/// </summary>
			internal int initStage;

			/// <summary>The hints of one screen; isFin tells that they were seen already.</summary>
			public CoachMarkVM(string key, CoachMark.CoachCase[] coachCases, bool isFin)
			{
				this.key = key;
				this.coachCases = coachCases;
				this.postVMsg = new CoachMark.VmMessagePoster(this);
				// Resolved once here and kept for HaveToShow's check of the current user.
				this._lMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
				// A null case array throws here on Length, so callers pass an empty array when
				// there are no cases, as CoachMarkMgr does.
				this._containsCase = coachCases.Length > 0;
				this._isFin = isFin;
				this.initStage = 1;
			}

			public CoachMark.CoachCase[] Cases
			{
				get
				{
					if (this.initStage < 1)
					{
						LanguagePrimitives.IntrinsicFunctions.FailInit();
					}
					return this.coachCases;
				}
			}
			/// <summary>
			/// Checks initialization, then marks the key finished both on this object and in the
			/// persisted history.
			/// </summary>
			public void SetAsFin()
			{
				if (this.initStage < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this.setAsFin();
			}

			/// <summary>
			/// &amp;&amp; binds tighter than ||, so the set is hidden when a login is required and
			/// the current user is not an AccUser, or when there are no cases. Otherwise it shows
			/// until marked finished. For example, needToLogin false, two cases and _isFin false
			/// give true; after SetAsFin the same call gives false.
			/// </summary>
			public bool HaveToShow(bool needToLogin)
			{
				CoachMark.CoachMarkVM _obj = this;
				if (_obj.initStage < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				if (needToLogin && !(this._lMgr.CurrentUser is User.AccUser) || _obj.Cases.Length == 0)
				{
					return false;
				}
				return !this._isFin;
			}

			/// <summary>
			/// Only posts the close message; it does not mark the set finished.
			/// </summary>
			public void FinishToShow()
			{
				if (this.initStage < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this.postVMsg.Invoke(ViewMessage.VMCloseCoachMark);
			}

			/// <summary>
			/// Sets the flag first, then blocks on Result until the registered history manager task
			/// completes. A faulted task throws AggregateException. It stores a new record that
			/// keeps finWalkThrough and finDerivTab and puts this key at the head of finCoachMarks.
			/// Calling it twice lists the key twice, which the Exists check in BuildCoachMarkEntry
			/// reads the same as once.
			/// </summary>
			internal void setAsFin()
			{
				this._isFin = true;
				OnceExecHistory.IOnceExecHistoryMgr result = ((Task<OnceExecHistory.IOnceExecHistoryMgr>)MELSALIN.Services.resolveByType(typeof(Task<OnceExecHistory.IOnceExecHistoryMgr>))).Result;
				OnceExecHistory.IOnceExecHistoryMgr _iOnceExecHistoryMgr = result;
				OnceExecHistory.OnceExecRecord data = result.Data;
				_iOnceExecHistoryMgr.Update(new OnceExecHistory.OnceExecRecord(data.finWalkThrough, data.finDerivTab, FSharpList<string>.Cons(this.key, result.Data.finCoachMarks)));
			}
		}

		/// <summary>
		/// Adapts GlobalDef.postVMsg to an F# function with a fixed sender; returning null is F#'s
		/// unit value.
		/// </summary>
		[Serializable]
		internal sealed class VmMessagePoster : FSharpFunc<ViewMessage, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CoachMark.CoachMarkVM sender;

			[DebuggerNonUserCode]
			internal VmMessagePoster(CoachMark.CoachMarkVM sender)
			{
				this.sender = sender;
			}

			public override Unit Invoke(ViewMessage vMsg)
			{
				GlobalDef.postVMsg<CoachMark.CoachMarkVM, ViewMessage>(this.sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// Caches one CoachMarkVM per converted key in an immutable F# map. On each miss the field
		/// is replaced with a map that includes the new entry.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class CoachMarkMgr : CoachMark.ICoachMarkMgr
		{
			internal FSharpMap<string, CoachMark.CoachMarkVM> _coachVmMap;

			/// <summary>
			/// Starts with no hint set; each screen's set is made on its first lookup.
			/// </summary>
			public CoachMarkMgr()
			{
				this._coachVmMap = MapModule.Empty<string, CoachMark.CoachMarkVM>();
			}

			CoachMark.CoachMarkVM CoachMark.ICoachMarkMgr.GetCoachMarkVM(string key)
			{
				CoachMark.CoachMarkMgr _obj = this;
				return _obj.getCoachMarkVM(key);
			}

			/// <summary>
			/// The incoming key first passes through Environment.coachMarkVMParam.keyConverter, and
			/// the converted value serves both as the map key and as the VM's key, so setAsFin
			/// records the converted name. On a miss it stores a VM with no cases and isFin true,
			/// for which HaveToShow returns false. Later lookups of the same key return that same
			/// instance.
			/// </summary>
			internal CoachMark.CoachMarkVM getCoachMarkVM(string key)
			{
				string mapKey = Environment.coachMarkVMParam.keyConverter.Invoke(key);
				if (!this._coachVmMap.ContainsKey(mapKey))
				{
					CoachMark.CoachMarkVM coachMarkVM = new CoachMark.CoachMarkVM(mapKey, new CoachMark.CoachCase[0], true);
					this._coachVmMap = this._coachVmMap.Add(mapKey, coachMarkVM);
					return coachMarkVM;
				}
				else
				{
					return this._coachVmMap[mapKey];
				}
			}
		}

		/// <summary>
		/// Ordinal match against the captured key, used as the Exists predicate over finCoachMarks.
		/// </summary>
		[Serializable]
		internal sealed class StringEqualsPredicate : FSharpFunc<string, bool>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string key;

			[DebuggerNonUserCode]
			internal StringEqualsPredicate(string key)
			{
				this.key = key;
			}

			public override bool Invoke(string x)
			{
				return string.Equals(x, this.key);
			}
		}

		/// <summary>
		/// Completes the async by handing the resolved manager to the success continuation.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrSuccessContinuation : FSharpFunc<AsyncActivation<CoachMark.ICoachMarkMgr>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CoachMark.ICoachMarkMgr mgr;

			[DebuggerNonUserCode]
			internal CoachMgrSuccessContinuation(CoachMark.ICoachMarkMgr mgr)
			{
				this.mgr = mgr;
			}

			public override AsyncReturn Invoke(AsyncActivation<CoachMark.ICoachMarkMgr> ctxt)
			{
				return ctxt.OnSuccess(this.mgr);
			}
		}

		/// <summary>
		/// Binder after the task is awaited: wraps the manager in an async that returns it
		/// unchanged.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrWrapAsync : FSharpFunc<CoachMark.ICoachMarkMgr, FSharpAsync<CoachMark.ICoachMarkMgr>>
		{
			[DebuggerNonUserCode]
			internal CoachMgrWrapAsync()
			{
			}

			public override FSharpAsync<CoachMark.ICoachMarkMgr> Invoke(CoachMark.ICoachMarkMgr mgr)
			{
				return AsyncPrimitives.MakeAsync<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrSuccessContinuation(mgr));
			}
		}

		/// <summary>
		/// Runs computation and then passes its result to binder within the same async context, so
		/// errors and cancellation travel through ctxt.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrBindAsync : FSharpFunc<AsyncActivation<CoachMark.ICoachMarkMgr>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<CoachMark.ICoachMarkMgr> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<CoachMark.ICoachMarkMgr, FSharpAsync<CoachMark.ICoachMarkMgr>> binder;

			[DebuggerNonUserCode]
			internal CoachMgrBindAsync(FSharpAsync<CoachMark.ICoachMarkMgr> computation, FSharpFunc<CoachMark.ICoachMarkMgr, FSharpAsync<CoachMark.ICoachMarkMgr>> binder)
			{
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<CoachMark.ICoachMarkMgr> ctxt)
			{
				return AsyncPrimitives.Bind<CoachMark.ICoachMarkMgr, CoachMark.ICoachMarkMgr>(ctxt, this.computation, this.binder);
			}
		}

		/// <summary>
		/// Looks up the registered Task of ICoachMarkMgr, awaits it without blocking a thread, and
		/// returns its manager. Because this runs inside the delayed computation, a failing lookup,
		/// cast or task reaches the TryWith set up by CoachMgrDelayedResolve.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrResolveAsync : FSharpFunc<Unit, FSharpAsync<CoachMark.ICoachMarkMgr>>
		{
			[DebuggerNonUserCode]
			internal CoachMgrResolveAsync()
			{
			}

			public override FSharpAsync<CoachMark.ICoachMarkMgr> Invoke(Unit unitVar)
			{
				FSharpAsync<CoachMark.ICoachMarkMgr> fSharpAsync = FSharpAsync.AwaitTask<CoachMark.ICoachMarkMgr>((Task<CoachMark.ICoachMarkMgr>)MELSALIN.Services.resolveByType(typeof(Task<CoachMark.ICoachMarkMgr>)));
				return AsyncPrimitives.MakeAsync<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrBindAsync(fSharpAsync, new CoachMark.CoachMgrWrapAsync()));
			}
		}

		/// <summary>
		/// Claims every exception by returning Some. HandleServicesNotFound then either builds the
		/// retry or rethrows, and a rethrown error ends the async with that error.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<CoachMark.ICoachMarkMgr>>>
		{
			[DebuggerNonUserCode]
			internal CoachMgrExceptionHandler()
			{
			}

			public override FSharpOption<FSharpAsync<CoachMark.ICoachMarkMgr>> Invoke(Exception error)
			{
				return FSharpOption<FSharpAsync<CoachMark.ICoachMarkMgr>>.Some(CoachMark.HandleServicesNotFound(error));
			}
		}

		/// <summary>
		/// Wraps the resolve computation so that any exception it raises goes to
		/// CoachMgrExceptionHandler.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrTryWithAsync : FSharpFunc<AsyncActivation<CoachMark.ICoachMarkMgr>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<CoachMark.ICoachMarkMgr> computation;

			[DebuggerNonUserCode]
			internal CoachMgrTryWithAsync(FSharpAsync<CoachMark.ICoachMarkMgr> computation)
			{
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<CoachMark.ICoachMarkMgr> ctxt)
			{
				return AsyncPrimitives.TryWith<CoachMark.ICoachMarkMgr>(ctxt, this.computation, new CoachMark.CoachMgrExceptionHandler());
			}
		}

		/// <summary>
		/// Body delayed by tryResolve. It builds a fresh delayed resolve and the try/with around it
		/// each time the async starts, so every retry looks the service up again.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrDelayedResolve : FSharpFunc<Unit, FSharpAsync<CoachMark.ICoachMarkMgr>>
		{
			[DebuggerNonUserCode]
			internal CoachMgrDelayedResolve()
			{
			}

			public override FSharpAsync<CoachMark.ICoachMarkMgr> Invoke(Unit unitVar)
			{
				FSharpAsync<CoachMark.ICoachMarkMgr> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrResolveAsync());
				return AsyncPrimitives.MakeAsync<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMgrTryWithAsync(fSharpAsync));
			}
		}

		/// <summary>
		/// Continuation after the 100 ms sleep: starts a whole new tryResolve, so the retry is
		/// again guarded by the same handler.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrResolveThunk : FSharpFunc<Unit, FSharpAsync<CoachMark.ICoachMarkMgr>>
		{
			[DebuggerNonUserCode]
			internal CoachMgrResolveThunk()
			{
			}

			public override FSharpAsync<CoachMark.ICoachMarkMgr> Invoke(Unit unitVar)
			{
				return CoachMark.tryResolve();
			}
		}

		/// <summary>
		/// Runs the sleep computation and then the retry binder, in that order, within the caller's
		/// async context.
		/// </summary>
		[Serializable]
		internal sealed class CoachMgrRetryAsync : FSharpFunc<AsyncActivation<CoachMark.ICoachMarkMgr>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<CoachMark.ICoachMarkMgr>> binder;

			[DebuggerNonUserCode]
			internal CoachMgrRetryAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<CoachMark.ICoachMarkMgr>> binder)
			{
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<CoachMark.ICoachMarkMgr> ctxt)
			{
				return AsyncPrimitives.Bind<CoachMark.ICoachMarkMgr, Unit>(ctxt, this.computation, this.binder);
			}
		}

		/// <summary>
		/// Connects one hint set to a screen. The flag says whether an account login is needed
		/// before the set may show.
		/// </summary>
		/// <summary>The screens that have a hint set; the name is the set's key.</summary>
		public enum CoachMarkPageType
		{
			/// <summary>
			/// Member names serve as keys: CoachMarkNavigater passes pageType.ToString(), such as
			/// "SymbolDetail", to GetCoachMarkVM. Renaming a member therefore changes both the key
			/// looked up and the name recorded as finished.
			/// </summary>
			SheetList,
			SymbolSearch,
			SymbolDetail,
			PositionList,
			Home,
			Index
		}

		/// <summary>
		/// Drives one screen's hint set: decides whether to show or close it and posts the matching
		/// view messages.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class CoachMarkNavigater
		{
			internal FSharpFunc<ViewMessage, Unit> postViewMessage;

			/// <summary>
			/// Starts false in the constructor, which lets HaveToShow skip the account-user check.
			/// </summary>
			internal bool needToLogin;

			internal CoachMark.CoachMarkVM coachMarkVM;

			/// <summary>
			/// The hint set of one screen, looked up in the registered coach mark manager under the
			/// page type's name; its messages are posted with that set as sender.
			/// </summary>
			public CoachMarkNavigater(CoachMark.CoachMarkPageType pageType)
			{
				this.needToLogin = false;
				// Blocks on Result until the registered manager task completes, and a faulted task
				// throws AggregateException here. The set looked up is fixed for this navigator's
				// lifetime.
				this.coachMarkVM = ((Task<CoachMark.ICoachMarkMgr>)MELSALIN.Services.resolveByType(typeof(Task<CoachMark.ICoachMarkMgr>))).Result.GetCoachMarkVM(pageType.ToString());
				this.postViewMessage = new CoachMark.VmMessagePoster(this.coachMarkVM);
			}

			/// <summary>
			/// Each get returns a new F# function bound to this navigator; invoking it runs
			/// showIfNeedBe.
			/// </summary>
			public FSharpFunc<Unit, Unit> ShowIfNeedBe
			{
				get { return new CoachMark.ShowIfNeedBeInvoker(this); }
			}

			/// <summary>
			/// Each get returns a new F# function bound to this navigator; invoking it runs
			/// closeIfNeedBe.
			/// </summary>
			public FSharpFunc<Unit, Unit> CloseIfNeedBe
			{
				get { return new CoachMark.CloseIfNeedBeInvoker(this); }
			}

			/// <summary>
			/// Marks the set finished before posting the show message, so a second call sees
			/// HaveToShow false and posts nothing. Each show carries a new BottomOverwrapVM.
			/// </summary>
			internal void showIfNeedBe()
			{
				if (this.coachMarkVM.HaveToShow(this.needToLogin))
				{
					this.coachMarkVM.SetAsFin();
					this.postViewMessage.Invoke(ViewMessage.NewVMShowCoachMark(this.coachMarkVM, new BottomOverwrapVM()));
				}
			}

			/// <summary>
			/// Posts the close message only while HaveToShow is true. Once showIfNeedBe has marked
			/// this set finished, HaveToShow is false, so this then posts nothing.
			/// </summary>
			internal void closeIfNeedBe()
			{
				if (this.coachMarkVM.HaveToShow(this.needToLogin))
				{
					this.postViewMessage.Invoke(ViewMessage.VMCloseCoachMark);
				}
			}
		}

		/// <summary>
		/// Unit-to-unit F# function around showIfNeedBe; the null it returns is F#'s unit.
		/// </summary>
		[Serializable]
		internal sealed class ShowIfNeedBeInvoker : FSharpFunc<Unit, Unit>
		{
			public CoachMark.CoachMarkNavigater navigater;

			internal ShowIfNeedBeInvoker(CoachMark.CoachMarkNavigater navigater)
			{
			    this.navigater = navigater;
			}

			public override Unit Invoke(Unit a)
			{
				this.navigater.showIfNeedBe();
				return null;
			}
		}

		/// <summary>
		/// Unit-to-unit F# function around closeIfNeedBe; the null it returns is F#'s unit.
		/// </summary>
		[Serializable]
		internal sealed class CloseIfNeedBeInvoker : FSharpFunc<Unit, Unit>
		{
			public CoachMark.CoachMarkNavigater navigater;

			internal CloseIfNeedBeInvoker(CoachMark.CoachMarkNavigater navigater)
			{
			    this.navigater = navigater;
			}

			public override Unit Invoke(Unit a)
			{
				this.navigater.closeIfNeedBe();
				return null;
			}
		}

		/// <summary>
		/// Lookup of a hint set by key, reached through a registered Task of this interface.
		/// CoachMarkMgr implements it by converting the key and caching one VM per converted key.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public interface ICoachMarkMgr
		{
			CoachMark.CoachMarkVM GetCoachMarkVM(string p0);
		}
	}
}
