using Xamarin.Forms.Internals;

namespace AppCommon
{
    /// <summary>
    /// 接收某個值當作 command </br> 
    /// 目前是型態為 [GoToCategory,###]
    /// </summary>
    public interface ICommandable
    {
        /// <summary>
        /// Takes a command string in the form "[GoToCategory,###]".
        /// </summary>
        void DoCmd(string cmd);
    }

}
