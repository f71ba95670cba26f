/*
 * Shows one of an ordered list of views at a time and lets the caller page left and right through
 * them, with the index wrapping at both ends. Each view is built only when first asked for by
 * toVM, from its factory and any saved JSON state, and is then kept in _indVMMap until Dispose.
 * Every change of the current view goes through setCur, which updates the two move flags, the
 * three names and the index, then fires OnVMChanged with the new view. ChangeTo and ChangeToByInd
 * log a bad key or index and leave the current view as it was, while toVM throws on a bad index.
 * With no views the names start empty and both move flags false, but any call that reaches toVM
 * throws.
 */
using System;
using System.Collections.Generic;
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Core;
    
    
    /// <summary>
    /// LTRBループするものView. PageLoopOptionで、PageLoopされるか否かを変更出来る.
    /// </summary>
    [Serializable()]
    public class ViewContainerVM : MELSALIN.Model.Core.ViewModelBase, System.IDisposable
    {
        /// <summary>
        /// vmInfos (list) and _vmInfos (array) are expected to hold the same entries in the same
        /// order; key lookups use the list, index access the array.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpList<VMInfo> vmInfos;
        /// <summary>
        /// Only stored here and read back through AsRoot.
        /// </summary>
        internal bool asRoot;
        internal VMInfo[] _vmInfos;
        /// <summary>
        /// Built with MapModule.OfSeq, so when keyStates repeats a key the later state is the one
        /// kept.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpMap<string, Newtonsoft.Json.Linq.JToken> _keyStateMap;
        /// <summary>
        /// Each name, index and flag below is a pair from ToProp: a ref cell that the public
        /// properties read and a setter that setCur writes through.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setCurName;
        internal Microsoft.FSharp.Core.FSharpRef<string> _curName;
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setLeftName;
        internal Microsoft.FSharp.Core.FSharpRef<string> _leftName;
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setRightName;
        internal Microsoft.FSharp.Core.FSharpRef<string> _rightName;
        internal Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> _setCurInd;
        internal Microsoft.FSharp.Core.FSharpRef<int> _curInd;
        internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setCanMoveToL;
        internal Microsoft.FSharp.Core.FSharpRef<bool> _canMoveToL;
        internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setCanMoveToR;
        internal Microsoft.FSharp.Core.FSharpRef<bool> _canMoveToR;
        /// <summary>
        /// Cache of views already built, keyed by index; views are created lazily by toVM and
        /// disposed together in Dispose.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpMap<int, MELSALIN.Model.Core.ViewModelBase> _indVMMap;
        /// <summary>
        /// Fixed at construction; nothing shown here changes it afterwards.
        /// </summary>
        internal bool _canPageLoop;
        /// <summary>
        /// Fired only from setCur, after the new index is stored, with the newly current view.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<MELSALIN.Model.Core.ViewModelBase> _onVMChanged;
        /// <summary>
        /// Fired only from ToSelectVM, with the requested key, between the switch and the
        /// activation.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<string> _vmWillSelect;
        /// <summary>
        /// Holds the selectOnOpenUser subscription, or Disposable.Empty when none was given, so
        /// Dispose can always call Dispose on it.
        /// </summary>
        internal System.IDisposable activeDisposable;

        /// <summary>
        /// vmKey names the container; the views are built lazily from vmInfos, each with the
        /// saved JSON state that keyStates holds under its key; the view under curKey (the first
        /// when no entry has it) starts current. Paging loops when canPageLoop is Some true.
        /// selectOnOpenUser, when given, is the user stream on which the container selects curKey
        /// again once the open (not logged in) user arrives.
        /// </summary>
        public ViewContainerVM(string vmKey, Microsoft.FSharp.Collections.FSharpList<VMInfo> vmInfos, string curKey, bool asRoot, IEnumerable<Tuple<string, Newtonsoft.Json.Linq.JToken>> keyStates, FSharpOption<bool> canPageLoop, FSharpOption<IObservable<User>> selectOnOpenUser)
        {
            this.vmInfos = vmInfos;
            this.asRoot = asRoot;
            this._vmInfos = Microsoft.FSharp.Collections.ListModule.ToArray<VMInfo>(vmInfos);
            this._keyStateMap = Microsoft.FSharp.Collections.MapModule.OfSeq<string, Newtonsoft.Json.Linq.JToken>(keyStates);
            this._indVMMap = Microsoft.FSharp.Collections.MapModule.Empty<int, MELSALIN.Model.Core.ViewModelBase>();
            // Both None and Some false turn looping off.
            this._canPageLoop = canPageLoop != null && canPageLoop.Value;
            this._onVMChanged = new Microsoft.FSharp.Control.FSharpEvent<MELSALIN.Model.Core.ViewModelBase>();
            this._vmWillSelect = new Microsoft.FSharp.Control.FSharpEvent<string>();
            // TryFindIndex returns the first matching entry; when nothing matches, cur falls back
            // to 0 on the next line.
            FSharpOption<int> curO = Microsoft.FSharp.Collections.ListModule.TryFindIndex<VMInfo>(new Trading.Orders.ContainerClosures.MatchesCurrentKey(curKey), vmInfos);
            int cur = curO != null ? curO.Value : 0;
            int n = this._vmInfos.Length;
            // The n > 0 guard keeps the constructor from indexing an empty array; the left and
            // right names below rely on the same guard.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> curName = this.ToProp<string>(n > 0 ? this._vmInfos[cur].name : "").Invoke("CurrentName");
            this._curName = curName.Item1; this._setCurName = curName.Item2;
            // For example, with 3 views and cur 0 the left name is that of index 2 and the right
            // name that of index 1.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> leftName = this.ToProp<string>(n > 0 ? this._vmInfos[this.leftInd(cur)].name : "").Invoke("LeftName");
            this._leftName = leftName.Item1; this._setLeftName = leftName.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> rightName = this.ToProp<string>(n > 0 ? this._vmInfos[this.rightInd(cur)].name : "").Invoke("RightName");
            this._rightName = rightName.Item1; this._setRightName = rightName.Item2;
            Tuple<FSharpRef<int>, FSharpFunc<int, Unit>> curInd = this.ToProp<int>(cur).Invoke("CurrentIndex");
            this._curInd = curInd.Item1; this._setCurInd = curInd.Item2;
            // Same rule as in setCur: with 3 views, cur 0 and no looping, CanMoveToL starts false
            // and CanMoveToR true.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canL = this.ToProp<bool>(n > 1 && (this._canPageLoop || cur > 0)).Invoke("CanMoveToL");
            this._canMoveToL = canL.Item1; this._setCanMoveToL = canL.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canR = this.ToProp<bool>(n > 1 && (this._canPageLoop || cur < n - 1)).Invoke("CanMoveToR");
            this._canMoveToR = canR.Item1; this._setCanMoveToR = canR.Item2;
            // The handler is given curKey, so the key to reselect is the one passed to the
            // constructor, not the one current when the user arrives.
            this.activeDisposable = selectOnOpenUser != null
                ? Microsoft.FSharp.Control.ObservableModule.Subscribe<User>(new Trading.Orders.ContainerClosures.UserSelectionHandler(this, curKey), selectOnOpenUser.Value)
                : System.Reactive.Disposables.Disposable.Empty;
        }

        #region methods
        public MELSALIN.Model.Core.ViewModelBase CurrentVM()
        {
            return this.currentVM();
        }
        
        public MELSALIN.Model.Core.ViewModelBase LeftVM()
        {
            // Left and right wrap around regardless of _canPageLoop; only CanMoveToL/CanMoveToR
            // reflect the loop option.
            return this.toVM(this.leftInd(this._curInd.contents));
        }
        
        public MELSALIN.Model.Core.ViewModelBase RightVM()
        {
            return this.toVM(this.rightInd(this._curInd.contents));
        }
        
        /// <summary>
        /// The setter goes straight to setCur without the range check that ChangeToByInd makes, so
        /// an out-of-range value throws from the array access.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return this._curInd.contents;
            }
            set
            {
                this.setCur(value);
            }
        }
        
        public int ViewNum
        {
            get
            {
                return this._vmInfos.Length;
            }
        }
        
        public bool CanMoveToL
        {
            get
            {
                return this._canMoveToL.contents;
            }
        }
        
        public bool CanMoveToR
        {
            get
            {
                return this._canMoveToR.contents;
            }
        }
        
        /// <summary>
        /// Builds and caches the view if needed but does not make it current and fires no event.
        /// </summary>
        public MELSALIN.Model.Core.ViewModelBase VMByIndex(int ind)
        {
            return this.toVM(ind);
        }
        
        /// <summary>
        /// On an unknown key the result is 0 after an error is logged.
        /// </summary>
        public int IndexByKey(string key)
        {
            return this.indByKey(key);
        }
        
        /// <summary>
        /// No range check here; an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public string NameByInd(int i)
        {
            return this.nameByInd(i);
        }

        public string CurrentName
        {
            get
            {
                return this._curName.contents;
            }
        }

        public string LeftName
        {
            get
            {
                return this._leftName.contents;
            }
        }

        public string RightName
        {
            get
            {
                return this._rightName.contents;
            }
        }

        public bool AsRoot
        {
            get
            {
                return this.asRoot;
            }
        }
        
        public event Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase> OnVMChanged
        {
            add
            {
                this._onVMChanged.Publish.AddHandler(value);
            }
            remove
            {
                this._onVMChanged.Publish.RemoveHandler(value);
            }
        }
        
        public event Microsoft.FSharp.Control.FSharpHandler<string> VMWillSelect
        {
            add
            {
                this._vmWillSelect.Publish.AddHandler(value);
            }
            remove
            {
                this._vmWillSelect.Publish.RemoveHandler(value);
            }
        }
        
        /// <summary>
        /// Forwards to the current view, which builds it first if it has not been visited yet.
        /// </summary>
        public override void OnActivate()
        {
            this.activate();
        }
        
        public override void OnDeactivate()
        {
            this.deactivate();
        }
        
        /// <summary>
        /// Moves even when CanMoveToL is false: with looping off, index 0 of 4 still goes to 3.
        /// </summary>
        public void ChangeToLeft()
        {
            this.setCur(this.leftInd(this._curInd.contents));
        }
        
        /// <summary>
        /// Likewise wraps from the last index to 0 whatever CanMoveToR says.
        /// </summary>
        public void ChangeToRight()
        {
            this.setCur(this.rightInd(this._curInd.contents));
        }
        
        public void ChangeTo(string vmKey)
        {
            this.changeTo(vmKey);
        }
        
        /// <summary>
        /// Unlike the CurrentIndex setter, a bad index is logged and ignored here.
        /// </summary>
        public void ChangeToByInd(int ind)
        {
            this.changeToByInd(ind);
        }
        
        /// <summary>
        /// Order matters: the index is switched first, listeners are told a selection is coming,
        /// then the newly current view is activated.
        /// </summary>
        public void ToSelectVM(string vmKey)
        {
            this.changeTo(vmKey);
            this._vmWillSelect.Trigger(vmKey);
            this.activate();
        }
        
        void System.IDisposable.Dispose()
        {
            // Deactivates the current view before the cache is emptied, because deactivate goes
            // through toVM and would otherwise rebuild it.
            this.deactivate();
            Microsoft.FSharp.Collections.FSharpMap<int,MELSALIN.Model.Core.ViewModelBase> indVMMapNative = this._indVMMap;
            // The DisposeViewModel closure is applied to each cached key and view pair.
            Microsoft.FSharp.Collections.SeqModule.Iterate<System.Collections.Generic.KeyValuePair<int,MELSALIN.Model.Core.ViewModelBase>>(new Trading.Orders.ContainerClosures.DisposeViewModel(), indVMMapNative);
            // Resetting to an empty map means a toVM call after this builds a fresh view instead
            // of returning a disposed one.
            this._indVMMap = Microsoft.FSharp.Collections.MapModule.Empty<int, MELSALIN.Model.Core.ViewModelBase>();
            // Ends the open-user subscription, so the container no longer reselects curKey.
            this.activeDisposable.Dispose();
        }

        internal MELSALIN.Model.Core.ViewModelBase toVM(int i)
        {
            // An out-of-range index throws with the message (failwithf).
            if (i < 0 || i >= this._vmInfos.Length)
            {
                // The closure takes the format and both numbers and throws, so the code below runs
                // only for a valid index.
                Microsoft.FSharp.Core.FSharpFunc<string,int>.InvokeFast<int,Microsoft.FSharp.Core.Unit>(new Trading.Orders.ContainerClosures.ThrowErrorFunc(), "ind is invalid.i=%d vmInfos.len=%d", i, this._vmInfos.Length);
            }
            
            // The map is immutable, so this lookup sees only views added by earlier reassignments
            // of _indVMMap.
            Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.Core.ViewModelBase> vmO = Microsoft.FSharp.Collections.MapModule.TryFind<int,MELSALIN.Model.Core.ViewModelBase>(i, this._indVMMap);
            if (vmO != null)
            {
                return vmO.Value;
            }
            else
            {
                VMInfo vmInfo = this._vmInfos[i];
                // Creates the view from its factory with any saved JSON state for its key (None
                // when no state is stored), then caches it so the factory runs once per index.
                MELSALIN.Model.Core.ViewModelBase vm = vmInfo.vmFactory.Invoke(Microsoft.FSharp.Collections.MapModule.TryFind<string,Newtonsoft.Json.Linq.JToken>(vmInfo.key, this._keyStateMap));
                // Add returns a new map; the field must be reassigned or the view would be built
                // again on every call.
                this._indVMMap = this._indVMMap.Add(i, vm);
                return vm;
            }
        }
        
        internal int leftInd(int i)
        {
            // Wraps: with 4 views, left of 0 is 3.
            if (i == 0)
            {
                // With no views this would return -1; callers reach it only after a non-empty
                // check or through toVM.
                return this._vmInfos.Length - 1;
            }
            else
            {
                return i - 1;
            }
        }
        
        internal int rightInd(int i)
        {
            // Wraps: with 4 views, right of 3 is 0.
            if (i >= this._vmInfos.Length - 1)
            {
                // With one view, both left and right of index 0 are 0.
                return 0;
            }
            else
            {
                return i + 1;
            }
        }
        
        internal void setCur(int i)
        {
            // Setting the same index again does nothing, so no change event fires and no names are
            // recomputed.
            if (this._curInd.contents != i)
            {
                // With one view neither direction is allowed; with looping both are; otherwise
                // e.g. index 0 of 4 gives left false, right true.
                this._setCanMoveToL.Invoke(this.vmInfos.Length > 1 ? (this._canPageLoop == true? true : i > 0) : false);
                this._setCanMoveToR.Invoke(this.vmInfos.Length > 1 ? (this._canPageLoop == true? true : i < this._vmInfos.Length - 1) : false);
                // Names come from the wrapping helpers: index 3 of 4 gives current 3, left 2 and
                // right 0.
                this._setCurName.Invoke(this._vmInfos[i].name);
                this._setLeftName.Invoke(this._vmInfos[this.leftInd(i)].name);
                this._setRightName.Invoke(this._vmInfos[this.rightInd(i)].name);
                // The index is stored before the change event fires so handlers reading
                // CurrentIndex see the new value.
                this._setCurInd.Invoke(i);
                // Triggering with toVM(i) may create the view on first visit.
                this._onVMChanged.Trigger(this.toVM(i));
            }
        }
        
        internal void changeTo(string key)
        {
            // The first entry that the MatchesKey closure accepts wins, so a repeated key always
            // selects its earliest position.
            Microsoft.FSharp.Core.FSharpOption<int> indO = Microsoft.FSharp.Collections.ListModule.TryFindIndex<VMInfo>(new Trading.Orders.ContainerClosures.MatchesKey(key), this.vmInfos);
            if (indO != null)
            {
                this.setCur(indO.Value);
            }
            else
            {
                string msg = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string,string>,Microsoft.FSharp.Core.Unit,string,string,string>("changeTo failed.key=[%s] not found")).Invoke(key);
                // Nothing else happens on failure: the index, names and flags stay as they were
                // and no event fires.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, msg);
            }
        }

        internal void changeToByInd(int ind)
        {
            // Checks against the list length, which matches the array only while the two hold the
            // same entries.
            if (ind >= 0 && ind < this.vmInfos.Length)
            {
                this.setCur(ind);
            }
            else
            {
                Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<int,string>> formatF = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<int,string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<int,string>>,Microsoft.FSharp.Core.Unit,string,string,System.Tuple<int,int>>("changeToByInd failed.invalid ind=[%d] vmInfos.Len=[%d]"));
                // The curried two-argument formatter is applied to the index and the list length
                // to build the error text.
                string msg = Microsoft.FSharp.Core.FSharpFunc<int,int>.InvokeFast<string>(new Trading.Orders.ContainerClosures.CurriedStringFunc(formatF), ind, this.vmInfos.Length);
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, msg);
            }
        }

        internal int indByKey(string key)
        {
            // Uses the MatchesVmKey closure, not the MatchesKey closure that changeTo uses.
            Microsoft.FSharp.Core.FSharpOption<int> indO = Microsoft.FSharp.Collections.ListModule.TryFindIndex<VMInfo>(new Trading.Orders.ContainerClosures.MatchesVmKey(key), this.vmInfos);
            if (indO != null)
            {
                return indO.Value;
            }
            else
            {
                string msg = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string,string>,Microsoft.FSharp.Core.Unit,string,string,string>("indByKey failed.key=[%s] not found")).Invoke(key);
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, msg);
                // Returns 0 on failure, which is indistinguishable from a key found at index 0.
                return 0;
            }
        }

        internal string nameByInd(int i)
        {
            return this._vmInfos[i].name;
        }

        internal void avoidOptimizeF()
        {
            // Ends the open-user subscription early; Dispose calls Dispose on the same object
            // again later.
            this.activeDisposable.Dispose();
        }

        internal MELSALIN.Model.Core.ViewModelBase currentVM()
        {
            // Reads the index cell, so it always follows the last setCur, and may build the view
            // on first use.
            return this.toVM(this._curInd.contents);
        }
        
        internal void activate()
        {
            // Calling this on a container with no views throws from toVM.
            this.currentVM().OnActivate();
        }
        
        internal void deactivate()
        {
            // Like activate, this builds the current view if it is not cached, which is why
            // Dispose runs it before emptying the cache.
            this.currentVM().OnDeactivate();
        }
        #endregion
        
    }
}
