/*
 * Defines three immutable one-bool messages and three view models that fetch data from the server
 * and expose it to bound pages. EvtAppsFlyerAccountOpening, HiddenMessage and VisibleMessage each
 * wrap a single flag, and their equality, ordering and hashing depend only on that flag.
 * AppsFlyerVM requests "GetAFSendTarget", stores the parsed deposit and contract targets in
 * Environment, and raises AppsFlyerEvt with each target gated by the matching first-send user
 * setting. Its two setters clear those settings through the shared setting manager.
 * AccountCommissionSettingVM loads commission courses asynchronously and renders the rows back to
 * JSON. AccountCommissionVM splits the "GetAccountCommission" reply into a course list and a
 * campaign list.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
	/// <summary>
	/// Immutable wrapper around one flag, marked as an F# record, so equality, comparison and
	/// hashing look only at isHome.
	/// </summary>
	[Serializable()]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class EvtAppsFlyerAccountOpening : System.IEquatable<EvtAppsFlyerAccountOpening>, System.Collections.IStructuralEquatable, System.IComparable<EvtAppsFlyerAccountOpening>, System.IComparable, System.Collections.IStructuralComparable
	{
		/// 口座開設完了時に送信する対象の引数
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly bool isHome;
		/// <summary>
		/// Read-only view of isHome; the mapping index 0 marks it as the record's first and only
		/// field.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public bool Home
		{
			[DebuggerHidden()]
			get
			{
				return this.isHome;
			}
		}

		public EvtAppsFlyerAccountOpening(bool home)
		{
			this.isHome = home;
		}
		public override string ToString()
		{
			// Formats through F# printf "%+A", which prints the record together with its field
			// name.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EvtAppsFlyerAccountOpening, string>>(new PrintfFormat<FSharpFunc<EvtAppsFlyerAccountOpening, string>, Unit, string, string, EvtAppsFlyerAccountOpening>("%+A")).Invoke(this);
		}
		/// <summary>
		/// Null orders before any instance, and flags compare as 0/1, so false sorts before true;
		/// e.g. this false and obj true gives 0 &lt; 1, so -1.
		/// </summary>
		public int CompareTo(EvtAppsFlyerAccountOpening obj)
		{
			if ((object)this == null)
			{
				if (obj == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (obj == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isHome;
					bool y = obj.isHome;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// A direct cast: an argument of another type throws InvalidCastException, while null casts
		/// to null and yields 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((EvtAppsFlyerAccountOpening)obj);
		}

		/// <summary>
		/// The comparer argument is never consulted, so this gives the same order as the typed
		/// CompareTo.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			var tupledArg = (EvtAppsFlyerAccountOpening)obj;
			if ((object)this == null)
			{
				if ((object)tupledArg == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if ((object)tupledArg == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isHome;
					bool y = tupledArg.isHome;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}
		/// <summary>
		/// comp is ignored and num starts at 0, so both shift terms add nothing: the hash is
		/// -1640531527 for false and -1640531526 for true.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return 0;
			}
			else
			{
				int num = 0;
				num = -1640531527 + (this.isHome ? 1 : 0) + ((num << 6) + (num >> 2));
				return num;
			}
		}

		/// <summary>
		/// Routes through the structural overload with F#'s generic comparer, so both hash paths
		/// return the same value.
		/// </summary>
		public override sealed int GetHashCode()
		{
			return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		/// <summary>
		/// Any object that is not this type compares unequal; otherwise only the flags are
		/// compared.
		/// </summary>
		public bool Equals(object obj, IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj is EvtAppsFlyerAccountOpening)
			{
				EvtAppsFlyerAccountOpening x = (EvtAppsFlyerAccountOpening)obj;
				return this.isHome == x.isHome;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// A null argument gives false; two instances are equal exactly when their flags match.
		/// </summary>
		public bool Equals(EvtAppsFlyerAccountOpening obj)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj != null)
			{
				EvtAppsFlyerAccountOpening y = (EvtAppsFlyerAccountOpening)obj;
				return this.isHome == y.isHome;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Uses "as", so null or another type returns false instead of throwing, unlike
		/// CompareTo(object).
		/// </summary>
		public override sealed bool Equals(object obj)
		{
			var tupledArg = obj as EvtAppsFlyerAccountOpening;
			if (tupledArg != null)
			{
				return this.Equals(tupledArg);
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// KV view model bound to the "GetAFSendTarget" API name passed to the base; it reports which
	/// AppsFlyer sends are due.
	/// </summary>
	[Serializable()]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class AppsFlyerVM : KVVM
	{
		/// <summary>
		/// Reference cell holding this instance, filled in the constructor; SendRequest reaches
		/// Request through it.
		/// </summary>
		internal FSharpRef<AppsFlyerVM> @this;

		/// <summary>
		/// Event source behind AppsFlyerEvt; convF triggers it once per handled reply.
		/// </summary>
		internal FSharpEvent<EvtAppsFlyerAPI> evtAppsFlyerLog;

		/// <summary>
		/// Resolved from the service locator at construction; both reads and writes of UserSetting
		/// go through it.
		/// </summary>
		internal Setting.ISettingMgr setMgr;

		/// <summary>
		/// The pages that show it subscribe to AppsFlyerEvt when bound (the fields were never set).
		/// </summary>
		public AppsFlyerVM() : base("GetAFSendTarget")
		{
			this.@this = new FSharpRef<AppsFlyerVM>(this);
			this.evtAppsFlyerLog = new FSharpEvent<EvtAppsFlyerAPI>();
			this.setMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
			// Reads "NyukinFlg" as a bool and binds it with ReadFlagPair into the Tuple<bool,
			// bool> that convF splits into the deposit and contract targets.
			this.AppsFlyerParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<bool>("NyukinFlg", new Trading.Orders.FlagParsers.JTokenToBool()), new Trading.Orders.FlagParsers.ReadFlagPair());
		}

		public override bool HaveToLogin()
		{
			return true;
		}

		/// <summary>
		/// Public entry point that sends one request without polling.
		/// </summary>
		public void CallAPI()
		{
			this.SendRequest();
		}

		public void SetAFFirstSendNyukin()
		{
			this.setAFFirstSendNyukin();
		}

		public void SetAFFirstSendYakujo()
		{
			this.setAFFirstSendYakujo();
		}

		/// <summary>
		/// Handlers are added to and removed from the Publish side of evtAppsFlyerLog, so they
		/// receive every value convF triggers.
		/// </summary>
		public event FSharpHandler<EvtAppsFlyerAPI> AppsFlyerEvt
		{
			add
			{
				((IDelegateEvent<FSharpHandler<EvtAppsFlyerAPI>>)this.evtAppsFlyerLog.Publish).AddHandler(value);
			}
			remove
			{
				((IDelegateEvent<FSharpHandler<EvtAppsFlyerAPI>>)this.evtAppsFlyerLog.Publish).RemoveHandler(value);
			}
		}

		/// <summary>
		/// Assigned in the constructor and read only by convF.
		/// </summary>
		internal JsonParseUtil.JsonParser<Tuple<bool, bool>> AppsFlyerParser;

		/// <summary>
		/// Handles the reply. An empty ResultList skips parsing and keeps whatever targets
		/// Environment already holds, but the event still fires.
		/// </summary>
		internal void convF(JToken jt)
		{
			JObject jt2 = (JObject)jt;
			if (jt2["ResultList"].HasValues)
			{
				var tplp = this.AppsFlyerParser;
				var t = JsonParseUtil.parse(tplp, jt2["ResultList"]);
				var _nyu = t.Item1;
				var _yak = t.Item2;
				// Writing to Environment keeps the targets available beyond this view model's
				// lifetime.
				Environment.AFSendTargetNyukin = _nyu;
				Environment.AFSendTargetYakujo = _yak;
			}
			// Each flag is true only when both the user's first-send setting and the target are
			// true; e.g. setting true with target true sends true, but once setAFFirstSendNyukin
			// has cleared the setting, the deposit flag stays false whatever the target.
			this.evtAppsFlyerLog.Trigger(
										new EvtAppsFlyerAPI(
														(setMgr.UserSetting.aFFirstSendNyukin ? Environment.AFSendTargetNyukin : false),
														(setMgr.UserSetting.aFFirstSendYakujo ? Environment.AFSendTargetYakujo : false)
								   ));
		}

		/// <summary>
		/// Rebuilds UserSetting by copying every current field, with aFFirstSendNyukin (the
		/// second-to-last argument) set to false, and saves it under the single key
		/// "AFFirstSendNyukin". The argument order must follow the UserSetting constructor.
		/// </summary>
		internal void setAFFirstSendNyukin()
		{
			Setting.ISettingMgr arg00 = this.setMgr;
			FSharpList<string> arg10 = FSharpList<string>.Cons("AFFirstSendNyukin", FSharpList<string>.Empty);
			Setting.UserSetting arg20;
			{
				Setting.UserSetting u = this.setMgr.UserSetting;
				Setting.UserSetting us = new Setting.UserSetting(u.pollingInterval, u.quickMenu, u.tradePassOpt, u.passSaveMode, u.omitConfirm, u.genAccT, u.sinyouAccT, u.seidoIppan, u.delivTOpt, u.closePosT, u.symbolListSyncOpt, u.closePosTFX, u.closePosTCFD, u.slippageFX, u.slippageCFD, u.defMarginTradeT, u.fstTLoginAfterVSChange, false, u.aFFirstSendYakujo);
				arg20 = us;
			}
			arg00.UpdUserSetting(arg10, arg20);
		}

		/// <summary>
		/// Same rebuild as setAFFirstSendNyukin, but the last argument, aFFirstSendYakujo, becomes
		/// false and the key is "AFFirstSendYakujo".
		/// </summary>
		internal void setAFFirstSendYakujo()
		{
			Setting.ISettingMgr arg00 = this.setMgr;
			FSharpList<string> arg10 = FSharpList<string>.Cons("AFFirstSendYakujo", FSharpList<string>.Empty);
			Setting.UserSetting arg20;
			{
				Setting.UserSetting u = this.setMgr.UserSetting;
				Setting.UserSetting us = new Setting.UserSetting(u.pollingInterval, u.quickMenu, u.tradePassOpt, u.passSaveMode, u.omitConfirm, u.genAccT, u.sinyouAccT, u.seidoIppan, u.delivTOpt, u.closePosT, u.symbolListSyncOpt, u.closePosTFX, u.closePosTCFD, u.slippageFX, u.slippageCFD, u.defMarginTradeT, u.fstTLoginAfterVSChange, u.aFFirstSendNyukin, false);
				arg20 = us;
			}
			arg00.UpdUserSetting(arg10, arg20);
		}

		internal void SendRequest()
		{
			// Sends an empty query with a token handler built over this view model, no polling and
			// no extra argument.
			this.@this.contents.Request(RestUtil.QueryParam.NewQ(""), new FlagParsers.ConvertTokenAction(this), PollingMode.NoPolling, null);
		}
	}

	[Serializable()]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public partial class CommissionCourceRowVM
	{
		/// <summary>
		/// Emitted as "CommissionTradeType" by courseToJson.
		/// </summary>
		internal int tradeType;

		internal string title;

		internal FSharpList<CourceItem> _courceItems;

		/// <summary>
		/// Maps each course item to a (string, int) pair, keeping list order.
		/// </summary>
		internal FSharpList<Tuple<string, int>> toSeleItem()
		{
			return ListModule.Map<CourceItem, Tuple<string, int>>(new CommissionClosures.CourseItemToTuple(), this._courceItems);
		}

		/// <summary>
		/// Its current Value is emitted as "CourseCode" by courseToJson.
		/// </summary>
		internal CommonUtil.Subject<int> _curValSub;

		internal int itemHeight;

		internal CommonUtil.Subject<int> _heightSub;
	}

	[Serializable()]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public partial class AccountCommissionSettingVM : Core.ViewModelBase
	{
		internal FSharpFunc<ViewMessage, Unit> postVMsg;

		/// <summary>
		/// Pairs of trade type and title, searched by getTitle.
		/// </summary>
		internal FSharpList<Tuple<int, string>> titleDic;

		/// <summary>
		/// Backing store for Items; getBody serializes its _items array.
		/// </summary>
		internal Items.ObservableItems<CommissionCourceRowVM> _items = new Model.Items.ObservableItems<CommissionCourceRowVM>();

		internal JsonParseUtil.JsonParser<Tuple<string, string, FSharpList<CourceItem>>> comListParser;

		/// <summary>
		/// Reloads the full course list every time the view model is activated.
		/// </summary>
		public override void OnActivate()
		{
			this.getReqAll();
		}

		public Items.ObservableItems<CommissionCourceRowVM> Items
		{
			get
			{
				return this._items;
			}
		}

		/// <summary>
		/// A new command object is built on every read of this property.
		/// </summary>
		public ICommand SendCmd
		{
			get
			{
				return Core.VmUtil.toEverCmd(new CommissionClosures.RefreshRequest(this));
			}
		}

		/// <summary>
		/// Returns the title of the first entry whose closure matches t, or "" when none matches.
		/// </summary>
		internal string getTitle(int t)
		{
			FSharpOption<Tuple<int, string>> a = ListModule.TryFind<Tuple<int, string>>(new CommissionClosures.MatchesTradeType(t), this.titleDic);
			if (a != null)
			{
				FSharpOption<Tuple<int, string>> b = a;
				return b.Value.Item2;
			}
			return "";
		}

		internal void getReq()
		{
			FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF = new CommissionClosures.HandleCourseListResponse(this);
			FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CommissionClosures.FetchAccountCommission(this, aF));
			// StartImmediate runs the async workflow on the calling thread until its first
			// asynchronous wait; null means the default cancellation token.
			FSharpAsync.StartImmediate(a, null);
		}

		/// <summary>
		/// Same start pattern as getReq, but with the full-list fetch and its own loader closure.
		/// </summary>
		internal void getReqAll()
		{
			FSharpFunc<Tuple<string, string, FSharpList<CourceItem>>, Unit> aF = new CommissionClosures.LoadCommissionCourses(this);
			FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CommissionClosures.FetchCommissionCourseList(this, aF));
			FSharpAsync.StartImmediate(a, null);
		}

		internal JsonRenderUtil.JRVal courseToJson(CommissionCourceRowVM item)
		{
			// For example, tradeType 1 with current value 3 renders
			// {"CommissionTradeType":1,"CourseCode":3}.
			return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("CommissionTradeType", JsonRenderUtil.JRVal.NewJRInt(item.tradeType)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("CourseCode", JsonRenderUtil.JRVal.NewJRInt(item._curValSub.Value)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
		}

		internal JsonRenderUtil.JRVal getBody()
		{
			// Wraps every row, in _items order, as {"TypeCourseList":[...]}; with no rows the
			// array is empty.
			return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("TypeCourseList", JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<CommissionCourceRowVM, JsonRenderUtil.JRVal>(new CommissionClosures.RowToJson(this), ArrayModule.ToList<CommissionCourceRowVM>(this._items._items)))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty));
		}

		internal void setReq()
		{
			// Runs the save workflow started immediately on the calling thread, like getReq.
			FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CommissionClosures.SaveCommissionSettings(this));
			FSharpAsync.StartImmediate(a, null);
		}
	}

	/// <summary>
	/// List KV view model for "GetAccountCommission"; the base map declares ResultList and
	/// CampaignList as list keys, each with no sub-keys.
	/// </summary>
	[Serializable()]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class AccountCommissionVM : ListKVVM
	{
		/// <summary>
		/// Self reference used by convF and SendRequest to call base members.
		/// </summary>
		internal FSharpRef<AccountCommissionVM> @this;

		/// <summary>
		/// Courses copied out of ResultList on each reply.
		/// </summary>
		internal Items.ObservableItems<KVOwner> _commissionCourseItems = new Items.ObservableItems<KVOwner>();

		/// <summary>
		/// Campaigns copied out of CampaignList on each reply.
		/// </summary>
		internal Items.ObservableItems<KVOwner> _campaignItems = new Items.ObservableItems<KVOwner>();

		/// <summary>The account's courses (ResultList) and campaigns (CampaignList) of GetAccountCommission's reply.</summary>
		public AccountCommissionVM() : base("GetAccountCommission", MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()), new Tuple<string, System.Collections.Generic.IEnumerable<string>>("CampaignList", SeqModule.Empty<string>()) }))
		{
			this.@this = new FSharpRef<AccountCommissionVM>(this);
		}

		/// <summary>
		/// Re-requests the data every time the view model is activated.
		/// </summary>
		public override void OnActivate()
		{
			this.SendRequest();
		}

		public Items.ObservableItems<KVOwner> CommissionCourseItems
		{
			get
			{
				return this._commissionCourseItems;
			}
		}

		public Items.ObservableItems<KVOwner> CampaignItems
		{
			get
			{
				return this._campaignItems;
			}
		}

		internal void convF(JToken jt)
		{
			// SetKVList must run first; the lists read below come from what it stores.
			this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
			Items.ObservableItems<KVOwner> a = this._commissionCourseItems;
			ObservableCollection<KVOwner> arg00 = this.@this.contents.GetResultListByKey("ResultList");
			// Replaces the array wholesale, then raises the change event so bound views reload.
			a._items = SeqModule.ToArray<KVOwner>(arg00);
			a._itemsChgdEvt.Trigger(null);
			Items.ObservableItems<KVOwner> b = this._campaignItems;
			// Same replace-then-notify step for CampaignList.
			ObservableCollection<KVOwner> arg2 = this.@this.contents.GetResultListByKey("CampaignList");
			b._items = SeqModule.ToArray<KVOwner>(arg2);
			b._itemsChgdEvt.Trigger(null);
		}

		internal void SendRequest()
		{
			// Empty query, a handler that forwards to convF, and no polling.
			this.@this.contents.Request(RestUtil.QueryParam.NewQ(""), new CommissionClosures.ForwardConvF(this), PollingMode.NoPolling, null);
		}
	}

	//2016.08.29 新しいMessageの作成
	[Serializable()]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class HiddenMessage : System.IEquatable<HiddenMessage>, System.Collections.IStructuralEquatable, System.IComparable<HiddenMessage>, System.IComparable, System.Collections.IStructuralComparable
	{
		/// 口座開設中かどうかの旨を
		/// ライフサイクルハンドラから送るためだけに作成
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly bool isHidden;
		/// <summary>
		/// Single-flag message type following the same pattern as EvtAppsFlyerAccountOpening; only
		/// isHidden takes part in equality, ordering and hashing.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public bool Hidden
		{
			[DebuggerHidden()]
			get
			{
				return this.isHidden;
			}
		}

		public HiddenMessage(bool hidden)
		{
			this.isHidden = hidden;
		}
		public override string ToString()
		{
			// Prints the record with its field name through "%+A".
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<HiddenMessage, string>>(new PrintfFormat<FSharpFunc<HiddenMessage, string>, Unit, string, string, HiddenMessage>("%+A")).Invoke(this);
		}
		/// <summary>
		/// Null sorts first, then false before true; e.g. true against false gives 1.
		/// </summary>
		public int CompareTo(HiddenMessage obj)
		{
			if ((object)this == null)
			{
				if (obj == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (obj == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isHidden;
					bool y = obj.isHidden;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// Throws InvalidCastException for an argument of another type.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((HiddenMessage)obj);
		}

		/// <summary>
		/// The comparer is unused; the ordering matches the typed overload.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			var tupledArg = (HiddenMessage)obj;
			if ((object)this == null)
			{
				if ((object)tupledArg == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if ((object)tupledArg == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isHidden;
					bool y = tupledArg.isHidden;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}
		/// <summary>
		/// Hash is -1640531527 for false and -1640531526 for true, because num is 0 before the
		/// shifts.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return 0;
			}
			else
			{
				int num = 0;
				num = -1640531527 + (this.isHidden ? 1 : 0) + ((num << 6) + (num >> 2));
				return num;
			}
		}

		public override sealed int GetHashCode()
		{
			return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		/// <summary>
		/// Other types are unequal; otherwise the flags decide.
		/// </summary>
		public bool Equals(object obj, IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj is HiddenMessage)
			{
				HiddenMessage x = (HiddenMessage)obj;
				return this.isHidden == x.isHidden;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// A null argument gives false.
		/// </summary>
		public bool Equals(HiddenMessage obj)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj != null)
			{
				HiddenMessage y = (HiddenMessage)obj;
				return this.isHidden == y.isHidden;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Non-matching types and null return false rather than throwing.
		/// </summary>
		public override sealed bool Equals(object obj)
		{
			var tupledArg = obj as HiddenMessage;
			if (tupledArg != null)
			{
				return this.Equals(tupledArg);
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Single-flag message, the counterpart of HiddenMessage, built the same way around isVisible.
	/// </summary>
	[Serializable()]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class VisibleMessage : System.IEquatable<VisibleMessage>, System.Collections.IStructuralEquatable, System.IComparable<VisibleMessage>, System.IComparable, System.Collections.IStructuralComparable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly bool isVisible;
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public bool Visible
		{
			[DebuggerHidden()]
			get
			{
				return this.isVisible;
			}
		}

		public VisibleMessage(bool visible)
		{
			this.isVisible = visible;
		}
		public override string ToString()
		{
			// Prints the record with its field name through "%+A".
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<VisibleMessage, string>>(new PrintfFormat<FSharpFunc<VisibleMessage, string>, Unit, string, string, VisibleMessage>("%+A")).Invoke(this);
		}
		/// <summary>
		/// Null sorts first, then false before true.
		/// </summary>
		public int CompareTo(VisibleMessage obj)
		{
			if ((object)this == null)
			{
				if (obj == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (obj == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isVisible;
					bool y = obj.isVisible;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// Direct cast; an argument of another type throws InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((VisibleMessage)obj);
		}

		public int CompareTo(object obj, IComparer comp)
		{
			var tupledArg = (VisibleMessage)obj;
			if ((object)this == null)
			{
				if ((object)tupledArg == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if ((object)tupledArg == null)
				{
					return 1;
				}
				else
				{
					bool x = this.isVisible;
					bool y = tupledArg.isVisible;
					if ((x ? 1 : 0) < (y ? 1 : 0))
					{
						return -1;
					}
					else if ((x ? 1 : 0) > (y ? 1 : 0))
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			}
		}
		/// <summary>
		/// Hash is -1640531527 for false and -1640531526 for true.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return 0;
			}
			else
			{
				int num = 0;
				num = -1640531527 + (this.isVisible ? 1 : 0) + ((num << 6) + (num >> 2));
				return num;
			}
		}

		public override sealed int GetHashCode()
		{
			return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		public bool Equals(object obj, IEqualityComparer comp)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj is VisibleMessage)
			{
				VisibleMessage x = (VisibleMessage)obj;
				return this.isVisible == x.isVisible;
			}
			else
			{
				return false;
			}
		}

		public bool Equals(VisibleMessage obj)
		{
			if ((object)this == null)
			{
				return (obj == null);
			}
			if (obj != null)
			{
				VisibleMessage y = (VisibleMessage)obj;
				return this.isVisible == y.isVisible;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Uses "as", so null or another type yields false.
		/// </summary>
		public override sealed bool Equals(object obj)
		{
			var tupledArg = obj as VisibleMessage;
			if (tupledArg != null)
			{
				return this.Equals(tupledArg);
			}
			else
			{
				return false;
			}
		}
	}
}
