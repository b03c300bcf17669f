namespace AlneLor.Data.Helper
{
    /// <summary>
    /// Element type codes of the Cylenix axis files.
    /// </summary>
    public static class AxisTypeUtil
    {
        /// <summary>
        /// Codes 0 to 19 are the axis types of the same value; any other code gives NONE.
        /// </summary>
        public static AxisType ToAxisType(int code)
        {
            return StringToEnum.ToAxisType(code);
        }
    }
}
