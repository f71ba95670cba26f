/*
 * Routes every file operation through delegate properties that platform code must assign before
 * any helper is called; an unassigned delegate fails with a NullReferenceException on first use.
 * Paths are built under a "userdata" folder inside the personal folder, with one subfolder per
 * user named by Storage.userToDirName. Readers make sure the base folders exist and return
 * FSharpOption so that a missing file comes back as None. Writers create the file's parent folder
 * first, and CopyTo builds a whole folder chain relative to the personal folder.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Microsoft.FSharp.Core;

using MELSALIN.Model;

using AppCommon.Util;
using System.IO;

namespace AppCommon
{
    public static class StorageUtil
    {
        public static Func<string, bool> DirectoryExists { get; set; }
        public static Action<string> CreateDirectory { get; set; }

        public static Func<string> GetPersonalFolderPath { get; set; }

        public static Func<string, bool> FileExists { get; set; }
        public static Func<string, string> ReadAllText { get; set; }
        public static Action<string, string> WriteAllText { get; set; }
        public static Func<string, IEnumerable<string>> EnumerateFiles { get; set; }
        public static Func<string, IEnumerable<string>> EnumerateDirectories { get; set; }
        public static Action<string> Delete { get; set; }


        /// <summary>
        /// Only the given directory is checked, so its parent must already exist unless the
        /// CreateDirectory delegate creates intermediate levels.
        /// </summary>
        static void CreateDirIfNotExist(string path)
        {
            if(!DirectoryExists(path))
                CreateDirectory(path);
        }


        /// <summary>
        /// The path is recomputed on every read, so it follows whatever GetPersonalFolderPath
        /// currently returns.
        /// </summary>
        static string UserDataPath
        {
            get
            {
                string udp = "userdata";

                var _appDataPath = GetPersonalFolderPath();
                return Path.Combine(_appDataPath, udp);
            }
        }


        /// <summary>
        /// This has a filesystem side effect: the user folder is created even when the caller only
        /// wants the path. For example, "a/b.json" becomes
        /// &lt;personal&gt;/userdata/&lt;userDir&gt;/a/b.json, but folder "a" is not created here.
        /// </summary>
        public static string ToUserFilePath(User user, string path)
        {
            CreateUserDirIfNotExist(user);

            var uDirName = Storage.userToDirName(user);


            var rtn = Path.Combine(UserDataPath, uDirName, path);
            return rtn;
        }

        public static void CreateUserDataPathDirIfNotExist()
        {
            CreateDirIfNotExist(UserDataPath);
        }

        public static void CreateUserDirIfNotExist(User user)
        {
            var uDirName = Storage.userToDirName(user);

            var udp = UserDataPath;
            // The userdata folder must be created before the per-user folder inside it, because
            // CreateDirIfNotExist handles only one level.
            CreateDirIfNotExist(udp);
            CreateDirIfNotExist(Path.Combine(udp, uDirName));
        }

        /// <summary>
        /// Returns Some with the file text when the file exists, and None otherwise, so callers can
        /// tell an absent file apart from an empty one.
        /// </summary>
        public static FSharpOption<string> UserReadAsString(User user, string path)
        {
            CreateUserDirIfNotExist(user);

            var fp = ToUserFilePath(user, path);

            if (FileExists(fp))
                return FSharpUtil.AsSome(ReadAllText(fp));
            else
                return FSharpUtil.AsNone("");
        }
        public static void UserWriteAsString(User user, string path, string s)
        {
            var fp = ToUserFilePath(user, path);

            // Only the immediate parent is ensured, so "a/b/c.txt" needs <userDir>/a to exist
            // unless CreateDirectory builds intermediate levels.
            CreateDirIfNotExist(Path.GetDirectoryName(fp));

            WriteAllText(fp, s);
        }


        public static string ToFilePath(string path)
        {
            var rtn = Path.Combine(UserDataPath, path);
            return rtn;
        }

        /// <summary>
        /// This is the shared counterpart of UserReadAsString and resolves paths directly under
        /// userdata without a per-user folder.
        /// </summary>
        public static FSharpOption<string> ReadAsStrOpt(string path)
        {
            CreateDirIfNotExist(UserDataPath);

            var fp = ToFilePath(path);

            if (FileExists(fp))
                return FSharpUtil.AsSome(ReadAllText(fp));
            else
                return FSharpUtil.AsNone("");
        }
        public static void WriteAsString(string path, string s)
        {
            var fp = ToFilePath(path);

            CreateDirIfNotExist(Path.GetDirectoryName(fp));

            WriteAllText(fp, s);
        }
        /// <summary>
        /// There is no existence check, so a missing file behaves however the ReadAllText delegate
        /// does.
        /// </summary>
        public static string ReadAsString(string path)
        {
            var fp = ToFilePath(path);
            return ReadAllText(fp);
        }

        /// <summary>
        /// Walks depth first, listing a directory's files before recursing into its subdirectories,
        /// and indents each path by four spaces per level. For example, a 10-character path at ind
        /// 2 is padded to 18 characters.
        /// </summary>
        public static IEnumerable<string> EnumFiles(string p, int ind=0)
        {
            foreach (var fPath in EnumerateFiles(p))
            {
                yield return fPath.PadLeft(fPath.Length + ind*4);
            }
            foreach (var dPath in EnumerateDirectories(p))
            {
                foreach (var s in EnumFiles(dPath, ind + 1))
                    yield return s;
            }
        }
        public static string EnumFilesAsS(string path)
        {
            var b = new StringBuilder();
            foreach (var e in EnumFiles(path, 0))
                b.AppendLine(e);
            return b.ToString();
        }

        public static string WithApplicationDataPath(string path)
        {
            return Path.Combine(GetPersonalFolderPath(), path);
        }

        /// <summary>
        /// The path is split on '/' only, and every segment except the last is created in turn
        /// under the personal folder. For example, "logs/x/a.txt" creates &lt;personal&gt;/logs and
        /// &lt;personal&gt;/logs/x, then writes a.txt; a bare "a.txt" is written straight into the
        /// personal folder. Write failures are logged and swallowed, but folder creation failures
        /// are not caught.
        /// </summary>
        public static void CopyTo(string fullPath, string s)
        {
            var dirs = fullPath.Split('/');

            var dirBuilding = GetPersonalFolderPath();
            if(dirs.Length>1)
            {
                for (int i = 0; i < dirs.Length-1; i++)
                {
                    dirBuilding = Path.Combine(dirBuilding, dirs[i]);
                    CreateDirIfNotExist(dirBuilding);
                }
            }
            var fPath = Path.Combine(dirBuilding, dirs[dirs.Length - 1]);
            try
            {
                WriteAllText(fPath, s);
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.error(ex.ToString());
            }
        }
    }
}
