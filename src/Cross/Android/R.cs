namespace Cross.Android {
    /// <summary>
    /// Androidのリソース(android.R)
    /// </summary>
    public static class R {
        /// <summary>
        /// android.R.drawable のID
        /// </summary>
        public enum drawable {
            none = 0,
            ic_dialog_alert = 0x01080027,
        }
    }
}
