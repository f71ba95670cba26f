/*
 * Function objects for an enterprise-info view model and its rows: opening a row's URL, posting
 * view messages, and building rows from key/value results. For each (key, name, row type) entry,
 * EnterpriseRowBuilder finds the first result that has that key and appends a row with that key's
 * value. Entries whose key is absent add nothing. Incoming JSON tokens are handed to the view
 * model's convF.
 */
namespace Trading.Orders
{
  internal static class EnterpriseInfoHandlers
  {
    [global::System.Serializable]
    internal sealed class OpenUrlHandler : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.EnterpriseInfoRowVM @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        global::MELSALIN.Model.EnterpriseInfoRowVM @this = this.@this;
        global::MELSALIN.Model.navUtil.openURLByBrowser.Invoke(@this.url);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class EnterpriseMessagePoster : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.ViewMessage, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.EnterpriseInfoVM sender;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EnterpriseMessagePoster(global::MELSALIN.Model.EnterpriseInfoVM sender)
      {
        this.sender = sender;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::MELSALIN.Model.ViewMessage vMsg)
      {
        global::MELSALIN.Model.EnterpriseInfoVM sender = this.sender;
        global::MELSALIN.Model.ViewMessage vMsg2 = vMsg;
        global::MELSALIN.Model.GlobalDef.postVMsg<global::MELSALIN.Model.EnterpriseInfoVM, global::MELSALIN.Model.ViewMessage>(sender, vMsg2);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class KeyExistsPredicate : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.KVOwner, bool>
    {
      public string key;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal KeyExistsPredicate(string key)
      {
        this.key = key;
      }

      public override bool Invoke(global::MELSALIN.Model.KVOwner owner)
      {
        string key = this.key;
        global::MELSALIN.Model.KVOwner kv = owner;
        return kv.KeyValues.map.ContainsKey(key);
      }
    }

    [global::System.Serializable]
    internal sealed class EnterpriseRowBuilder : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string, global::MELSALIN.Model.EIRowType>, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.EnterpriseInfoVM @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<string, string, global::MELSALIN.Model.EIRowType> tupledArg)
      {
        string key = tupledArg.Item1;
        string strName = tupledArg.Item2;
        global::MELSALIN.Model.EIRowType typ = tupledArg.Item3;
        global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> rl = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.EnterpriseInfoVM>(@this.@this.contents).ResultList;
        // TryFind stops at the first KVOwner holding the key, so when several results have it only
        // the earliest value is used.
        global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.KVOwner> head = global::Microsoft.FSharp.Collections.SeqModule.TryFind<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.EnterpriseInfoHandlers.KeyExistsPredicate(key), rl);
        // A missing key is not an error: no row is added and the call returns.
        if (head == null)
        {
          return null;
        }
        global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.KVOwner> found = head;
        global::MELSALIN.Model.KVOwner kv = found.Value;
        string strValue = kv.KeyValues[key];
        string strAux;
        // Only URL rows carry their value as the extra text, for example ("k", "Name", URL) with
        // value v gives the row (Name, v, URL, v). Every other type gets an empty string.
        switch (typ)
        {
        case global::MELSALIN.Model.EIRowType.URL:
        {
          strAux = strValue;
          break;
        }
        default:
        {
          strAux = "";
          break;
        }
        }
        this.@this._itemList.Add(new global::MELSALIN.Model.EnterpriseInfoRowVM(strName, strValue, typ, strAux));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class EnterpriseJsonConverter : global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.EnterpriseInfoVM @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Newtonsoft.Json.Linq.JToken jt)
      {
        global::MELSALIN.Model.EnterpriseInfoVM @this = this.@this;
        global::Newtonsoft.Json.Linq.JToken jtHistoryGet = jt;
        @this.convF(jtHistoryGet);
        return null;
      }
    }
  }
}
