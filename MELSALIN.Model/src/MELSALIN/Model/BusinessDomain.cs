/*
 * Declares the contracts the model layer codes against: key/value owners and the poller that
 * serves them, value conversion, news-list queries and refine-setting storage, resettable order
 * forms, async trading-session lookup and symbol-info layout.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    public interface IDisplayRegisterAndOrderAction
    {
        void Show();
    }

    /// <summary>
    /// Holds the current values (KeyValues) together with previous and stored maps. One event
    /// carries each changed pair, and a unit-typed event signals a summary change.
    /// </summary>
    public interface IKVOwner
    {
        KVMapWrapper KeyValues { get; }

        FSharpMap<string, string> PrevKV { get; }

        FSharpMap<string, string> StoredKV { get; }

        void SetKV(IEnumerable<Tuple<string, string>> newKV);

        void SetStoredKV(string key, string value);

        event FSharpHandler<Tuple<string, string>> OnKVPairChanged;

        event FSharpHandler<Unit> OnKVPairSummaryChanged;
    }

    public interface IKVReqChanger
    {
        void StopPoll();

        void StartPoll();

        void RegisterOwner(IKVOwner owner);

        void UnRegisterOwner(IKVOwner owner);
    }

    public interface IKVValueConverter
    {
        object Convert(IKVOwner owner, string key, string value);
    }

    public interface INewsListQueryParam
    {
        string Symbol();

        int MaxDayCount();

        NewsRefineItemSetting Refine();
    }

    public interface INewsRefineSaveControler
    {
        NewsRefineItemSetting Get(IRefineSaveMgr saveMgr, string key);

        void Set(IRefineSaveMgr saveMgr, string key, NewsRefineItemSetting setting);
    }

    public interface IRefineSaveMgr
    {
        /// <summary>
        /// Returns an option, so callers must handle None for a key that has nothing stored.
        /// </summary>
        FSharpOption<T> Get<T>(string key);

        void Set<T>(string key, T value);
    }

    /// <summary>
    /// FXTrailVM implements this explicitly, so Clear and SetVM are only reachable through the
    /// interface.
    /// </summary>
    public interface ISettableVM
    {
        void Clear();

        void SetVM(SetVMPrm prm);
    }

    public interface ISessionMgr
    {
        void StartReq();

        /// <summary>
        /// An F# async is cold: nothing is requested until the workflow runs. The result is an
        /// array of (date, sessions) pairs.
        /// </summary>
        FSharpAsync<Tuple<DateTime, global::Trading.Chart.BaseTypes.Session[]>[]> ToSessionAsync(SecT secT, ExchangeCode exchange);
    }

    public interface ISymbolInfoAcceptable
    {
        SymbolInfoLayout LayoutType { get; }
    }
}
