using System;

using System.Threading;

namespace AppCommon.Util
{
    /// <summary>
    /// 提供 pcl 下使用 Threading.Timer，原本RXUI 只能用於WPF 
    /// </summary>
    /// <param name="state"></param>
    public delegate void TimerCallback(Object state);

}
