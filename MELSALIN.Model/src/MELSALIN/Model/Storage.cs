/*
 * Gives the program one place to read and write text files, either at plain paths or inside
 * per-user folders, and tracks which user is current. The IStorageMgr operations in StorageMgr do
 * no file work themselves: each forwards to a delegate held in StorageCallbacks and reached
 * through the Configurable properties, so those delegates must be assigned before a StorageMgr is
 * built or used. StorageMgr copies the login manager's current user into its own subject, and
 * CurrentUserSetter carries each later login change into that subject.
 */
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model {
    public static class Storage {
        #region Interface
        public interface IStorageMgr {
            IObservable<User> CurrentUserOb { get; }
            string ToUserFilePath(User user, string path);
            FSharpOption<string> ReadAsStringCurrent(string path);
            void WriteAsStringCurrent(string path, string s);
            FSharpOption<string> ReadAsStringBy(User user, string path);
            void WriteAsStringBy(User user, string path, string s);
            FSharpOption<string> ReadAsString(string path);
            void WriteAsString(string path, string s);
        }
        #endregion

        #region Configurable
        /// <summary>
        /// Each property reads and writes the matching StorageCallbacks field, which starts as
        /// null, so invoking one before it is assigned throws NullReferenceException.
        /// </summary>
        public static Action<User> _createUserDirIfNotExistF { get => StorageCallbacks.CreateUserDirAction; set => StorageCallbacks.CreateUserDirAction = value; }
        public static Func<User, string, string> _toUserFilePathF { get => StorageCallbacks.ToUserFilePathFunc; set => StorageCallbacks.ToUserFilePathFunc = value; }
        public static Func<string, FSharpOption<string>> _readAsStringOptF { get => StorageCallbacks.ReadAsStringOptFunc; set => StorageCallbacks.ReadAsStringOptFunc = value; }
        public static Action<string, string> _writeAsStringF { get => StorageCallbacks.WriteAsStringAction; set => StorageCallbacks.WriteAsStringAction = value; }
        public static Func<User, string, FSharpOption<string>> _userReadAsStringOptF { get => StorageCallbacks.UserReadAsStringOptFunc; set => StorageCallbacks.UserReadAsStringOptFunc = value; }
        public static Action<User, string, string> _userWriteAsStringF { get => StorageCallbacks.UserWriteAsStringAction; set => StorageCallbacks.UserWriteAsStringAction = value; }
        #endregion

        #region Functions
        /// <summary>
        /// An AccUser maps to its own _id, and every other User case shares the single folder name
        /// "_openUser".
        /// </summary>
        public static string userToDirName(MELSALIN.Model.User user) {
            if (user is MELSALIN.Model.User.AccUser) {
                return ((MELSALIN.Model.User.AccUser)user)._id;
            }
            else {
                return "_openUser";
            }

        }
        #endregion

        #region StorageMgr
        [Serializable]
        public class StorageMgr : IStorageMgr {
            /// <summary>
            /// Internal rather than private so that CurrentUserSetter, a separate class, can assign
            /// its Value.
            /// </summary>
            internal CommonUtil.Subject<User> _curUser;

            /// <summary>
            /// Reads and writes of the current user's files follow the user that loginMgr holds;
            /// that user's folder is made ready before it becomes current.
            /// </summary>
            public StorageMgr(CommonServices.ILoginMgr loginMgr) {
                _curUser = new CommonUtil.Subject<User>(loginMgr.CurrentUser);
                // The subscription below handles users pushed through CurrentUserOb, and this call
                // covers the user who is already current at construction.
                _createUserDirIfNotExistF(loginMgr.CurrentUser);
                // Observable.add returns no handle, so the subscription cannot be removed from
                // here, and the setter holds a reference back to this manager.
                Microsoft.FSharp.Control.ObservableModule.Add<User>(new CurrentUserSetter { owner = this }, loginMgr.CurrentUserOb);
            }
            IObservable<User> IStorageMgr.CurrentUserOb => _curUser.AsObservable();
            string IStorageMgr.ToUserFilePath(User user, string path) => _toUserFilePathF(user, path);
            FSharpOption<string> IStorageMgr.ReadAsStringCurrent(string path) {
                // Reading Value once into a local means the whole call uses one user, even if a
                // login change arrives meanwhile.
                User user = _curUser.Value;
                return _userReadAsStringOptF(user, path);
            }
            void IStorageMgr.WriteAsStringCurrent(string path, string s) {
                User user = _curUser.Value;
                _userWriteAsStringF(user, path, s);
            }
            FSharpOption<string> IStorageMgr.ReadAsStringBy(User user, string path) => _userReadAsStringOptF(user, path);
            void IStorageMgr.WriteAsStringBy(User user, string path, string s) => _userWriteAsStringF(user, path, s);
            FSharpOption<string> IStorageMgr.ReadAsString(string path) => _readAsStringOptF(path);
            void IStorageMgr.WriteAsString(string path, string s) => _writeAsStringF(path, s);
        }

        [Serializable]
        internal sealed class CurrentUserSetter : FSharpFunc<User, Unit> {
            public StorageMgr owner;
            public override Unit Invoke(User u) {
                // If creating the directory throws, the assignment below is skipped and the
                // previous user stays current.
                _createUserDirIfNotExistF(u);
                owner._curUser.Value = u;
                // F# represents the unit value as null in .NET, so null is the expected return
                // here.
                return null;
            }
        }
        #endregion
    }
}
