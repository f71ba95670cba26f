/*
 * Keeps a key-to-VMInfo lookup whose storage is VMInfoRegistry.VMInfoByKey. registVMInfos folds a
 * list of descriptions into that immutable F# map and stores the new map, and keyToVMInfo reads
 * from it, so registration must happen before lookup.
 */
using System;
using System.Collections.Concurrent;
using SQLite;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.Environment;

namespace MELSALIN.Model
{
    public static class VMInfoUtil
    {
        public static Microsoft.FSharp.Collections.FSharpMap<string, VMInfo> _keyToVMInfoMap
        {
            get { return VMInfoRegistry.VMInfoByKey; }
            set { VMInfoRegistry.VMInfoByKey = value; }
        }

        /// <summary>
        /// The description registered under key (AppCommon's ViewMgr makes a tab's view model
        /// through it); an unregistered key throws KeyNotFoundException.
        /// </summary>
        public static VMInfo keyToVMInfo(string key)
        {
            return _keyToVMInfoMap[key];
        }

        public static void registVMInfos(Microsoft.FSharp.Collections.FSharpList<MELSALIN.Model.VMInfo> vmInfos)
        {
            // Add replaces an existing key, so if two descriptions share key "x" the later one in
            // the list wins; an empty list stores the map unchanged.
            _keyToVMInfoMap = ListModule.Fold(FuncConvert.FromFunc<FSharpMap<string, VMInfo>, VMInfo, FSharpMap<string, VMInfo>>((m, vmInfo) =>
             {
                 var key = vmInfo.key;
                 return m.Add(key, vmInfo);

             }), _keyToVMInfoMap, vmInfos);
        }

    }

}
