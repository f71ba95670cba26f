/*
 * Adapts a REST request into a function from unit to async: on each call, the stored url, query
 * parameters, converter and error callback go to a new RestRequestBody.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model {
  public static partial class RestUtil {
    internal sealed partial class RestRequestInvoker : FSharpFunc<Unit, FSharpAsync<Unit>> {
      internal RestRequestInvoker(
        string url,
        string qp,
        FSharpFunc<JToken, Unit> convF,
        FSharpFunc<Unit, Unit> onErrF)
      {
        this.url = url;
        this.QueryParams = qp;
        this.convF = convF;
        this.onErrF = onErrF;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // Because of Delay, nothing runs until the returned async is started.
        var body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          new RestRequestBody(url, QueryParams, convF, onErrF));
        return AsyncPrimitives.MakeAsync<Unit>(new AsyncActivationAdapter(body));
      }
    }
  }
}
