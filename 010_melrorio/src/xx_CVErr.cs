namespace melrorio
{
    /// <summary>
    /// Excel error values (#DIV/0!, #N/A, ...) reach .NET through COM as these Int32 codes.
    /// </summary>
    public static class xx_CVErr
    {
        public const int ErrDiv0 = -2146826281;
        public const int ErrNA = -2146826246;
        public const int ErrName = -2146826259;
        public const int ErrNull = -2146826288;
        public const int ErrNum = -2146826252;
        public const int ErrRef = -2146826265;
        public const int ErrValue = -2146826273;

        /// <summary>
        /// True when a cell value is one of Excel's error values.
        /// </summary>
        public static bool IsCVErr(object cellValue)
        {
            if (!(cellValue is int))
            {
                return false;
            }
            switch ((int)cellValue)
            {
                case ErrDiv0:
                case ErrNA:
                case ErrName:
                case ErrNull:
                case ErrNum:
                case ErrRef:
                case ErrValue:
                    return true;
            }
            return false;
        }
    }
}
