/*
 * Holds the storage delegates that Storage's Configurable properties expose, the JSON parsers for
 * global and per-user settings, and a few shared defaults. Every delegate field starts as null and
 * has to be assigned by other code before storage calls run.
 */
using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.Setting;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders {
    static class StorageCallbacks {
        internal static Action<User> CreateUserDirAction = null;
        internal static Func<User, string, string> ToUserFilePathFunc = null;
        internal static Func<string, FSharpOption<string>> ReadAsStringOptFunc = null;
        internal static Action<string, string> WriteAsStringAction = null;
        internal static Func<User, string, FSharpOption<string>> UserReadAsStringOptFunc = null;
        internal static Action<User, string, string> UserWriteAsStringAction = null;
        internal static Tuple<Tuple<string, string>[], string> DefaultPathPairs = new Tuple<Tuple<string, string>[], string>(new Tuple<string, string>[] { new Tuple<string, string>("", "") }, "");
        /// <summary>
        /// Reads the "AccNoOpt" field as an optional string and passes that option to PassOptStep
        /// to build the GlobalSetting.
        /// </summary>
        internal static readonly JsonParser<GlobalSetting> GlobalSettingParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<FSharpOption<string>, MELSALIN.Model.Setting.GlobalSetting>(MELSALIN.Model.JsonParseUtil.atAs<FSharpOption<string>>("AccNoOpt", new MELSALIN.Model.Setting.OptionalStringParser(new MELSALIN.Model.Setting.PlainStringConverter())), new MELSALIN.Model.Setting.PassOptStep());
        /// <summary>
        /// Reads "PollingInterval" as an optional int, combines that parser with Some 5 through the
        /// &lt;|&gt; operator, and passes the result to QuickMenuStep to build the UserSetting.
        /// </summary>
        internal static readonly JsonParser<UserSetting> UserSettingParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<FSharpOption<int>, MELSALIN.Model.Setting.UserSetting>((FSharpFunc<JsonParser<FSharpOption<int>>, FSharpOption<int>>.InvokeFast<JsonParser<FSharpOption<int>>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<FSharpOption<int>>(), MELSALIN.Model.JsonParseUtil.atAs<FSharpOption<int>>("PollingInterval", new MELSALIN.Model.Setting.OptionalIntParser(new MELSALIN.Model.Setting.PollingIntConverter())), Microsoft.FSharp.Core.FSharpOption<int>.Some(5))), new MELSALIN.Model.Setting.QuickMenuStep());
        /// <summary>
        /// A null FSharpOption is None in .NET, so no override applies until one is assigned. Once
        /// set, it maps a UserSetting and an account attribute to a new UserSetting.
        /// </summary>
        internal static FSharpOption<FSharpFunc<UserSetting, FSharpFunc<BaseDef.AccAttr, UserSetting>>> UserSettingOverride = null;
        internal static int LoadCount = 0;
    }
}
