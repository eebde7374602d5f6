using System;
using System.Collections.Generic;
using System.Linq;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class MathExtension
    {
        public static double SafeDivisionWhenZero(this double divident, double divisor, double defaultValue = 0d)
        {
            // Only exact zero counts; a tiny divisor still divides.
            return divisor != 0d ? divident / divisor : defaultValue;
        }

        public static double SafeDivisionWhenZero(this double? divident, double divisor, double defaultValue = 0d)
        {
            return divident == null || divisor == 0d ? defaultValue : divident.GetValueOrDefault() / divisor;
        }

        public static double? AverageKpiWeightedBy<T>(
            this List<T> values,
            Func<T, double?> getKpi,
            Func<T, double> getWeight)
        {
            if (values == null || values.Count == 0) return null;

            var totalWeight = values.Sum(getWeight);
            var weighted = values.Sum(item =>
            {
                // When all weights sum to zero, each item counts as 1, making this a plain sum.
                var weight = totalWeight == 0 ? 1 : getWeight.Invoke(item);
                var kpi = getKpi.Invoke(item);
                // A null KPI is skipped by Sum, which gives 0, not null, when every KPI is null.
                return kpi == null ? null : weight * kpi;
            });

            if (values.All(item => getKpi.Invoke(item) == null))
            {
                return null;
            }

            // With totalWeight 0 the default divides the unweighted sum by the item count. Example:
            // KPIs 0.8 and 0.6 with weights 3 and 1 give (2.4 + 0.6) / 4 = 0.75.
            return weighted.SafeDivisionWhenZero(totalWeight, weighted.Value / values.Count);
        }
    }
}
