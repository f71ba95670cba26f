/*
 * Models login state as three cases: the single NotLogin and OpenUser instances, and AccUser,
 * which carries an id, a password and an AccAttr. The constructors are internal, so other
 * assemblies get values only through NotLogin, OpenUser and NewAccUser. Equality, hashing and
 * ordering all check Tag first, and they compare fields only when both sides are AccUser. The
 * default comparers come from F#'s LanguagePrimitives.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    [Serializable]
    public abstract class User : IEquatable<User>, IStructuralEquatable, IComparable<User>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The field-less cases are shared instances, but equality never relies on identity: two
        /// values with the same field-less Tag always compare equal.
        /// </summary>
        internal static readonly User _unique_NotLogin = new _NotLogin();
        internal static readonly User _unique_OpenUser = new _OpenUser();

        internal User()
        {
        }

        public static User NotLogin
        {
            get { return _unique_NotLogin; }
        }

        public static User OpenUser
        {
            get { return _unique_OpenUser; }
        }

        public static User NewAccUser(string _id, string _pw, AccAttr _accAttr)
        {
            return new AccUser(_id, _pw, _accAttr);
        }

        public bool IsNotLogin
        {
            get { return this is _NotLogin; }
        }

        public bool IsOpenUser
        {
            get { return this is _OpenUser; }
        }

        public bool IsAccUser
        {
            get { return this is AccUser; }
        }

        /// <summary>
        /// Tag sets the ordering NotLogin (0) &lt; OpenUser (1) &lt; AccUser (2). Any other
        /// subclass also gets 0.
        /// </summary>
        public int Tag
        {
            get
            {
                if (this is AccUser) return 2;
                if (this is _OpenUser) return 1;
                return 0;
            }
        }

        public int CompareTo(User obj)
        {
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            // A non-User argument throws InvalidCastException here; null casts fine and compares
            // as smaller.
            return CompareTo((User)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (User)obj;
            if (other == null) return 1;

            int thisTag = Tag;
            int otherTag = other.Tag;
            // Different cases are ordered by Tag difference, e.g. OpenUser against AccUser gives 1
            // - 2 = -1.
            if (thisTag != otherTag) return thisTag - otherTag;

            var self = this as AccUser;
            if (self != null)
            {
                // Equal tags of 2 mean other is also AccUser, so this cast succeeds.
                var acc = (AccUser)other;
                // AccUsers are ordered ordinally by id, then password, then AccAttr using the
                // given comparer.
                int result = string.CompareOrdinal(self._id, acc._id);
                if (result != 0) return result;
                result = string.CompareOrdinal(self._pw, acc._pw);
                if (result != 0) return result;
                return self._accAttr.CompareTo((object)acc._accAttr, comp);
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            var self = this as AccUser;
            if (self != null)
            {
                int hash = 2;
                // Mixes the AccAttr, password and id hashes in that order, starting from 2. Only
                // AccAttr's hash uses comp; the strings use their own hash codes.
                hash = -1640531527 + (self._accAttr.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((self._pw != null ? self._pw.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((self._id != null ? self._id.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            // Field-less cases hash to their Tag, which matches their all-equal rule.
            return Tag;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// comp is passed only to the AccAttr comparison; id and password use ordinal string
        /// equality.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as User;
            if (other == null) return false;
            if (Tag != other.Tag) return false;

            var self = this as AccUser;
            if (self != null)
            {
                var acc = (AccUser)other;
                return string.Equals(self._id, acc._id)
                    && string.Equals(self._pw, acc._pw)
                    && self._accAttr.Equals((object)acc._accAttr, comp);
            }
            return true;
        }

        /// <summary>
        /// The password is left out of the text.
        /// </summary>
        public override string ToString()
        {
            if (this is _OpenUser) return "OpenUser";
            var acc = this as AccUser;
            if (acc == null) return "NotLogin";
            return string.Format("AccUser('{0}',{1})", acc._id, acc._accAttr);
        }

        /// <summary>
        /// Same rule as the comparer-taking overload, but AccAttr is compared with its own Equals.
        /// </summary>
        public bool Equals(User obj)
        {
            if (obj == null) return false;
            if (Tag != obj.Tag) return false;

            var self = this as AccUser;
            if (self != null)
            {
                var acc = (AccUser)obj;
                return string.Equals(self._id, acc._id)
                    && string.Equals(self._pw, acc._pw)
                    && self._accAttr.Equals(acc._accAttr);
            }
            return true;
        }

        /// <summary>
        /// Sealed so that every subclass keeps the Tag-based equality and hashing above.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var z = obj as User;
            if (z != null) return Equals(z);
            return false;
        }

        [Serializable]
        internal class _NotLogin : User
        {
            internal _NotLogin()
            {
            }
        }

        [Serializable]
        internal class _OpenUser : User
        {
            internal _OpenUser()
            {
            }
        }

        [Serializable]
        public class AccUser : User
        {
            /// <summary>
            /// The fields are read-only, so an AccUser's hash and order cannot change after
            /// construction.
            /// </summary>
            internal readonly string _id;
            internal readonly string _pw;
            internal readonly AccAttr _accAttr;

            internal AccUser(string _id, string _pw, AccAttr _accAttr)
            {
                this._id = _id;
                this._pw = _pw;
                this._accAttr = _accAttr;
            }

            public string id
            {
                get { return _id; }
            }

            public string pw
            {
                get { return _pw; }
            }

            public AccAttr accAttr
            {
                get { return _accAttr; }
            }
        }
    }
}
