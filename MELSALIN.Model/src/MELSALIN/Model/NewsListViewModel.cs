/*
 * Loads the news list from the "News" endpoint and fills ResultList and _newsList from each JSON
 * response in convF. Queries come from getQP, which picks one of two modes. When _take is nonzero,
 * getQPByTake builds pages that use _skip. Otherwise BuildQueryByDay builds whole-day requests
 * that use BeforeDay. Reload, OnActivate and onRefineClose reset the paging state before
 * requesting. convF then advances _skip and sets the empty-state flags from each response. The
 * category popup's result event feeds its search fields back into the next query.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
  [Serializable()]
  public class NewsListViewModel : ListKVVM, IDisposable
  {
    /// <summary>
    /// Sends view messages through GlobalDef.postVMsg with this view model as sender.
    /// </summary>
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    internal IRefineSaveMgr _reMgr;
    internal INewsRefineSaveControler _reCntl;
    internal FSharpRef<bool> _canUse;
    internal List<NewsItem> _newsList;
    internal NewsCategoryViewModel _newsCategoryVM;
    internal FSharpFunc<string, Unit> setOldestId;
    /// <summary>
    /// toProp returns the backing ref together with its setter, registered under the given property
    /// name; the same holds for the NothingVisible pair.
    /// </summary>
    internal FSharpRef<string> _oldestId;
    internal FSharpFunc<bool, Unit> setNothingVisible;
    internal FSharpRef<bool> _nothingVisible;
    internal FSharpRef<bool> _loading;
    internal JsonParseUtil.JsonParser<NewsItem> idParser;
    internal string _searchSymbol;
    internal string _searchCategories;
    internal string _searchTitle;
    internal bool _isNonReceive;
    /// <summary>
    /// Becomes BeforeDay in day mode. Zero leaves BeforeDay out, and Reload and onRefineClose set
    /// it back to 0.
    /// </summary>
    internal int _oldestDay;
    internal int _reqDayCount;
    internal int _maxDayCount;
    internal bool _withDetail;
    /// <summary>
    /// Paging offset for getQPByTake; convF advances it by _take after each successful response.
    /// </summary>
    internal int _skip;
    internal int _take;
    /// <summary>
    /// Set by convF when the last page came back shorter than _take.
    /// </summary>
    internal bool _changeDayFlg;
    internal NewsRefineItemSetting _refine;
    /// <summary>
    /// Subscription to the category popup's result event, released in Dispose.
    /// </summary>
    internal IDisposable resourceHandle;

    /// <summary>
    /// The news list, of one stock when symbolOpt gives its code. Pages of Environment.newsTake
    /// items when that is set, else whole days; the refine setting saved under the news list key
    /// applies, and a search from the category popup starts the list again.
    /// </summary>
    public NewsListViewModel(FSharpOption<string> symbolOpt)
      : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", new[] { "ID" }) }))
    {
      this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
      this._reMgr = (IRefineSaveMgr)MELSALIN.Services.resolveByType(typeof(IRefineSaveMgr));
      this._reCntl = NewsSettingControler.SaveDataControler;
      this._canUse = new FSharpRef<bool>(true);
      this._newsList = new List<NewsItem>();
      this._newsCategoryVM = new NewsCategoryViewModel();
      Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> oldestId = this.toProp("", "OldestId");
      this._oldestId = oldestId.Item1;
      this.setOldestId = oldestId.Item2;
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> nothing = this.toProp(false, "NothingVisible");
      this._nothingVisible = nothing.Item1;
      this.setNothingVisible = nothing.Item2;
      this._loading = new FSharpRef<bool>(false);
      this.idParser = Trading.Orders.NewsFunctions.NewsItemParser;
      // A None option arrives as null; the resulting empty symbol leaves Symbol out of the query.
      this._searchSymbol = symbolOpt == null ? "" : symbolOpt.Value;
      this._searchCategories = "";
      this._searchTitle = "";
      this._isNonReceive = true;
      this._reqDayCount = 1;
      this._maxDayCount = 7;
      this._withDetail = true;
      this._take = Environment.newsTake;
      // Loaded once here; onRefineClose writes it back under the same key.
      this._refine = this._reCntl.Get(this._reMgr, Environment.newsListSettingKey);
      // Copies the popup's symbol, title and categories, then restarts the list through
      // onRefineClose.
      this.resourceHandle = Microsoft.FSharp.Control.ObservableModule.Subscribe(FuncConvert.FromAction<CategoryExecuteResultMessage>(msg =>
      {
        this._searchSymbol = msg.searchSymbol;
        this._searchTitle = msg.searchTitle;
        this._searchCategories = msg.searchCategories;
        this.onRefineClose();
      }), this._newsCategoryVM._evtCategoryExecuteResult.Publish);
    }

    public override void Reload()
    {
      // Both lists are cleared before the request so the first page is not appended onto old
      // results.
      this._oldestDay = 0;
      this._skip = 0;
      this._newsList.Clear();
      this.ResultList.Clear();
      this.RequestNews(this.getQP<bool>(0, false));
    }

    public override void OnActivate()
    {
      // Fetches only while nothing has arrived yet: OldestId is still empty, and no response has
      // filled ResultList. Reactivating a filled list does not refetch.
      if (this._oldestId.contents == string.Empty && this._isNonReceive)
      {
        this._skip = 0;
        this.RequestNews(this.getQP<bool>(0, false));
      }
    }

    public ICommand ShowNextOldNews
    {
      get
      {
        return VmUtil.toEverCmd(FSharpFunc<Unit, Unit>.FromConverter(_ =>
        {
          // In day mode this asks for BeforeDay = _oldestDay + 1, e.g. 0 gives BeforeDay=1. In
          // paged mode getQP ignores both arguments, and the current _skip selects the next page.
          this.RequestNews(this.getQP<string>(this._oldestDay + 1, this.OldestId));
          return null;
        }));
      }
    }

    public void ToNewsDetail(string id)
    {
      // Linear scan that keeps the last index whose id matches. It stays -1 when nothing matches
      // or the list is empty (num3 = -1 skips the loop), and then no navigation happens.
      int num1 = -1;
      int num2 = 0;
      int num3 = this._newsList.Count - 1;
      if (num2 <= num3)
      {
        do
        {
          if (this._newsList[num2].id == id)
            num1 = num2;
          ++num2;
        }
        while (num2 != num3 + 1);
      }
      if (0 > num1 || num1 > this._newsList.Count - 1)
        return;
      this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush((ViewModelBase)new NewsDetailViewModel(num1, this._newsList)));
    }

    public void ToDetailCont(string id)
    {
      // Hands the whole loaded list to the container along with the chosen id.
      this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush((ViewModelBase)new NewsDetailContainerVM(id, this._newsList)));
    }

    public void ToDetailSingle(string id, FSharpOption<FSharpFunc<ViewMessage, Unit>> vmsg = null)
    {
      // Seq.find throws when no item has this id.
      NewsItem newsItem = SeqModule.Find<NewsItem>(FSharpFunc<NewsItem, bool>.FromConverter(item => item.id == id), (IEnumerable<NewsItem>)this._newsList);
      // Posts through the caller's vmsg when given, otherwise through this view model's own
      // postVMsg.
      Operators.DefaultArg<FSharpFunc<ViewMessage, Unit>>(vmsg, this.postVMsg).Invoke(ViewMessage.NewVMShowAsPopup2((ViewModelBase)new NewsDetailVM(newsItem, true), false, false));
    }

    public ICommand ToRefineCmd
    {
      get
      {
        return VmUtil.toEverCmd(FSharpFunc<Unit, Unit>.FromConverter(_ =>
        {
          this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup((ViewModelBase)this._newsCategoryVM));
          return null;
        }));
      }
    }

    public virtual string BaseQPs()
    {
      // With _reqDayCount 1 and _take 20 this gives "DayCount=1&WithDetail=true&_take=20" plus any
      // refine parameters. WithDetail is written regardless of _withDetail, and no symbol or
      // search terms are added.
      string takeParam = this._take != 0 ? string.Format("&_take={0}", this._take) : "";
      return string.Format("DayCount={0}&WithDetail=true{1}{2}", this._reqDayCount, takeParam, this.getQPByRefine());
    }

    /// <summary>
    /// Does nothing here; responses are handled by convF.
    /// </summary>
    public virtual void Convert(JToken jt)
    {
    }

    public virtual bool UseLoadPast()
    {
      return true;
    }

    public bool CanUse
    {
      get
      {
        return this._canUse.contents;
      }
    }

    public string OldestId
    {
      get
      {
        return this._oldestId.contents;
      }
    }

    public bool NothingVisible
    {
      get
      {
        return this._nothingVisible.contents;
      }
    }

    public bool Loading
    {
      get
      {
        return this._loading.contents;
      }
    }

    public void Request(string qp)
    {
      this.RequestNews(qp);
    }

    public NewsItem GetNewsItem(string id)
    {
      return SeqModule.Find<NewsItem>(FSharpFunc<NewsItem, bool>.FromConverter(item => item.id == id), (IEnumerable<NewsItem>)this._newsList);
    }

    public void ClearNewsList()
    {
      this._newsList.Clear();
      this.ResultList.Clear();
    }

    void IDisposable.Dispose()
    {
      this.resourceHandle.Dispose();
    }

    internal void convF(JToken jt)
    {
      // Result 0 takes the success path; any other value only shows the empty state and leaves
      // both lists as they are.
      if (jt["Result"].Value<int>() == 0)
      {
        this.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), false);
        JArray jarray = (JArray)jt["ResultList"];
        // Each result item goes to ResultItemHandler together with its index, this view model and
        // the whole array.
        SeqModule.IterateIndexed<JToken>((FSharpFunc<int, FSharpFunc<JToken, Unit>>)new Trading.Orders.NewsFunctions.ResultItemHandler(this, jarray), (IEnumerable<JToken>)jarray);
        // Advances by _take even when fewer items came back, e.g. _skip 0 becomes 20 with _take
        // 20.
        this._skip += this._take;
        // With _take 20, a response of 15 items sets the flag to true.
        this._changeDayFlg = jarray.Count < this._take;
        this.setNothingVisible.Invoke(this.ResultList.Count == 0);
        // Keeps OnActivate willing to fetch again while the list is still empty.
        this._isNonReceive = this.ResultList.Count == 0;
        return;
      }
      this.setNothingVisible.Invoke(true);
    }

    internal void RequestNews(string qp)
    {
      string url = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "News");
      // One-shot request with no polling; every response goes through convF.
      this.RequestWithUrl(RestUtil.QueryParam.NewQ(qp), FSharpFunc<JToken, Unit>.FromConverter(jt =>
      {
        this.convF(jt);
        return null;
      }), PollingMode.NoPolling, url, FSharpOption<bool>.Some(true));
    }

    /// <summary>
    /// With _reqDayCount 1, _withDetail true, no search and oldestDay 2, this yields
    /// "DayCount=1&amp;WithDetail=true&amp;BeforeDay=2". Refine parameters are not added in this
    /// mode.
    /// </summary>
    internal string BuildQueryByDay<T>(int oldestDay, T getPast)
    {
      string query = string.Format("DayCount={0}", this._reqDayCount);
      if (this._withDetail)
        query = string.Format("{0}&WithDetail=true", query);
      if (this._searchSymbol != string.Empty)
        query = string.Format("{0}&Symbol={1}", query, this._searchSymbol);
      query = string.Format("{0}{1}", query, this.getQPBySearch());
      if (oldestDay != 0)
        query = string.Format("{0}&BeforeDay={1}", query, oldestDay);
      return query;
    }

    internal string getQPBySearch()
    {
      // The category popup's title (Title, escaped) and selected categories (Categories, joined
      // with commas), each only when set, as Symbol is.
      string query = this._searchTitle != string.Empty ? string.Format("&Title={0}", Uri.EscapeDataString(this._searchTitle)) : "";
      return this._searchCategories != string.Empty ? string.Format("{0}&Categories={1}", query, this._searchCategories) : query;
    }

    internal string getQPByRefine()
    {
      // With no refine items this contributes nothing to the query.
      if (this._refine.items.Count > 0)
        return NewsSettingControler.getNewsRefinParam.Invoke(this._refine);
      return "";
    }

    /// <summary>
    /// Uses _maxDayCount (7 from the constructor) rather than _reqDayCount. With _skip 20 and _take
    /// 20 it ends in "&amp;_skip=20&amp;_take=20".
    /// </summary>
    internal string getQPByTake()
    {
      string query = string.Format("DayCount={0}", this._maxDayCount);
      if (this._withDetail)
        query = string.Format("{0}&WithDetail=true", query);
      if (this._searchSymbol != string.Empty)
        query = string.Format("{0}&Symbol={1}", query, this._searchSymbol);
      query = string.Format("{0}{1}", query, this.getQPBySearch());
      string refine = this.getQPByRefine();
      if (!string.IsNullOrEmpty(refine))
        query = string.Format("{0}{1}", query, refine);
      if (this._take != 0)
        query = string.Format("{0}&_skip={1}&_take={2}", query, this._skip, this._take);
      return query;
    }

    internal string getQP<T>(int oldestDay, T getPast)
    {
      // A nonzero _take selects paged queries; otherwise day queries are built from oldestDay.
      return this._take != 0 ? this.getQPByTake() : this.BuildQueryByDay<T>(oldestDay, getPast);
    }

    internal void avoidOptimizeF()
    {
      // Releases the category subscription, as Dispose does.
      this.resourceHandle.Dispose();
    }

    internal void onRefineClose()
    {
      // Resets paging and both lists, then requests the first page. After that it stores a new
      // setting built from the current refine items under the news list key.
      this._oldestDay = 0;
      this._skip = 0;
      this._newsList.Clear();
      this.ResultList.Clear();
      this.RequestNews(this.getQP<bool>(0, false));
      this._reCntl.Set(this._reMgr, Environment.newsListSettingKey, new NewsRefineItemSetting(this._refine.items));
    }
  }
}
