/*
 * Builds a white panel with a close button and a paged grid of employees found by a search text,
 * read through an ObjectDataSource that calls NajdiZam on AlriDor.Funkce.Pracovnici. The text
 * lives in SearchCriteria, and DataBind copies it into the data source parameter and binds the
 * grid. When a row is chosen, or when exactly one row comes back, the employee number is passed to
 * OsCisloZmena.Nastavit. Closing the panel, choosing a row or a single hit registers the startup
 * script that sets avce_zobr to false.
 */
using AlriDor.Funkce;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Panel zobrazující výsledek hledání podle OS čísla, jména, příjmení.
    /// </summary>
    [ToolboxData("<{0}:SearchZamPanel runat=server></{0}:SearchZamPanel>")]
    public class SearchZamPanel : CompositeControl

    {
        #region Objekty
        private TGridView _grid;
        private ObjectDataSource _ds;
        #endregion

        #region Vlastnosti
        
        /// <summary>
        /// Kept in ViewState so the text survives postbacks; returns an empty string until set.
        /// </summary>
        public String SearchCriteria
        {
            get
            {
                if (this.ViewState["SearchCriteria"] != null)
                    return (String)this.ViewState["SearchCriteria"];
                else
                    return "";
            }

            set
            {
                this.ViewState["SearchCriteria"] = value;
            }
        }
        #endregion

        #region SearchZamPanel
        public SearchZamPanel(string searchKriteria)
        {
            SearchCriteria = searchKriteria;
        }

        public SearchZamPanel()
        {
        }
        #endregion

        #region Standardní zavádění do stránky
        protected override void CreateChildControls()
        {
            // Clearing first lets the control tree be rebuilt without duplicates. Without a page
            // nothing is built, so _grid and _ds stay null.
            Controls.Clear();
            if (Page == null)
                return;

            //pro border
            Panel panelSearch = new Panel();

            Panel panelCloseButton = new Panel();
            panelCloseButton.Attributes["align"] = "right";
            panelCloseButton.Style.Add(HtmlTextWriterStyle.PaddingRight, "4px");
            panelCloseButton.Style.Add(HtmlTextWriterStyle.PaddingBottom, "4px");

            ImageButton closeButton = new ImageButton();
            closeButton.ImageUrl = "~/Images/close.png";
            closeButton.Command += new CommandEventHandler(closeButton_Command);

            panelCloseButton.Controls.Add(closeButton);

            panelSearch.Controls.Add(panelCloseButton);
            panelSearch.BackColor = Color.White;
            panelSearch.Style.Add(HtmlTextWriterStyle.Padding, "10px");

            _grid = new TGridView();
            _grid.ID = "grid_search_zam";
            _grid.SelectedIndexChanged += new EventHandler(grid_SelectedIndexChanged);
            _grid.RowDataBound += new GridViewRowEventHandler(_grid_RowDataBound);
            _grid.DataBound += new EventHandler(_grid_DataBound);
            _grid.PreRender += new EventHandler(_grid_PreRender);

            // The key column makes DataKeys[0]["os_cislo"] and SelectedValue return the employee
            // number used by the handlers below.
            _grid.DataKeyNames = new string[] { "os_cislo" };
            _grid.EnableTheming = true;

            //héček
            var tlacitko = new TemplateField();
            tlacitko.ItemTemplate = new TemplateClass(ListItemType.Item, "", "SELECT");
            tlacitko.EditItemTemplate = new TemplateClass(ListItemType.EditItem, "", "SELECT");
            tlacitko.FooterTemplate = new TemplateClass(ListItemType.Footer, "", "SELECT");
            _grid.Columns.Add(tlacitko);

            BoundField col = new BoundField();
            col.DataField = "os_cislo";
            col.SortExpression = "os_cislo";
            col.HeaderText = "Os. číslo";
            _grid.Columns.Add(col);

            col = new BoundField();
            col.DataField = "prijmeni";
            col.SortExpression = "prijmeni";
            col.HeaderText = "Příjmení";
            _grid.Columns.Add(col);

            col = new BoundField();
            col.DataField = "jmeno";
            col.SortExpression = "jmeno";
            col.HeaderText = "Jméno";
            _grid.Columns.Add(col);

            col = new BoundField();
            col.DataField = "kmen_str";
            col.SortExpression = "kmen_str";
            col.HeaderText = "Kmen. stř.";
            _grid.Columns.Add(col);

            col = new BoundField();
            col.DataField = "datum_nastupu";
            col.SortExpression = "datum_nastupu";
            col.HeaderText = "Dat. nástupu";
            col.HtmlEncode = false;
            // Dates use the current culture's short date pattern and are right-aligned.
            col.DataFormatString = "{0:d}";
            col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            _grid.Columns.Add(col);

            col = new BoundField();
            col.DataField = "datum_vystupu";
            col.SortExpression = "datum_vystupu";
            col.HeaderText = "Dat. výstupu";
            col.HtmlEncode = false;
            col.DataFormatString = "{0:d}";
            col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
            _grid.Columns.Add(col);


            panelSearch.Controls.Add(_grid);


            // The search parameter starts empty; DataBind replaces its default value with
            // SearchCriteria before the grid is bound.
            _ds = new ObjectDataSource("AlriDor.Funkce.Pracovnici", "NajdiZam");
            _ds.ID = "ds_search";
            _ds.SelectParameters.Add("search", TypeCode.String, string.Empty);

            panelSearch.Controls.Add(_ds);

            _grid.ShowEmptyTable = true;
            // The single-hit checks in DataBound and PreRender need one row and one page, so with
            // 30 rows per page only a result of exactly one record triggers them.
            _grid.PageSize = 30;
            _grid.AllowPaging = true;

            Controls.Add(panelSearch);

        }

        private void closeButton_Command(object sender, CommandEventArgs e)
        {
            // All three hide calls use the same type and the key avce_hide, so a request that
            // reaches more than one of them still emits the script once.
            ScriptManager.RegisterStartupScript(this, GetType(), "avce_hide", "avce_zobr=false;", true);
        }
        private void _grid_PreRender(object sender, EventArgs e)
        {
            // A single match (one row on the only page) is selected automatically in DataBound,
            // so the panel also hides itself.
            if (((TGridView)sender).Rows.Count == 1 && ((TGridView)sender).PageCount == 1)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "avce_hide", "avce_zobr=false;", true);
            }

        }

        private void _grid_DataBound(object sender, EventArgs e)
        {
            var grid = (TGridView)sender;
            if (grid.Rows.Count == 1 && grid.PageCount == 1)
            {
                // With one result (one row on the only page), DataKeys[0] is that row and its
                // employee number is sent on straight away.
                decimal osCislo = Convert.ToDecimal(grid.DataKeys[0]["os_cislo"]);
                // The panel itself is passed as the source of the change.
                OsCisloZmena.Nastavit(this, osCislo);
            }
        }

        private void _grid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are coloured; header, footer and pager rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DateTime datNastup = (DateTime)DataBinder.Eval(e.Row.DataItem, "datum_nastupu");

                // A DBNull exit date means no exit is recorded, and the row keeps its colour.
                // Example: an exit date of yesterday turns the row red, while today or any later
                // date does not, since the comparison is against today's date at midnight.
                if (DataBinder.Eval(e.Row.DataItem, "datum_vystupu") != DBNull.Value)
                {
                    DateTime datVystup = Convert.ToDateTime(DataBinder.Eval(e.Row.DataItem, "datum_vystupu"));
                    if (datVystup < DateTime.Now.Date)
                        e.Row.BackColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Binduje hledaný výraz, nikoliv control.
        /// </summary>
        public override void DataBind()
        {
            // With empty criteria nothing is bound, so the data source is never queried with an
            // empty search.
            if (!String.IsNullOrEmpty(SearchCriteria))
            {
                // Child controls must exist before _ds and _grid are touched; this call also
                // builds them when DataBind runs before the normal creation point.
                EnsureChildControls();
                _ds.SelectParameters[0].DefaultValue = SearchCriteria;
                // The grid is linked to the data source only here, so no data is loaded before
                // search text exists.
                _grid.DataSourceID = "ds_search";
                base.DataBind();
            }
        }

        private void grid_SelectedIndexChanged(object sender, EventArgs e)
        {
            TGridView grid = (TGridView)sender;
            // SelectedValue is the os_cislo data key of the chosen row.
            OsCisloZmena.Nastavit(this, Convert.ToDecimal(grid.SelectedValue.ToString()));

            ScriptManager.RegisterStartupScript(this, GetType(), "avce_hide", "avce_zobr=false;", true);
        }
        #endregion
    }
}
