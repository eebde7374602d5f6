/*
 * Replace missing or out-of-range nullable doubles with a caller-given fallback value.
 */
namespace BRATAFEN.BL.Common.Extensions
{
    public static class NumericExtensions
    {
        public static double NormalizeNonPositiveOrNull(this double? value, double normalizedValue)
        {
            // Zero counts as out of range here, but is kept by NormalizeNegativeOrNull.
            return (value == null || value <= 0) ? normalizedValue : value.Value;
        }

        public static double NormalizeNegativeOrNull(this double? value, double normalizedValue)
        {
            return (value == null || value < 0) ? normalizedValue : value.Value;
        }
    }
}
