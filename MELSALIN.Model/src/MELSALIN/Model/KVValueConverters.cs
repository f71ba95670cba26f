/*
 * Converters here turn one raw key/value string into display text for an IKVOwner. Each class
 * holds settings in internal fields and does the conversion in its method. StringFormat and
 * ArrowFormat also read other entries of the owner, and ArrowFormat writes its result back into
 * the owner's stored values. Empty input is handled first: DateTimeEmptyFormat gives "" and
 * BoolFormat gives "-". A value that cannot be parsed throws in DateTimeEmptyFormat but gives ""
 * in BoolFormat.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
  [System.Serializable]
  public partial class DateTimeEmptyFormat : IKVValueConverter
  {
    internal string @out;
    internal string InputFormat;

    internal string FormatDateTime(string key, string value)
    {
      if (string.Equals(value, ""))
        return "";

      DateTime parsed;
      if (DateTime.TryParseExact(value, InputFormat, null, DateTimeStyles.None, out parsed))
        return string.Format("{0:" + @out + "}", parsed).Replace("_", " ");

      throw new Exception(
        string.Format("コンバート対象([{0}])が日時ではありません。(Value=[{1}])", key, value));
    }
  }

  [System.Serializable]
  public class StringFormat : IKVValueConverter
  {
    internal string keys;
    internal string FormatTemplate;

    object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value)
    {
      FSharpFunc<string, object> lookup = new ReferenceCodes.KvLookupFunc(kvOwner);
      // An empty keys uses the converted key alone. "A;B" gives key, A, B, which fill {0}, {1} and
      // {2} in FormatTemplate through the lookup built on kvOwner.
      IEnumerable<string> keyList = string.Equals(keys, "")
        ? new[] { key }
        : new[] { key }.Concat(keys.Split(';'));
      return string.Format(FormatTemplate, keyList.Select(k => lookup.Invoke(k)).ToArray());
    }
  }

  [System.Serializable]
  public class CodeMapConverter : IKVValueConverter
  {
    internal string convertKey;

    object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value)
    {
      return CodeMapMgr.getWord(getKey(key), value);
    }

    /// <summary>
    /// A non-empty convertKey replaces the incoming key when looking up the code map.
    /// </summary>
    internal string getKey(string key)
    {
      if (string.IsNullOrEmpty(convertKey))
        return key;
      return convertKey;
    }
  }

  [System.Serializable]
  public class BoolFormat : IKVValueConverter
  {
    internal string format;

    object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value)
    {
      if (string.Equals(value, ""))
        return "-";

      // Exactly two labels are required, true first: "On_line;Off" with "True" gives "On line". A
      // value that is not a boolean gives "".
      var labels = format.Split(';');
      if (labels.Length == 2)
      {
        bool parsed;
        string text;
        if (bool.TryParse(value, out parsed))
          text = parsed ? labels[0] : labels[1];
        else
          text = "";
        return text.Replace('_', ' ');
      }

      throw new Exception(string.Format("フォーマットが間違っています。({0})", format));
    }
  }

  [System.Serializable]
  public partial class ArrowFormat : IKVValueConverter
  {
    public object Conv(IKVOwner kvOwner, string key, string value)
    {
      string arrowKey = key + "_Arrow";
      FSharpOption<string> current = kvOwner.KeyValues.map.TryFind(key);
      FSharpOption<string> previous = kvOwner.PrevKV.TryFind(key);
      string arrow = "";

      // Arrows only appear when both current and previous values exist and parse as decimals. If
      // they are equal, the last stored arrow is kept. Every call stores its result under key +
      // "_Arrow", so a missing or bad value clears the stored arrow.
      if (current != null && previous != null)
      {
        decimal currentValue;
        decimal previousValue;
        bool currentOk = decimal.TryParse(current.Value, out currentValue);
        bool previousOk = decimal.TryParse(previous.Value, out previousValue);
        if (currentOk && previousOk)
        {
          if (previousValue < currentValue)
            arrow = "↑";
          else if (currentValue < previousValue)
            arrow = "↓";
          else if (kvOwner.StoredKV.ContainsKey(arrowKey))
            arrow = kvOwner.StoredKV[arrowKey];
        }
      }

      kvOwner.SetStoredKV(arrowKey, arrow);
      return arrow;
    }
  }
}
