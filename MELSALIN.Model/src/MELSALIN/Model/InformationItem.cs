/*
 * Holds one information entry's title, subtitle, date, importance flag, ID and body as internal
 * fields, and reports whether the subtitle should be hidden.
 */
using System;

namespace MELSALIN.Model
{
  [Serializable()]
  public class InformationItem
  {
    /// <summary>情報のタイトルのデータ</summary>
    internal string _title;
    /// <summary>情報のサブのタイトルのデータ</summary>
    internal string _subTitle;
    /// <summary>情報の日付のデータ</summary>
    internal string _startDateTime;
    /// <summary> IR情報 中の重要か否かを表すデータ</summary>
    internal bool _importantFlg;

    /// <summary>
    /// True only when _subTitle equals the empty string; a null subtitle gives false.
    /// </summary>
    public bool subTitleHidden
    {
      get
      {
        return this._subTitle == string.Empty;
      }
    }

    /// <summary>IDのデータ</summary>
    internal string _id;
    /// <summary>本文のデータ</summary>
    internal string _content;
  }
}
