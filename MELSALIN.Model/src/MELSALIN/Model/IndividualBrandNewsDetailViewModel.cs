/*
 * Gives IndividualBrandNewsDetailViewModel a postVMsg property: an F# function that passes each
 * view message and this instance to GlobalDef.postVMsg, returning null as the F# unit value.
 */
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    partial class IndividualBrandNewsDetailViewModel
    {
        public FSharpFunc<ViewMessage, Unit> postVMsg
        {
            get
            {
                return FSharpFunc<ViewMessage, Unit>.FromConverter(vMsg =>
                {
                    GlobalDef.postVMsg(this, vMsg);
                    return null;
                });
            }
        }
    }
}
