/*
 * A serializable view model whose Title reads the integer currently held in the reference cell
 * _title, so it follows later changes to that cell.
 */
using System;
using System.Runtime.CompilerServices;

using MELSALIN.Common;

using Newtonsoft.Json.Linq;

using Microsoft.FSharp.Core;

namespace MELSALIN.Model.Core
{
    // Mutable for ViewModel, because SerializableAttribute
    [Serializable]
    public class InnerVM : ViewModelBase
    {
        internal FSharpRef<int>    _title;
        public int Title
        {
            get
            {
                return _title.contents;
            }
        }
    }
}
