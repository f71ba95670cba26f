using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MELSALIN.Common.Util;
using MELSALIN.Model;

namespace _HSApp
{
    /// <summary>
    /// File access is injected per platform; every delegate must be assigned before any method here
    /// is used.
    /// </summary>
    public static class StorageUtil
    {
        public static Func<string, bool> DirectoryExists { get; set; }
        public static Action<string> CreateDirectory { get; set; }


        public static Func<String> GetPersonalFolderPath { get; set; }
        public static Func<string, bool> FileExists { get; set; }
        public static Func<string, string> ReadAllText { get; set; }
        public static Action<string, string> WriteAllText { get; set; }
        public static Func<string, IEnumerable<string>> EnumerateFiles { get; set; }
        public static Func<string, IEnumerable<string>> EnumerateDirectories { get; set; }

        static void CreateDirIfNotExist(String path)
        {
            if (!DirectoryExists(path))
                CreateDirectory(path);
        }

        /// <summary>
        /// App-wide files and per-user folders both live under "&lt;personal folder&gt;/userdata".
        /// </summary>
        static String UserDataPath
        {
            get
            {
                String subPath = "userdata";
                var path = GetPersonalFolderPath();
                var r = Path.Combine(path, subPath);
                return r;
            }
        }

        /// <summary>
        /// Creates the user's folder as a side effect, so the returned path's parent always exists.
        /// </summary>
        public static String ToUserFilePath(User user, String path)
        {
            CreateUserDirIfNotExist(user);
            var dirName = Storage.userToDirName(user);
            var upath = Path.Combine(UserDataPath, dirName, path);
            return upath;
        }

        public static void CreateUserDataPathDirIfNotExist()
        {
            CreateDirIfNotExist(UserDataPath);
        }

        public static void CreateUserDirIfNotExist(User user)
        {
            String dirName = Storage.userToDirName(user);

            var userDataPath = UserDataPath;
            CreateDirIfNotExist(userDataPath);
            CreateDirIfNotExist(Path.Combine(userDataPath, dirName));

        }

        /// <summary>
        /// Returns None when the file is missing; an existing empty file gives Some "".
        /// </summary>
        public static FSharpOption<String> UserReadAsString(User user, String path)
        {
            CreateUserDirIfNotExist(user);
            String fPath = ToUserFilePath(user, path);

            if (FileExists(fPath)) return ReadAllText(fPath).AsSome();
            else return "".AsNone();
        }

        public static void UserWriteAsString(User user, String path, string s)
        {
            CreateUserDirIfNotExist(user);
            String fPath = ToUserFilePath(user, path);

            WriteAllText(fPath, s);
        }

        static String ToFilePath(String path)
        {
            var v = Path.Combine(UserDataPath, path);
            return v;
        }

        /// <summary>
        /// Non-user files share the userdata folder with the per-user subfolders, so a name
        /// matching a user folder would collide.
        /// </summary>
        public static FSharpOption<String> ReadAsString(String path)
        {
            CreateDirIfNotExist(UserDataPath);
            String fPath = ToFilePath(path);

            if (FileExists(fPath)) return ReadAllText(fPath).AsSome();
            else return "".AsNone();
        }

        public static void WriteAsString(String path, string s)
        {
            CreateDirIfNotExist(UserDataPath);
            String fPath = ToFilePath(path);

            WriteAllText(fPath, s);
        }


        /// <summary>
        /// Reads from the personal folder root, not userdata, and throws if the file is missing
        /// rather than returning None.
        /// </summary>
        public static String ReadAsStringAtRoot(String fName)
        {
            var path = Path.Combine(GetPersonalFolderPath(), fName);
            var s = ReadAllText(path);
            return s;
        }

        /// <summary>
        /// Lists files before subfolders, indenting four spaces per depth level; depth 2 gives
        /// eight spaces.
        /// </summary>
        public static IEnumerable<String> EnumFiles(String p, int ind = 0)
        {
            foreach (var fPath in EnumerateFiles(p))
            {
                yield return new string(' ', ind * 4) + fPath;
            }
            foreach (var dPath in EnumerateDirectories(p))
            {
                foreach (var s in EnumFiles(dPath, ind + 1))
                    yield return s;
            }
        }


        public static string EnumFilesAsS(string path)
        {
            var sb = new StringBuilder();
            foreach (var f in StorageUtil.EnumFiles(path))
                sb.AppendLine(f);
            return sb.ToString();
        }

        public static String WithApplicationDataPath(String path)
        {
            return Path.Combine(GetPersonalFolderPath(), path);
        }

        /// <summary>
        /// Trying to copy it to iOS And Android
        /// </summary>
        public static void CopyTo(String fullPath, String s)
        {
            // Only '/' splits the path; every segment but the last becomes a folder created under
            // the personal folder.
            var ps = fullPath.Split('/');
            var p = GetPersonalFolderPath();
            if (ps.Length > 1)
            {
                for (int i = 0; i < ps.Length - 1; i++)
                {
                    p = Path.Combine(p, ps[i]);
                    CreateDirIfNotExist(p);
                }
            }
            var fPath = Path.Combine(p, ps[ps.Length - 1]);
            // Write failures are logged and swallowed, so callers cannot tell the copy failed.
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
