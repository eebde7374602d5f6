/*
 * Reads a DataRow column as T, returning defVal when the column holds DBNull.
 */
using System.Data;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class DataRowExtension
    {
        public static T CastAs<T>(this DataRow row, string colName, T defVal = default(T))
        {
            return row.IsNull(colName) ? defVal : (T) row[colName];
        }
    }
}
