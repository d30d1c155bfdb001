/*
 * A JSON-serializable snapshot of a TRadGrid's state. It holds the filter expression, page size,
 * group-by and sort expressions, each column's filter function and value, and the grid's
 * Strediska, PracovniPomery, Deleni and Datum values. The grid constructor captures it, and
 * GetJson and ReadFromJson convert it to and from JSON text with Newtonsoft.Json. LoadToGrid
 * writes it back only into a grid whose ID matches the stored one. Enum values are stored as Int32
 * and cast back on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriDor.WebControls
{
    public class RadGridSettings
    {
        public struct ColumnSetting
        {
            /// <summary>
            /// Holds a GridKnownFunction value as Int32, which LoadToGrid casts back.
            /// </summary>
            public Int32 function;
            public String value;

            public ColumnSetting(Int32 fc, String val)
            {
                function = fc;
                value = val;
            }
        }

        public struct GridGroupByField
        {
            public String FieldName;
            public String FieldAlias;
            public String FormatString;
            public String HeaderText;
            public GridGroupByField(String fieldName, String fieldAlias, String formatString, String headerText)
            {
                FieldName = fieldName;
                FieldAlias = fieldAlias;
                FormatString = formatString;
                HeaderText = headerText;
            }
        }

        /// <summary>
        /// Each tuple holds the first select field, the first group-by field, the expression text
        /// and its index. As a public property it is written to and read from JSON, and after
        /// deserialization it is null if the JSON lacks it.
        /// </summary>
        public List<Tuple<GridGroupByField, GridGroupByField, String, Int32>> _arrayOfGridGroupByExpression { get; set; }
        public List<Tuple<String, Int32>> _sortExpresisons { get; set; }

        private Dictionary<String, ColumnSetting> _columnsSettings = new Dictionary<String, ColumnSetting>();
        private String _filterExpression = "";
        private String _id = "";
        private Int32 _pageSize = 30;
        /// <summary>
        /// These initial values remain only when the parameterless constructor is used and the JSON
        /// does not supply them.
        /// </summary>
        private Int32 _strediska = new Strediska().GetValueInt;
        private Int32 _pracPom = new PracovniPomery().GetValueInt;
        private Int32 _deleni = new Deleni().GetValueInt;
        private DateS _datum = new DateS();

        public RadGridSettings(TRadGrid grid)
        {
            _id = grid.ID;
            _filterExpression = grid.MasterTableView.FilterExpression;
            _pageSize = grid.MasterTableView.PageSize;
            _strediska = grid.Strediska.GetValueInt;
            _pracPom = grid.PracovniPomery.GetValueInt;
            _deleni = grid.Deleni.GetValueInt;
            _datum = grid.Datum;

            _arrayOfGridGroupByExpression = new List<Tuple<GridGroupByField, GridGroupByField, String, Int32>>();
            _sortExpresisons = new List<Tuple<String, Int32>>();

            foreach (Telerik.Web.UI.GridGroupByExpression x in grid.MasterTableView.GroupByExpressions)
            {
                // Only the first select field and the first group-by field of each expression are
                // kept.
                if (x.SelectFields.Count == 0 || x.GroupByFields.Count == 0) continue; //nechceme ukládat undefined

                _arrayOfGridGroupByExpression.Add(
                    new Tuple<GridGroupByField, GridGroupByField, String, Int32>(
                        new GridGroupByField(x.SelectFields[0].FieldName, x.SelectFields[0].FieldAlias, x.SelectFields[0].FormatString, x.SelectFields[0].HeaderText),
                        new GridGroupByField(x.GroupByFields[0].FieldName, x.GroupByFields[0].FieldAlias, x.GroupByFields[0].FormatString, x.GroupByFields[0].HeaderText),
                        x.Expression,
                        x.Index
                    )
                );
            }

            foreach (Telerik.Web.UI.GridColumn x in grid.MasterTableView.Columns)
            {
                // UniqueName is the dictionary key, so a blank one aborts the whole capture.
                if (String.IsNullOrWhiteSpace(x.UniqueName))
                    throw new ArgumentNullException("Sloupec nemá vypněný UniqueName");

                setCol(x.UniqueName, x.CurrentFilterValue, (Int32)x.CurrentFilterFunction);
            }

            foreach (Telerik.Web.UI.GridSortExpression x in grid.MasterTableView.SortExpressions)
            {
                _sortExpresisons.Add(new Tuple<String, Int32>(x.FieldName, (Int32)x.SortOrder));
            }
        }

        public RadGridSettings()
        {
        }

        public bool LoadToGrid(TRadGrid grid)
        {
            try
            {
                // Settings saved for another grid ID change nothing and still return true. False
                // comes only from an exception caught below, and by then the earlier settings may
                // already be applied.
                if (_id == grid.ID)
                {
                    grid.MasterTableView.FilterExpression = _filterExpression;

                    if (!String.IsNullOrWhiteSpace(_filterExpression))
                    {
                        // A non-empty saved filter turns column filtering on. An empty one leaves
                        // the grid's setting unchanged.
                        grid.AllowFilteringByColumn = true;
                    }

                    grid.MasterTableView.PageSize = _pageSize;

                    grid.Strediska.SetValue = _strediska;
                    grid.PracovniPomery.SetValue = _pracPom;
                    grid.Deleni.SetValue = _deleni;
                    grid.Datum = _datum;

                    // The saved groups and sorts replace the grid's own, so the grid comes back as saved.
                    grid.MasterTableView.GroupByExpressions.Clear();
                    grid.MasterTableView.SortExpressions.Clear();
                    // If the lists are null, as after reading JSON without them, this loop throws
                    // and the method returns false.
                    foreach (Tuple<GridGroupByField, GridGroupByField, String, int> x in _arrayOfGridGroupByExpression)
                    {
                        Telerik.Web.UI.GridGroupByExpression gge = new Telerik.Web.UI.GridGroupByExpression();
                        Telerik.Web.UI.GridGroupByField g;

                        g = new Telerik.Web.UI.GridGroupByField();
                        g.FieldName = x.Item1.FieldName;
                        g.HeaderText = x.Item1.HeaderText;
                        g.FormatString = x.Item1.FormatString;
                        g.FieldAlias = x.Item1.FieldAlias;
                        gge.SelectFields.Add(g);

                        g = new Telerik.Web.UI.GridGroupByField();
                        g.FieldName = x.Item2.FieldName;
                        g.HeaderText = x.Item2.HeaderText;
                        g.FormatString = x.Item2.FormatString;
                        g.FieldAlias = x.Item2.FieldAlias;
                        gge.GroupByFields.Add(g);

                        grid.MasterTableView.GroupByExpressions.Add(gge);
                    }

                    foreach (Tuple<String, int> x in _sortExpresisons)
                    {
                        Telerik.Web.UI.GridSortExpression sort = new Telerik.Web.UI.GridSortExpression();

                        sort.FieldName = x.Item1;
                        // The Int32 saved from GridSortOrder is cast back here.
                        sort.SortOrder = (Telerik.Web.UI.GridSortOrder)x.Item2;

                        grid.MasterTableView.SortExpressions.Add(sort);
                    }

                    foreach (KeyValuePair<String, ColumnSetting> x in _columnsSettings)
                    {
                        Telerik.Web.UI.GridColumn column = grid.MasterTableView.GetColumn(x.Key);
                        // Saved columns that the grid does not have are skipped.
                        if (column == null) continue;

                        column.CurrentFilterFunction = (Telerik.Web.UI.GridKnownFunction)x.Value.function;
                        column.CurrentFilterValue = x.Value.value;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The getter returns the live dictionary, so changes made to it alter what LoadToGrid
        /// applies.
        /// </summary>
        public Dictionary<String, ColumnSetting> ColumnsSettings
        {
            get
            {
                return _columnsSettings;
            }
            set
            {
                _columnsSettings = value;
            }
        }

        public String FilterExpression
        {
            get
            {
                return _filterExpression;
            }
            set
            {
                _filterExpression = value;
            }
        }

        public Int32 PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        public Int32 Strediska
        {
            get
            {
                return _strediska;
            }
            set
            {
                _strediska = value;
            }
        }

        public Int32 PracPom
        {
            get
            {
                return _pracPom;
            }
            set
            {
                _pracPom = value;
            }
        }

        public Int32 Deleni
        {
            get
            {
                return _deleni;
            }
            set
            {
                _deleni = value;
            }
        }

        public DateS Datum
        {
            get
            {
                return _datum;
            }
            set
            {
                _datum = value;
            }
        }

        public String ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public void setCol(String uniqueName, String value, Int32 function)
        {
            // Add throws ArgumentException when uniqueName is already present, for example when
            // two grid columns share a UniqueName.
            _columnsSettings.Add(uniqueName, new ColumnSetting(function, value));
        }

        public static RadGridSettings ReadFromJson(String json)
        {
            try
            {
                // Newtonsoft.Json creates the object through the parameterless constructor and
                // fills its public properties. Malformed JSON returns null here instead of
                // throwing.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<RadGridSettings>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public String GetJson()
        {
            // All public properties are written, including the two list properties whose names
            // start with an underscore. The private fields reach JSON only through these
            // properties.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
