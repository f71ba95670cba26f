/*
 * Builds a view container view model from a sequence of registered keys, turning each key into its
 * VMInfo through the shared registration map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class ContainerUtil
  {
    public static ViewModelBase toContainerF(string vmKey, IEnumerable<string> keys, string curKey, FSharpOption<JToken> jtOpt)
    {
      // ToList forces the lazy Seq.map at once, so a key missing from _keyToVMInfoMap throws
      // KeyNotFoundException during this call rather than later. The keys keep their order.
      return new ViewContainerVM(vmKey, SeqModule.ToList<VMInfo>(SeqModule.Map<string, VMInfo>(new KeyToVmInfoMapper(), keys)), curKey, true, FSharpList<Tuple<string, JToken>>.Empty, null, null);
    }

    [Serializable]
    internal sealed partial class KeyToVmInfoMapper : FSharpFunc<string, VMInfo>
    {
      [DebuggerNonUserCode]
      internal KeyToVmInfoMapper()
      {
      }

      // The key must have been registered through VMInfoUtil.registVMInfos.
      public override VMInfo Invoke(string key)
      {
        return VMInfoUtil._keyToVMInfoMap[key];
      }
    }
  }
}
