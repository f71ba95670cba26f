/*
 * Static helpers: copying embedded settings resources into storage, a settable clipboard delegate,
 * formatting a user's last login time, and a debug-only logging hook. The only shared state is the
 * clipboard delegate, which stays null until it is assigned.
 */
using System.Reflection;
using AppCommon;
using System;
using System.Diagnostics;
using System.IO;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using Xamarin.Forms;

namespace AppCommon.Util
{
    public static class Util
    {
        public static void CopySettings(Assembly asm, string proj , string[] paths)
        {
            foreach (var path in paths)
            {
                // The resource name joins proj, ".settings." and path; for example, proj "App" and
                // path "a.json" read "App.settings.a.json", and the text is written under
                // "a.json". A missing resource yields a null stream, which the StreamReader
                // constructor rejects with an exception, ending the loop.
                Stream stream = asm.GetManifestResourceStream(proj + ".settings." + path);

                using (StreamReader sr = new StreamReader(stream))
                {
                    StorageUtil.WriteAsString(path,sr.ReadToEnd());
                }
            }
        }


        /// <summary>
        /// Null until assigned, so invoking CopyToClipboad before then throws.
        /// </summary>
        private static Action<string> _copyToClipboad;
        public static Action<string> CopyToClipboad
        {
            get { return _copyToClipboad; }
            set { _copyToClipboad = value; }
        }

        /// <summary>
        /// Formats the time only for an AccUser whose LastLoginTimeOpt is Some; in every other case
        /// it returns the dashed placeholder.
        /// </summary>
        public static string LastLoginTimeS(MELSALIN.Model.User user) {
            var s = "----/--/-- --:--";
            if (user.IsAccUser) {
                var accUser = user as MELSALIN.Model.User.AccUser;
                if (accUser.accAttr.LastLoginTimeOpt.IsSome()) {
                    var s1 = accUser.accAttr.LastLoginTimeOpt.Value;
                    // A 14-character value is cut into pieces of 4, 2, 2, 2 and 2 characters to
                    // fill the placeholder's "----/--/-- --:--" shape, and its last two characters
                    // are dropped; any other length is logged and keeps the placeholder.
                    if (s1.Length == 14)
                        s = s1.Substring(0, 4) + "/"
                            + s1.Substring(4, 2) + "/"
                            + s1.Substring(6, 2) + " "
                            + s1.Substring(8, 2) + ":"
                            + s1.Substring(10, 2);
                    else
                        Log.error("LastLoginTimeOpt.Value isn't expected format.s=[" + s1 + "]");
                }
            }
            return s;
        }

        
        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are compiled only when DEBUG is defined;
        /// the body is empty in either case.
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogDebug(string s)
        {
        }
    }
}
