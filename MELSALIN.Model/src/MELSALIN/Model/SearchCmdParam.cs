namespace MELSALIN.Model
{
    using System;

    /// <summary>
    /// The parameter a search screen hands to its search command: the text typed and whether the
    /// result may open the symbol at once.
    /// </summary>
    [Serializable]
    public sealed class SearchCmdParam
    {
        internal readonly string _input;
        internal readonly bool _canAutoTransition;

        public SearchCmdParam(string input, bool canAutoTransition)
        {
            this._input = input;
            this._canAutoTransition = canAutoTransition;
        }
    }
}
