namespace Altavan.Library
{
    /// <summary>
    /// Numeric constants of the library.
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// The smallest length told apart from zero: the tolerance that double.EQ compares with by default.
        /// </summary>
        public const double Eps = 1e-9;
    }
}
