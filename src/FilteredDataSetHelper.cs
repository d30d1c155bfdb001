using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Web.UI;

namespace AlriDor.WebControls
{

    /// <summary>
    /// Builds a view over the table, sorted and filtered. A failed parameter lookup leaves the view
    /// unfiltered; it never yields an empty view.
    /// </summary>
    internal static class FilteredDataSetHelper
    {
        public static DataView CreateFilteredDataView(DataTable table, string sortExpression, string filterExpression, IDictionary filterParameters)
        {
            DataView dataView = new DataView(table);

            if (!String.IsNullOrEmpty(sortExpression))
            {
                dataView.Sort = sortExpression;
            }

            string filter = filterExpression;
            if (!String.IsNullOrEmpty(filter))
            {
                bool hasNullValues = false;

                // RowFilter should accept null values for parameters. The
                // Parameter class drops the name (i.e. column name) of the parameter, so
                // we must reconstruct the column info here by index.
                object[] values = new object[filterParameters.Count];
                int index = 0;
                // Stops at the first null value. Values after it stay null in the array, and the
                // filter below is then never applied.
                foreach (DictionaryEntry entry in filterParameters)
                {
                    if (entry.Value != null)
                    {
                        values[index] = entry.Value;
                        index++;
                    }
                    else
                    {
                        hasNullValues = true;
                        break;
                    }
                }

                // Fills {0}, {1}, ... with the parameter values in dictionary order. Invariant
                // culture keeps decimal points and dates culture-neutral inside the filter text.
                filter = String.Format(CultureInfo.InvariantCulture, filter, values);

                // If any parameter is null, RowFilter stays unset, so every row of the table is
                // visible.
                if (!hasNullValues)
                {
                    dataView.RowFilter = filter;
                }
            }

            return dataView;
        }

        // returns a DataTable from the provided DataTable or DataSet
        // If the supplied object is a DataSet, it returns the first table.
        public static DataTable GetDataTable(Control owner, object dataObject)
        {
            DataSet dataSet = dataObject as DataSet;
            if (dataSet != null)
            {
                if (dataSet.Tables.Count == 0)
                {
                    throw new InvalidOperationException(SR.GetString("FilteredDataSetHelper_DataSetHasNoTables", owner.ID));
                }
                return dataSet.Tables[0];
            }
            else
            {
                // Returns null when the object is neither a DataSet nor a DataTable.
                return dataObject as DataTable;
            }
        }
    }
}
