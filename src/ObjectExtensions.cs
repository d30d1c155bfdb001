using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Telerik.Web.UI;

namespace AlriDor.Extensions
{
    /// <summary>
    /// Pomocné a rozšiřující metody.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Převede číslo nebo číselný text na T; false pro null, DBNull, prázdný nebo nečíselný text.
        /// Na celočíselný typ se ořízne k nule (0.5 → 0). invariantCulture: text se čte invariantně (true), jinak v aktuální kultuře.
        /// </summary>
        public static bool TryParse<T>(object value, out T result, bool invariantCulture)
        {
            result = default(T);
            if (value == null)
                return false;
            try
            {
                CultureInfo kultura = invariantCulture ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
                decimal d = Convert.ToDecimal(value is string s ? s.Trim() : value, kultura);
                Type typ = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                result = (T)Convert.ChangeType(typ.IsIntegerNumer() ? decimal.Truncate(d) : d, typ, kultura);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Všichni potomci kontrolky typu T.</summary>
        public static List<T> FindControlRecursive<T>(this Control control)
        {
            List<T> list = new List<T>();
            foreach (Control c in control.Controls)
            {
                if (c is T t)
                    list.Add(t);
                list.AddRange(c.FindControlRecursive<T>());
            }
            return list;
        }

        /// <summary>Sloupce typu T z MasterTableView i z detailních tabulek.</summary>
        public static List<T> GetAllColumns<T>(this RadGrid grid)
        {
            return Sloupce<T>(grid.MasterTableView).ToList();
        }

        private static IEnumerable<T> Sloupce<T>(GridTableView view)
        {
            return view.Columns.OfType<T>().Concat(view.DetailTables.Cast<GridTableView>().SelectMany(Sloupce<T>));
        }

        /// <summary>Text před posledním oddělovačem, nebo celý text.</summary>
        public static string CutFromRight(this string text, string separator)
        {
            int i = text.LastIndexOf(separator, StringComparison.Ordinal);
            return i < 0 ? text : text.Substring(0, i);
        }

        /// <summary>True pro celočíselné typy (i nullable).</summary>
        public static bool IsIntegerNumer(this Type type)
        {
            Type typ = Nullable.GetUnderlyingType(type) ?? type;
            TypeCode kod = Type.GetTypeCode(typ);
            return !typ.IsEnum && kod >= TypeCode.SByte && kod <= TypeCode.UInt64;
        }
    }
}
