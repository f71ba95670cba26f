namespace AppCommon
{
    /// <summary>
    /// Implemented per platform to change the allowed screen orientations.
    /// </summary>
    public interface IOrientation
    {
        // For 漸層色 workaround
        void SetAll();

        // 圖表切換橫向後無法完整顯示的 workaround
        void SetPortrait();
    }
}
