/*
 * Extends Telerik's RadGrid with feature presets chosen by a flags enum, per-user storage of grid
 * settings, an edit lock, Enter-to-filter boxes and adjusted Excel export. OnInit turns the
 * KSGridType flags into RadGrid settings and fixed filter widths. OnLoad loads stored settings on
 * the first request and hooks a handler for time columns. OnPreRender passes texts through
 * WebControlHelper.ZmenaTextu, emits CSS and client scripts, writes four helper objects back to
 * ViewState and, when the private _save flag is up, saves the settings. The edit lock acts
 * client-side, by wrapping client event handlers with pridejJavaScript, and server-side, by
 * cancelling commands in OnItemCommand and OnBatchEditCommand.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.UI.WebControls;
using AlriDor;
using Telerik.Web.UI;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using AlriDor.Extensions;
using System.Globalization;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Implements IUserSetting through LoadUserSetting and SaveUserSetting, which both go through
    /// the key-based storage at the end of the class. Most options live in ViewState, and two of
    /// them live in Session when view state is off. The rest are plain fields that hold only for
    /// the current request unless they are set again, for example from markup.
    /// </summary>
    public class TRadGrid : RadGrid, IUserSetting
    {
        /// <summary>
        /// Values are combined with | and tested with HasFlag in OnInit. Filtrovani and Agregace
        /// each carry an extra bit, so Filtrovani (33) also satisfies HasFlag(Command) and Agregace
        /// (258) also satisfies HasFlag(Footer). With Filtrovani alone the grid therefore also gets
        /// a top command item, and OnLoad then requires a GridCommandItemControl. Vse (511) sets
        /// all nine bits.
        /// </summary>
        [Flags]
        public enum KSGridTypes
        {
            None = 0,
            Command = 1,
            Footer = 2,
            Pager = 4,
            AutoFit = 8,
            Trizeni = 16,
            Filtrovani = 32 + 1,
            Grupovani = 64,
            Rolovani = 128,
            Agregace = 256 + 2,
            Vse = 511
        }

        private bool _autoFilterWidth = true;
        private bool _defaultFilter = true;
        /// <summary>
        /// These are default instances created in the constructor. The matching properties prefer
        /// the ViewState copy once one has been stored.
        /// </summary>
        private DateS _datum;
        private Strediska _strediska;
        private PracovniPomery _pracPom;
        private Deleni _deleni;
        private bool _autoMasterGridWidth;
        /// <summary>
        /// Gates both loading and saving of stored settings, and decides whether SetSave raises
        /// _save.
        /// </summary>
        private bool _useSaveSetting;
        /// <summary>
        /// Raised by sort, filter, page-size and grouping changes, by ClearFilter and by SetSave.
        /// OnPreRender saves once and lowers it, so several changes in one request give a single
        /// save.
        /// </summary>
        private bool _save = false;
        /// <summary>
        /// Each helper object is given this grid. The property getters call SetParentGrid again on
        /// copies read from ViewState.
        /// </summary>
        public TRadGrid()
        {
            _strediska = new Strediska(this);
            _pracPom = new PracovniPomery(this);
            _datum = new DateS(this);
            _deleni = new Deleni(this);
        }

        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        ///<summary>
        ///Nastavení datumu od do
        ///</summary>
        public DateS Datum
        {
            // A stored ViewState object takes precedence over the field. It is cast, re-linked to
            // this grid with SetParentGrid and also kept in _datum.
            get
            {
                if (ViewState["RadGridDatumObjects"] != null)
                {
                    _datum = (DateS)ViewState["RadGridDatumObjects"];
                    _datum.SetParentGrid(this);
                    return _datum;
                }
                else
                {
                    return _datum;
                }
            }
            set
            {
                // Storing the value in ViewState as well as the field lets it survive postbacks.
                // OnPreRender writes the current object back again before rendering.
                ViewState["RadGridDatumObjects"] = value;
                _datum = value;
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        ///<summary>
        ///Nastavení oddělení a odchylek
        ///</summary>
        public Deleni Deleni
        {
            get
            {
                // Follows the same pattern as Datum: the ViewState copy is re-linked and kept in
                // _deleni.
                if (ViewState["RadGridDeleniObjects"] != null)
                {
                    _deleni = (Deleni)ViewState["RadGridDeleniObjects"];
                    _deleni.SetParentGrid(this);
                    return _deleni;
                }
                else
                {
                    return _deleni;
                }
            }
            set
            {
                ViewState["RadGridDeleniObjects"] = value;
                _deleni = value;
            }
        }

        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        /// <summary>
        /// Nastaví pomocí dat o strediscích
        /// </summary>
        public Strediska Strediska
        {
            get
            {
                // Unlike Datum and Deleni, the ViewState copy is returned without being stored in
                // _strediska. The field is used only while ViewState holds nothing under this key.
                if (ViewState["RadGridStrediskaObjects"] != null)
                {
                    Strediska load = (Strediska)ViewState["RadGridStrediskaObjects"];
                    load.SetParentGrid(this);
                    return load;
                }
                else
                {
                    return _strediska;
                }
            }
            set
            {
                ViewState["RadGridStrediskaObjects"] = value;
                _strediska = value;
            }
        }
        /// <summary>
        /// Queues a save for this request's OnPreRender. A call made while UseSaveSetting is off is
        /// not remembered, even if the setting is switched on later.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(null)]
        public void SetSave()
        {
            if (_useSaveSetting)
            {
                _save = true;
            }
            
        }

        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        /// <summary>
        /// Nastaví parametry pracovního poměru
        /// </summary>
        public PracovniPomery PracovniPomery
        {
            get
            {
                // Returns the re-linked ViewState copy without storing it in _pracPom, as
                // Strediska does.
                if (ViewState["RadGridPracPomObjects"] != null)
                {
                    PracovniPomery load = (PracovniPomery)ViewState["RadGridPracPomObjects"];
                    load.SetParentGrid(this);
                    return load;
                }
                else
                {
                    return _pracPom;
                }
            }
            set
            {
                ViewState["RadGridPracPomObjects"] = value;
                _pracPom = value;
            }
        }

        [Category("Behavior")]
        [Description("Vrati kontrolku, která je v gridcommanditemcontrol")]
        [DefaultValue(null)]
        public object GetGridCommandItem(string ID, Type type)
        {
            // Searches only the first command item of the master table with
            // WebControlHelper.FindControlRecursive. Any exception, including the index error when
            // no command item exists, gives null.
            try
            {
                GridCommandItem commandItem = (GridCommandItem)MasterTableView.GetItems(GridItemType.CommandItem)[0];
                return WebControlHelper.FindControlRecursive(commandItem, ID, type);
            }
            catch
            {
                return null;
            }
        }

        [Category("Behavior")]
        [Description("Vrati  gridcommanditemcontrol")]
        [DefaultValue(null)]
        public GridCommandItemControl GetGridCommandItemControl
        {
            get
            {
                try
                {
                    // The recursive search runs on every read, and OnPreRender reads this property
                    // several times. Any exception becomes null, which OnLoad treats as a missing
                    // control.
                    return MasterTableView.FindControlRecursive<GridCommandItemControl>().FirstOrDefault();
                }
                catch
                {
                    return null;
                }
            }
        }

        [Category("Behavior")]
        [Bindable(BindableSupport.No)]
        [DefaultValue("")]
        public string FindDataKeyName
        {
            get
            {
                // Returns an empty string rather than null when nothing was stored.
                // FindRowByKeyValue overloads that take no key name use this value.
                if (ViewState["FindDataKeyName"] != null)
                    return (string)ViewState["FindDataKeyName"];
                else
                    return "";
            }
            set { ViewState["FindDataKeyName"] = value; }
        }

        [Category("Behavior")]
        [Bindable(BindableSupport.No)]
        [DefaultValue("")]
        public string FindDataKeyValue
        {
            get
            {
                // Returns an empty string when unset. It is the key value searched by the
                // parameterless and bool-only FindRowByKeyValue overloads.
                if (ViewState["FindDataKeyValue"] != null)
                    return (string)ViewState["FindDataKeyValue"];
                else
                    return "";
            }
            set { ViewState["FindDataKeyValue"] = value; }
        }

        /// <summary>
        /// Umožňuje zadání vlastnosti ve které se naleze ID vlastnosti, pokud je zadána hodnota
        /// nula pak se dáva automaticky získává ID práv na základě vlastnosti PM$MASTER$
        /// vlastnosti se získávají podle nastavení gridu na vstupu. Takže si pozor na nastavení v gridu.
        /// </summary>
        [Description("Umožňuje zadání vlastnosti podle které se aplikují práva na editaci.")]
        [Category("Misc")]
        [DefaultValue(0)]
        public int IdPravaEditace { get; set; }

        /// <summary>
        /// Checked in OnItemCommand before the save and delete notifications. As a plain
        /// auto-property it is not kept in ViewState, so it must be set on every request.
        /// </summary>
        [Description("Umožňuje vypnout notifikaci o uložení dat.")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool NotifikaceDisable { get; set; }

        /// <summary>
        /// Umožní nastavit editaci gridu
        /// </summary>
        [Description("Zakazuje a povoluje editaci")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool EditaceZakazana
        {
            // With view state on, the flag is kept in ViewState. With it off, it is kept in
            // Session under the ClientID plus a suffix, so it lasts across requests of that
            // session and the key depends only on the ClientID. A missing value reads as false.
            get
            {
                if (EnableViewState)
                {
                    object s = ViewState["RGEditaceZakazana"];
                    return s == null ? false : (bool)s;
                }
                else
                {
                    object s = Page.Session[this.ClientID + "_RGEditaceZakazana"];
                    return s == null ? false : (bool)s;
                }
            }
            set
            {
                if (EnableViewState)
                {
                    ViewState["RGEditaceZakazana"] = value;
                }
                else
                {
                    Page.Session[this.ClientID + "_RGEditaceZakazana"] = value;
                }
            }
        }

        /// <summary>
        /// Builds a client handler string that runs preScript, then the existing handler, then
        /// postScript, each seeing the same sender and args. A null pre- or post-script counts as
        /// empty.
        /// </summary>
        private string pridejJavaScript(string funkceKRozsireni, string preScript, string postScript)
        {
            preScript = preScript == null ? "" : preScript;
            postScript = postScript == null ? "" : postScript;

            // If the existing handler already contains the pre- or post-script, it is dropped and
            // only the new script is used, so running this on every render does not wrap the
            // handler again and again. Only a non-empty script counts in this check.
            if ((preScript != "" && funkceKRozsireni.Contains(preScript)) || (postScript != "" && funkceKRozsireni.Contains(postScript)))
            {
                funkceKRozsireni = "";
            }

            if (!string.IsNullOrEmpty(funkceKRozsireni))
            {
                // A handler given as a bare body, or as a function name called with (sender, args), is
                // wrapped into a function, so it can be called as oldFunction(sender, args) between the
                // pre- and post-scripts.
                funkceKRozsireni = funkceKRozsireni.StartsWith("function(") ? funkceKRozsireni : "function(sender, args) { " + funkceKRozsireni + (Regex.IsMatch(funkceKRozsireni, @"^[\w$.]+$") ? "(sender, args);" : "") + " }";
                // Example: for an existing handler "myHandler" with preScript "A();" and no
                // postScript, the line above gives "function(sender, args) { myHandler(sender,
                // args); }". This line then gives "function(sender, args) {var oldFunction =
                // function(sender, args) { myHandler(sender, args); };A();oldFunction(sender,
                // args);}".
                funkceKRozsireni = "function(sender, args) {var oldFunction = " + funkceKRozsireni + ";" +
                                       preScript + "oldFunction(sender, args);" + postScript + "}";
            }
            else
            {
                // With no existing handler, the result runs only the scripts, e.g.
                // "function(sender, args) {KSMaster.cancelEvent(sender, args);}".
                funkceKRozsireni = "function(sender, args) {" + preScript + postScript + "}";
            }

            return funkceKRozsireni;
        }

        [Description("Automatické nastavení šířky sloupce pomocí CCS, při použití vyzkoušet, zda funguje")]
        [Category("Misc")]
        [DefaultValue(true)]
        public bool AutoFilterWidth
        {
            // This is a plain field that defaults to true; while it is true, OnPreRender adds the
            // per-grid filter CSS to the page head. OnInit turns it off under Filtrovani when
            // frozen columns are set.
            get
            {
                return _autoFilterWidth;
            }
            set
            {
                _autoFilterWidth = value;
            }
        }

        /// <summary>
        /// Automaticky nastaví šířku vyhledávacích controlek
        /// </summary>
        [Description("Indikuje zda se šířky filtrovacích controlek automaticky nastaví na deafoultní hodnoty podle typů")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool AutoFilterControlWidth
        {
            // Uses the same storage choice as EditaceZakazana but is keyed by ID instead of
            // ClientID. OnInit reads it after applying the flags, so Filtrovani switches on the
            // fixed filter widths in the same request.
            get
            {
                if (EnableViewState)
                {
                    object s = ViewState[ID + "_AutoFilterControlWidth"];
                    return s == null ? false : (bool)s;
                }
                else
                {
                    object s = Page.Session[ID + "_AutoFilterControlWidth"];
                    return s == null ? false : (bool)s;
                }
            }
            set
            {
                if (EnableViewState)
                {
                    ViewState[ID + "_AutoFilterControlWidth"] = value;
                }
                else
                {
                    Page.Session[ID + "_AutoFilterControlWidth"] = value;
                }
            }
        }


        [Description("Jestli se má zobrazovat caption")]
        [Category("Misc")]
        [DefaultValue(true)]
        public bool CaptionVisible
        {
            get
            {
                // Defaults to true. When on, OnPreRender puts a placeholder dot into an empty
                // caption unless the group panel is shown.
                return (bool)(ViewState[ID + "captionVisible"] ?? true);
            }
            set
            {
                ViewState[ID + "captionVisible"] = value;
            }
        }

        [Description("Zda nastavit automaticky velikost při statických headrech")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool KSAutoFit
        {
            get
            {
                // Turned on by the AutoFit flag. OnPreRender then registers a startup script that
                // passes a function calling KSMaster.autoFitRadGrid for this grid to
                // KSMaster.resizeContentAdd.
                return (bool)(ViewState[ID + "autoFitOnResizeContent"] ?? false);
            }
            set
            {
                ViewState[ID + "autoFitOnResizeContent"] = value;
            }
        }

        [Description("Zda nastavit automaticky velikost při statických headrech")]
        [Category("Misc")]
        [DefaultValue(KSGridTypes.None)]
        public KSGridTypes KSGridType
        {
            get
            {
                // Defaults to None. OnInit reads it before view state is loaded on postbacks, so
                // there only a value set from markup or before Init takes effect.
                return (KSGridTypes)(ViewState[ID + "KSGridType"] ?? KSGridTypes.None);
            }
            set
            {
                ViewState[ID + "KSGridType"] = value;
            }
        }

        [Description("Ukladani filtru a strankovani\u00AD")]
        [Category("Misc")]
        [DefaultValue(true)]
        public bool UseSaveSetting
        {
            get
            {
                // A plain field, so it must be set on every request before OnLoad, where
                // LoadUserSetting checks it on the first request.
                return _useSaveSetting;
            }
            set
            {
                _useSaveSetting = value;
            }
        }

        [Description("Automatické nastavení šířky master grid view, defaultně je šířka min 800px")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool AutoMasterGridWidth
        {
            get
            {

                // When false, OnPreRender adds the gridWidth CSS class to the master table. The
                // AutoFit flag sets it to true, so that class is then not added.
                return _autoMasterGridWidth;
            }
            set
            {
                _autoMasterGridWidth = value;

            }
        }

        [Description("Povolení užití Entru při zadání filtru v RadGrid")]
        [Category("Misc")]
        [DefaultValue(true)]
        public bool DefaultFilter
        {
            get
            {
                // When true, OnItemCreated wires Enter in each filter box to fireFilterCommand,
                // and OnPreRender registers that script once per page.
                return _defaultFilter;
            }
            set
            {
                _defaultFilter = value;
            }
        }

        /// <summary>
        /// Runs base.OnInit first, then layers the preset settings on top. The flags only switch
        /// features on, except that Filtrovani with frozen columns turns AutoFilterWidth off.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
          

           
            if (KSGridType.HasFlag(KSGridTypes.AutoFit))
            {
                KSAutoFit = true;
                AutoMasterGridWidth = true;
            }
            if (KSGridType.HasFlag(KSGridTypes.Rolovani))
            {
                this.ClientSettings.Scrolling.UseStaticHeaders = true;
                this.ClientSettings.Scrolling.AllowScroll = true;
                this.ClientSettings.Scrolling.SaveScrollPosition = true;
     
            }
            if (KSGridType.HasFlag(KSGridTypes.Trizeni))
            {
                this.AllowSorting = true;
                this.MasterTableView.AllowSorting = true;
            }
            if (KSGridType.HasFlag(KSGridTypes.Filtrovani))
            {
                this.DefaultFilter = true;
                this.EnableHeaderContextMenu = true;
                this.AutoFilterControlWidth = true;
                // Frozen columns turn off the calc-based filter width CSS for this grid and leave
                // the fixed pixel widths set below.
                if (this.ClientSettings.Scrolling.FrozenColumnsCount > 0)
                {
                    this.AutoFilterWidth = false;
                }
            }
            if (KSGridType.HasFlag(KSGridTypes.Grupovani))
            {
                this.EnableHeaderContextMenu = true;
                this.GroupingEnabled = true;
                this.ClientSettings.AllowDragToGroup = true;
                this.GroupingSettings.ShowUnGroupButton = true;
                this.MasterTableView.EnableGroupsExpandAll = true;
                this.ShowGroupPanel = true;
                // Group footers are shown only when the Footer bit is also set. Agregace includes
                // that bit, so Grupovani with Agregace gets them too.
                if (KSGridType.HasFlag(KSGridTypes.Footer))
                {
                    this.MasterTableView.ShowGroupFooter = true;
                }
            }
            if (KSGridType.HasFlag(KSGridTypes.Footer))
            {
                this.MasterTableView.ShowFooter = true;
                this.ShowFooter = true;
            }
            if (KSGridType.HasFlag(KSGridTypes.Pager))
            {
                this.AllowPaging = true;
                this.MasterTableView.AllowPaging = true;
                // Sets a fixed page size of 50, overriding any PageSize given to the master table
                // in markup.
                this.MasterTableView.PageSize = 50;
            }
            if (KSGridType.HasFlag(KSGridTypes.Agregace))
            {
                this.MasterTableView.EnableHeaderContextAggregatesMenu = true;
            }
            if (KSGridType.HasFlag(KSGridTypes.Command))
            {
                this.MasterTableView.CommandItemDisplay = GridCommandItemDisplay.Top;
            }

            // The ksId_ class scopes the filter CSS emitted in OnPreRender, whose selectors are
            // ksId_ followed by this ID.
            this.CssClass += " ksId_" + this.ID;
            this.GroupingSettings.CaseSensitive = false;

            // Only columns whose ColumnType string is one of these three get a width; other types
            // keep their own. Bound and numeric columns get 60px, and date-time columns get 100px.
            if (this.AutoFilterControlWidth == true)
            {
                foreach (GridColumn col in this.Columns)
                {
                    switch (col.ColumnType)
                    {
                        case "GridBoundColumn": col.FilterControlWidth = new Unit(60, UnitType.Pixel); break;
                        case "GridNumericColumn": col.FilterControlWidth = new Unit(60, UnitType.Pixel); break;
                        case "GridDateTimeColumn": col.FilterControlWidth = new Unit(100, UnitType.Pixel); break;
                    }
                }

                // Detail tables of the master table are covered one level deep. Their own nested
                // detail tables are not visited.
                foreach (GridTableView tableView in this.MasterTableView.DetailTables)
                {
                    foreach (GridColumn col in tableView.Columns)
                    {
                        switch (col.ColumnType)
                        {
                            case "GridBoundColumn": col.FilterControlWidth = new Unit(60, UnitType.Pixel); break;
                            case "GridNumericColumn": col.FilterControlWidth = new Unit(60, UnitType.Pixel); break;
                            case "GridDateTimeColumn": col.FilterControlWidth = new Unit(100, UnitType.Pixel); break;
                        }
                    }
                }

            }

            // Pokus o přeložení u confirm buttonů
            foreach (var col in this.Columns)
            {
                // Every button column has its text, confirm text and confirm title passed through
                // ZmenaTextu, and its confirmation dialog switched to RadWindow.
                GridButtonColumn gridButtonColumn = col as GridButtonColumn;
                if (gridButtonColumn != null)
                {
                    gridButtonColumn.Text = WebControlHelper.ZmenaTextu(gridButtonColumn.Text);
                    gridButtonColumn.ConfirmText = WebControlHelper.ZmenaTextu(gridButtonColumn.ConfirmText);
                    gridButtonColumn.ConfirmTitle = WebControlHelper.ZmenaTextu(gridButtonColumn.ConfirmTitle);
                    gridButtonColumn.ConfirmDialogType = GridConfirmDialogType.RadWindow;
                }
            }
        }

        /// <summary>
        /// Runs after base.OnPreRender. The caption placeholder is set only after the caption text
        /// has passed through ZmenaTextu, and the four helper objects are written to ViewState
        /// before the date attributes read Datum.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Pokus o přeložení texu TRadGridu
            var headerItem = MasterTableView.GetItems(GridItemType.Header).FirstOrDefault() as GridHeaderItem;

            foreach (GridColumn col in this.Columns)
            {
                col.HeaderText = WebControlHelper.ZmenaTextu(col.HeaderText);
                if (headerItem != null)
                {
                    // Only a header cell whose first control is a LinkButton has that button's
                    // text passed through ZmenaTextu. Other header cells keep their controls as
                    // they are.
                    GridTableHeaderCell headerCell = MasterTableView.GetHeaderCellByColumnUniqueName(col.UniqueName);
                    if (headerCell != null && headerCell.Controls != null && headerCell.Controls.Count > 0 && (headerCell.Controls[0] is LinkButton))
                    {
                        (headerCell.Controls[0] as LinkButton).Text = WebControlHelper.ZmenaTextu((headerCell.Controls[0] as LinkButton).Text);
                    }
                }
                col.HeaderTooltip = WebControlHelper.ZmenaTextu(col.HeaderTooltip);

                // Numeric and DateTime columns are right-aligned in item, header and footer
                // styles. This happens only where the alignment is NotSet, so alignment given in
                // markup wins.
                if ((this.IsNumeric(col) || this.IsDateTime(col)))
                {
                    if (col.ItemStyle.HorizontalAlign == HorizontalAlign.NotSet)
                    {
                        col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                    if (col.HeaderStyle.HorizontalAlign == HorizontalAlign.NotSet)
                    {
                        col.HeaderStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                    if (col.FooterStyle.HorizontalAlign == HorizontalAlign.NotSet)
                    {
                        col.FooterStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                }
            }

            this.MasterTableView.Caption = WebControlHelper.ZmenaTextu(this.MasterTableView.Caption);

            // The Contains check stops the class being appended again when CssClass already
            // carries it.
            if (!_autoMasterGridWidth && !this.MasterTableView.CssClass.Contains("gridWidth"))
            {
                this.MasterTableView.CssClass += " gridWidth ";
            }

            // Registered at most once per grid ID per page, under the key autoFitGrid_ plus the
            // ID.
            if (this.KSAutoFit && !this.Page.ClientScript.IsStartupScriptRegistered("autoFitGrid_" + this.ID))
            {
                string script = "<script type=\"text/javascript\">\n" +
                                "   KSMaster.resizeContentAdd(function () {\n" +
                                "       var sender = $find('" + this.ClientID + "');\n" +
                                "       KSMaster.autoFitRadGrid(sender, true);\n" +
                                "   });\n" +
                                "</script>";

                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "autoFitGrid_" + this.ID, script);
            }

            // Pokus o přeložení GrupovacíchTextů
            foreach (GridGroupByExpression columnGroup in MasterTableView.GroupByExpressions)
            {
                foreach (GridGroupByField gridGroup in columnGroup.GroupByFields)
                {
                    gridGroup.HeaderText = WebControlHelper.ZmenaTextu(gridGroup.HeaderText);
                }
                foreach (GridGroupByField gridGroup in columnGroup.SelectFields)
                {
                    gridGroup.HeaderText = WebControlHelper.ZmenaTextu(gridGroup.HeaderText);
                }
            }

            // Pokus o přeložení textů v řádcích
            foreach (GridDataItem item in this.Items)
            {
                foreach (Control control in item.Controls)
                {
                    WebControlHelper.ProjdiControls(control, new object(), WebControlHelper.ZmenaTextu);
                }
            }

            //save state
            ViewState["RadGridDatumObjects"] = this.Datum;
            // Writing the current objects back puts changes made to them during the request into
            // view state. The Strediska and PracovniPomery getters may return the ViewState copy
            // itself, in which case the same object is stored again.
            ViewState["RadGridStrediskaObjects"] = this.Strediska;
            ViewState["RadGridPracPomObjects"] = this.PracovniPomery;
            ViewState["RadGridDeleniObjects"] = this.Deleni;

            // The placeholder dot, inside a span with the tiskHide class, gives an otherwise empty
            // caption some content. It is skipped when the group panel is shown.
            if (CaptionVisible && string.IsNullOrEmpty(MasterTableView.Caption) && !ShowGroupPanel)
            {
                this.MasterTableView.Caption = "<span style='color: var(--kscolor1);' class='tiskHide'>.</span>";
            }

            // Datum must be set by now; an empty date gives an empty attribute.
            this.Attributes.Add("datumOd", $"{this.Datum.SelectedDatumOd:yyyy-MM-dd}");
            this.Attributes.Add("datumDo", $"{this.Datum.SelectedDatumDo:yyyy-MM-dd}");
            // A new style block is added to the page head on each render. #id is replaced by this
            // ID so the selectors match only the ksId_ class set in OnInit. Page.Header exists
            // only when the page's head element has runat="server".
            if (this._autoFilterWidth)
            {
                LiteralControl filterCSS = new LiteralControl();

                filterCSS.Text = "<style type=\"text/css\" rel=\"stylesheet\">" +
                                 ".ksId_#id .rgFilterRow .rgFilterBox," +
                                 ".ksId_#id .rgFilterRow > td > div.RadInput," +
                                 ".ksId_#id .rgFilterRow > td > div.RadPicker {" +
                                        "width: calc(100% - 21px) !important;" +
                                 "}" +
                                 ".ksId_#id .rgFilterRow .rgFilterBox," +
                                 ".ksId_#id .rgFilterRow > td > div.RadInput," +
                                 ".ksId_#id .rgFilterRow > td > div.RadPicker:not(.RadDateTimePicker) {" +
                                        "min-width: 55px;" +
                                 "}" +
                                 ".ksId_#id .rgFilterRow > td > div.RadPicker.RadDateTimePicker {" +
                                        "min-width: 140px;" +
                                 "}" +
                                "</style>";
                filterCSS.Text = filterCSS.Text.Replace("#id", this.ID);

                this.Page.Header.Controls.Add(filterCSS);
            }
            // Registered once per page under the shared key filter_default. The function takes the
            // grid's client ID as an argument, so one copy serves every grid. On Enter (key code
            // 13) an empty box switches the function to NoFilter, and returning false stops the
            // key's default action.
            if (_defaultFilter && !this.Page.ClientScript.IsClientScriptBlockRegistered("filter_default"))
            {
                var script = "<script type=\"text/javascript\">" +
                             "function fireFilterCommand(gridId,uniqueName, filterFunction, inputElement, args) {" +
                             " if (args.keyCode == 13) {if (inputElement.value=='' || inputElement.value==null) {filterFunction='NoFilter';}" +
                             " var masterTable = $find(gridId).get_masterTableView(); masterTable.filter(uniqueName, inputElement.value, filterFunction);return false;}}" +
                             "</script>";
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "filter_default", script);
            }

            // SaveGridSetting checks UseSaveSetting again, so a flag raised by an event while
            // saving is off stores nothing. The flag is lowered either way.
            if (this._save)
            {
                SaveGridSetting();
                this._save = false;
            }

            // This is the client-side half of the edit lock: batch edit opening and row deleting
            // are cancelled before any existing handler runs.
            if (EditaceZakazana)
            {
                this.ClientSettings.ClientEvents.OnBatchEditOpening = 
                    pridejJavaScript(this.ClientSettings.ClientEvents.OnBatchEditOpening, "KSMaster.cancelEvent(sender, args);", null);

                this.ClientSettings.ClientEvents.OnRowDeleting =
                    pridejJavaScript(this.ClientSettings.ClientEvents.OnRowDeleting, "KSMaster.cancelEvent(sender, args);", null);

                // Command names are wrapped in commas before the indexOf test, so only exact names
                // match. 'Edit' finds ',Edit,' and is cancelled, while 'Sort' or 'Filter' are not
                // in the list and still run.
                this.ClientSettings.ClientEvents.OnCommand =
                    pridejJavaScript(this.ClientSettings.ClientEvents.OnCommand, 
                        "if(',Edit,Update,Delete,InitInsert,PerformInsert,EditSelected,UpdateEdited,DeleteSelected,EditAll,'.indexOf((',' + args.get_commandName() + ',')) > -1 ) { args.set_cancel(true); }",
                        null);

                // The add-new and save buttons of the command item control are disabled and also
                // get a cancelling client click handler.
                if (this.GetGridCommandItemControl != null)
                {
                    this.GetGridCommandItemControl.AddNewItemButton.Enabled = false;
                    this.GetGridCommandItemControl.AddNewItemButton.OnClientClicking = pridejJavaScript(this.GetGridCommandItemControl.AddNewItemButton.OnClientClicking, "KSMaster.cancelEvent(sender, args);", null);

                    this.GetGridCommandItemControl.SaveButton.Enabled = false;
                    this.GetGridCommandItemControl.SaveButton.OnClientClicking = pridejJavaScript(this.GetGridCommandItemControl.SaveButton.OnClientClicking, "KSMaster.cancelEvent(sender, args);", null);
                }
            }

            
        }

        protected override void OnDataBound(EventArgs e)
        {
            base.OnDataBound(e);
        }

        /// <summary>
        /// A change of grouping queues a save regardless of UseSaveSetting; SaveGridSetting decides
        /// whether anything is stored.
        /// </summary>
        protected override void OnGroupsChanging(GridGroupsChangingEventArgs e)
        {
            base.OnGroupsChanging(e);
            _save = true;
        }

        /// <summary>
        /// Stored settings are loaded only on the first request and before base.OnLoad. On
        /// postbacks the grid's own state carries them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                //nacteni pri prvnim spusteni
                this.LoadUserSetting();
            }
            base.OnLoad(e);
            // A Command bit, including the one inside Filtrovani, requires a
            // GridCommandItemControl inside the CommandItemTemplate. Without one the page fails
            // here with a message naming the grid.
            if (KSGridType.HasFlag(KSGridTypes.Command) && this.GetGridCommandItemControl == null)
            {
                throw new Exception("Vlož do tabulky '" + this.ID + "' <MasterTableView><CommandItemTemplate> a do něj vlož kontrolku <kspwc:GridCommandItemControl>, nastav jí ID a runat='server'");
            }
			
            // pokud ve sloupecich je cas, preformatuje ho pro ucely filtrace			
			if (this.GetAllColumns<GridCasColumn>().Any())
			{
				// Removing the handler before adding it keeps a single subscription even if OnLoad
				// runs more than once for this instance.
				this.PreRender -= grid_WhenCasColumn_PreRender;
				this.PreRender += grid_WhenCasColumn_PreRender;
			}
        }

        /// <summary>
        /// Raises the save flag, applies the server-side edit lock, shows notifications and adjusts
        /// export headers. base.OnItemCommand runs only when the command was not blocked here.
        /// </summary>
        protected override void OnItemCommand(GridCommandEventArgs e)
        {

            bool canceled = false;
            // These are exact type tests: only these three event-argument types raise the save
            // flag. A change of filter, page size or sort is therefore stored in OnPreRender.
            if (e.GetType() == typeof(GridFilterCommandEventArgs) || e.GetType() == typeof(GridPageSizeChangedEventArgs) || e.GetType() == typeof(GridSortCommandEventArgs))
            {
                this._save = true;
            }

            // All eight editing commands are blocked when editing is disabled. The alert is shown
            // and base.OnItemCommand is skipped, so ItemCommand handlers never receive the
            // command.
            if (e.CommandName == RadGrid.DeleteCommandName || e.CommandName == RadGrid.DeleteSelectedCommandName || e.CommandName == RadGrid.EditAllCommandName || e.CommandName == RadGrid.EditCommandName ||
                e.CommandName == RadGrid.InitInsertCommandName || e.CommandName == RadGrid.PerformInsertCommandName || e.CommandName == RadGrid.UpdateCommandName || e.CommandName == RadGrid.UpdateEditedCommandName)
            {
                if (EditaceZakazana)
                {
                    canceled = true;
                    e.Canceled = true;
                    MessageBox.Alert(Page, WebControlHelper.ZmenaTextu("[%Nemáte právo editovat%]"),
                        WebControlHelper.ZmenaTextu("[%Akce byla přerušena%]"));
                }
                else
                {
                    // Notifications are shown before base.OnItemCommand, and only for insert,
                    // update and single-row delete. The other editing commands pass without one.
                    if (e.CommandName == RadGrid.PerformInsertCommandName || e.CommandName == RadGrid.UpdateCommandName)
                    {
                        if (!NotifikaceDisable)
                        {
                            MessageBox.NotifikaceInfoUlozeni();
                        }
                    }
                    else
                    {
                        if (e.CommandName == RadGrid.DeleteCommandName)
                        {
                            if (!NotifikaceDisable)
                            {
                                MessageBox.NotifikaceInfoMazani();
                            }
                        }
                    }
                }
            }
            else if (e.CommandName == RadGrid.ExportToExcelCommandName)
            {
                // Only for HTTPS requests, the response headers are cleared and caching is set to
                // private before the export runs.
                if (HttpContext.Current.Request.Url.Scheme == Uri.UriSchemeHttps)
                {
                    Page.Response.ClearHeaders();
                    Page.Response.Cache.SetCacheability(HttpCacheability.Private);
                }
            }

            if (!canceled)
            {
                base.OnItemCommand(e);
            }
        }

        /// <summary>
        /// After base creates the item, adds Enter-to-filter handlers to filter cells and, during
        /// export, strips sort buttons from header cells.
        /// </summary>
        protected override void OnItemCreated(GridItemEventArgs e)
        {
            base.OnItemCreated(e);
            if (e.Item is GridFilteringItem)
            {
                if (this.DefaultFilter)
                {
                    GridFilteringItem filterItem = e.Item as GridFilteringItem;
                    foreach (GridColumn filterColumn in e.Item.OwnerTableView.Columns)
                    {
                        // Columns whose filter cell has no controls are skipped, and only a first
                        // control that is a WebControl gets the handler.
                        if (filterItem[filterColumn.UniqueName].Controls.Count > 0)
                        {
                            WebControl webControl = filterItem[filterColumn.UniqueName].Controls[0] as WebControl;

                            if (webControl != null)
                            {
                                // String data in bound or template columns filters with Contains;
                                // every other case uses EqualTo. For example, a string Name column
                                // sends Contains and a numeric column sends EqualTo.
                                string filterFunction = "EqualTo";
                                switch (filterColumn.ColumnType)
                                {
                                    case "GridBoundColumn":
                                    case "GridTemplateColumn":
                                        if (filterColumn.DataType == typeof(string)) { filterFunction = "Contains"; }
                                        break;
                                    case "GridDateTimeColumn":
                                        // For a date picker, the key handler goes on the picker's
                                        // first child control instead of the picker itself.
                                        if (webControl is RadDatePicker)
                                        {
                                            webControl = (WebControl)((RadDatePicker)webControl).Controls[0];
                                        }
                                        break;
                                }
                                // The inline handler passes this grid's client ID, the column's
                                // unique name and the chosen function to fireFilterCommand, which
                                // is registered in OnPreRender.
                                webControl.Attributes.Add("onkeypress", "return fireFilterCommand('" + this.ClientID + "','" + filterColumn.UniqueName + "','" + filterFunction + "',this, event);");
                            }
                        }
                    }
                }
            }

            // While exporting, buttons whose CssClass contains rgSort are removed from the header
            // cells. The loop runs backwards so that RemoveAt does not shift controls not yet
            // checked.
            if (this.IsExporting)
            {
                GridHeaderItem headerItem = (e.Item as GridHeaderItem);
                if (headerItem != null)
                {
                    foreach (TableCell item in headerItem.Cells)
                    {
                        for (var i = item.Controls.Count - 1; i >= 0; i--)
                        {
                            if ((item.Controls[i] as Button)?.CssClass?.Contains("rgSort") == true)
                            {
                                item.Controls.RemoveAt(i);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Applies the server-side lock to batch editing: the whole batch is cancelled with the
        /// same alert as in OnItemCommand. base.OnBatchEditCommand is called only when nothing
        /// cancelled the event.
        /// </summary>
        protected override void OnBatchEditCommand(GridBatchEditingEventArgs e)
        {
            if (EditaceZakazana)
            {
                e.Canceled = true;
                MessageBox.Alert(Page, WebControlHelper.ZmenaTextu("[%Nemáte právo editovat%]"),
                    WebControlHelper.ZmenaTextu("[%Akce byla přerušena%]"));
            }
            if (!e.Canceled)
            {
                base.OnBatchEditCommand(e);
            }
        }

        protected override void OnColumnCreated(GridColumnCreatedEventArgs e)
        {
            base.OnColumnCreated(e);
        }

        /// <summary>
        /// Post-processes the export structure after base has built it. DateTime values become
        /// day.month.year strings without zero padding, and every string cell, these included, gets
        /// the Excel text format '@'.
        /// </summary>
        protected override void OnInfrastructureExporting(GridInfrastructureExportingEventArgs e)
        {
            base.OnInfrastructureExporting(e);

            foreach (var table in e.ExportStructure.Tables)
            {
                foreach (var cell in table.Cells)
                {
                    if (cell.Value?.GetType() == typeof(DateTime))
                    {
                        var value = (DateTime?)cell.Value;
                        if (value != null)
                        {
                            cell.Value = value.Value.Day + "." + value.Value.Month + "." + value.Value.Year;
                            cell.Format = "@";
                        }
                    }
                    else if (cell.Value?.GetType() == typeof(string))
                    {
                        cell.Format = "@";
                    }
                }
            }
        }

        /// <summary>
        /// Sets an mso-number-format style on exported cells of bound and template columns, either
        /// from the column's DataFormatString or from a decimal count worked out below.
        /// </summary>
        protected override void OnExcelExportCellFormatting(ExcelExportCellFormattingEventArgs e)
        {
            if (e.FormattedColumn is GridBoundColumn || e.FormattedColumn is GridTemplateColumn)
            {
                string format = "";

                if (e.FormattedColumn is GridBoundColumn)
                {
                    format = ((GridBoundColumn)e.FormattedColumn).DataFormatString;
                }
                if (e.FormattedColumn is GridNumericColumn)
                {
                    // Ordinary and non-breaking spaces (char 160) are removed from numeric cells,
                    // so group separators do not stay in the exported number text.
                    e.Cell.Text = e.Cell.Text.Replace(" ", "").Replace(Convert.ToChar(160).ToString(), "");
                }

                // Without a DataFormatString the number of decimals is derived from the column and
                // data. Template columns always take this branch because their format starts
                // empty.
                if (string.IsNullOrEmpty(format))
                {
                    string fieldName = "";
                    Type fieldType = typeof(string);
                    int fieldDecimalDigits = -1;
                    if (e.FormattedColumn is GridNumericColumn)
                    {
                        fieldDecimalDigits = ((GridNumericColumn)e.FormattedColumn).DecimalDigits;
                        fieldName = ((GridBoundColumn)e.FormattedColumn).DataField;
                        fieldType = (e.FormattedColumn as GridBoundColumn).DataType;
                    }
                    else if (e.FormattedColumn is GridTemplateColumn)
                    {
                        fieldName = ((GridTemplateColumn)e.FormattedColumn).DataField;
                        fieldType = ((GridTemplateColumn)e.FormattedColumn).DataType;
                    }
                    else
                    {
                        fieldName = ((GridBoundColumn)e.FormattedColumn).DataField;
                        fieldType = (e.FormattedColumn as GridBoundColumn).DataType;
                    }

                    // A string-typed field is checked against the row's actual value, so its real
                    // type decides. If evaluation fails, the error is ignored and the type stays
                    // string.
                    if (fieldType == typeof(string) && !string.IsNullOrEmpty(fieldName))
                    {
                        try
                        {
                            object value = DataBinder.Eval(((GridTableCell)e.Cell).Item.DataItem, fieldName);
                            if (value != null)
                            {
                                fieldType = value.GetType();
                            }
                        }
                        catch { }
                    }

                    // Columns or fields whose name contains os_cislo, and types that
                    // IsIntegerNumer accepts, are forced to zero decimals.
                    if (e.FormattedColumn.UniqueName.Contains("os_cislo") || fieldName.Contains("os_cislo") || fieldType.IsIntegerNumer())
                    {
                        fieldDecimalDigits = 0;
                    }

                    if (fieldDecimalDigits > -1)
                    {
                        // Builds '0' for zero decimals, or '0.' followed by that many zeros: 2
                        // gives '0.00' and 3 gives '0.000'. If the count is still -1, no style is
                        // set.
                        e.Cell.Style["mso-number-format"] = "0" + (fieldDecimalDigits > 0 ? "." + "".PadRight(fieldDecimalDigits, '0') : "");
                    }

                }
                else
                {
                    // Takes the part of a composite format between '{0:' and '}', so '{0:N2}'
                    // becomes 'N2'. A format without that wrapper is used as written.
                    Regex pattern = new Regex(@"(?<={0:).+(?=})");
                    if (pattern.IsMatch(format))
                    {
                        format = pattern.Matches(format)[0].Value;
                    }
                    if (e.FormattedColumn is GridNumericColumn)
                    {
                        // Only a bare 'N' is mapped to '#,##0.00'. Commas are then replaced by
                        // backslash-space and each # is escaped, so that text becomes '\#\
                        // \#\#0.00', while 'N2' passes through unchanged.
                        format = (format.ToUpper() == "N") ? "#,##0.00" : format;
                        format = format.Replace(",", @"\ ").Replace("#", @"\#");
                    }
                    if (e.FormattedColumn is GridDateTimeColumn)
                    {
                        // Dots, non-breaking spaces and spaces in date formats are escaped with a
                        // backslash, so 'dd.MM.yyyy' becomes 'dd\.MM\.yyyy'.
                        format = format.Replace(".", @"\.").Replace(Convert.ToChar(160).ToString(), @"\" + Convert.ToChar(160)).Replace(" ", @"\ ");
                    }
                    e.Cell.Style["mso-number-format"] = format;
                }
            }

            base.OnExcelExportCellFormatting(e);
        }

        /// <summary>
        /// These instance shortcuts call the static search with FindDataKeyName and either the
        /// given value or FindDataKeyValue. They drop its found/not-found result.
        /// </summary>
        public void FindRowByKeyValue(string DataKeyValue)
        {
            FindRowByKeyValue(this, FindDataKeyName, DataKeyValue, true);
        }

        public void FindRowByKeyValue()
        {
            FindRowByKeyValue(this, FindDataKeyName, FindDataKeyValue, true);
        }


        public void FindRowByKeyValue(bool scrollPage)
        {
            FindRowByKeyValue(this, FindDataKeyName, FindDataKeyValue, scrollPage);
        }

        /// <summary>
        /// Selects the row whose data key, as a string, equals dataKeyValue, and returns whether a
        /// row ends up selected. With paging on, it turns paging off and rebinds to search all
        /// rows. It then restores paging, optionally moves to the row's page, and rebinds again
        /// before selecting the row there.
        /// </summary>
        public static bool FindRowByKeyValue(TRadGrid gr, string dataKeyName, string dataKeyValue, bool scrollPage)
        {
            bool found = false;
            int rowIndex = -1;

            bool allowPaging = gr.AllowPaging;

            if (allowPaging)
            {
                gr.AllowPaging = false;
                gr.Rebind();
            }

            // Uses ordinal string equality against the key value's ToString, so a key of 5 matches
            // '5' but not '05'. The first match wins.
            foreach (GridDataItem item in gr.MasterTableView.Items)
            {
                if (item.GetDataKeyValue(dataKeyName).ToString() == dataKeyValue)
                {
                    item.Selected = true;
                    found = true;
                    // ItemIndex from the unpaged pass is the row's position in the whole data set,
                    // which the page calculation below relies on.
                    rowIndex = item.ItemIndex;
                    break;
                }
            }

            if (allowPaging)
            {
                // With paging on, the match from the unpaged pass is discarded; found becomes true
                // again only if the row is selected on the shown page: the page it was scrolled to,
                // or the current page when scrollPage is false.
                found = false;
                gr.AllowPaging = allowPaging;

                if (scrollPage)
                {
                    // rowIndex / PageSize is integer division, so the page index is floored;
                    // with rowIndex 120 and PageSize 50 the grid jumps to page 2. When no row
                    // matched, rowIndex is -1 and -1 / 50 gives 0, so the first page is shown.
                    gr.CurrentPageIndex = rowIndex / gr.MasterTableView.PageSize;
                }
                gr.Rebind();

                if (rowIndex >= 0)
                {
                    foreach (GridDataItem item in gr.MasterTableView.Items)
                    {
                        if (item.GetDataKeyValue(dataKeyName).ToString() == dataKeyValue)
                        {
                            item.Selected = true;
                            found = true;
                            break;
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Used by OnPreRender's alignment; the column's DataType must be exactly one of these
        /// types. A null column gives false.
        /// </summary>
        private bool IsNumeric(GridColumn col)
        {
            if (col == null) { return false; }

            Type[] acceptableTypes =
                {
                    typeof (Decimal), typeof (Double), typeof (Int16), typeof (Int32), typeof (Int64),
                    typeof (Single), typeof (UInt16), typeof (UInt32), typeof (UInt64)
                };

            return acceptableTypes.Contains(col.DataType);
        }

        private bool IsDateTime(GridColumn col)
        {
            if (col == null) { return false; }

            Type[] acceptableTypes =
                {
                    typeof (DateTime)
                };

            return acceptableTypes.Contains(col.DataType);
        }

        /// <summary>
        /// These are the IUserSetting entry points; both act only when UseSaveSetting is true.
        /// </summary>
        public void LoadUserSetting()
        {
            this.LoadGridSetting();
        }

        public void SaveUserSetting()
        {
            this.SaveGridSetting();
        }

        /// <summary>
        /// Resets the filter function and value of each master-table column and the master filter
        /// expression; no Rebind is called here. By default it also queues a save, so the cleared
        /// state replaces the stored one.
        /// </summary>
        [Description("Smaze filtry nastavene v gridu")]
        public void ClearFilter(bool save = true)
        {
            foreach (GridColumn c in MasterTableView.Columns)
            {
                c.CurrentFilterFunction = GridKnownFunction.NoFilter;
                c.CurrentFilterValue = string.Empty;
            }
            this.MasterTableView.FilterExpression = string.Empty;
            if (save)
            {
                _save = true;
            }
        }

        protected override bool OnNeedDataSource(GridNeedDataSourceEventArgs e)
        {
            return base.OnNeedDataSource(e);
        }

        /// <summary>
        /// Attached in OnLoad when the grid has a GridCasColumn. On the server, it rewrites each
        /// non-empty filter value of such a column from minutes into the template's display form.
        /// On the client, it registers a command handler that turns a typed time back into minutes
        /// with KSMaster.replaceCasToMinutes.
        /// </summary>
        protected void grid_WhenCasColumn_PreRender(object sender, EventArgs e)
        {
			var radGrid = sender as RadGrid;
			if (radGrid != null)
			{
                // preformantuje filtr pokud je prazdny
				var filterItem = radGrid.MasterTableView.GetItems(GridItemType.FilteringItem).FirstOrDefault() as GridFilteringItem;
				if (filterItem != null)
				{
					foreach (GridColumn radCol in radGrid.MasterTableView.RenderColumns)
					{
						if (radCol is GridCasColumn casCol)
						{
							// Only a first filter control that is a TextBox is rewritten. The
							// column's CurrentFilterValue itself stays in minutes.
							if ((filterItem[casCol.UniqueName].Controls[0] as TextBox) is TextBox filterBox)
							{
                                if (!string.IsNullOrEmpty(casCol.CurrentFilterValue?.Trim()))
                                {
                                    if (casCol.ItemTemplate is GridCasTemplateColumn casTemplate)
                                    {
                                        // Matches whole numbers with an optional decimal comma,
                                        // such as '7,5', and keeps the text around them. '7,5'
                                        // becomes 0.125 hours, shown as '0:08' in
                                        // hours-and-minutes mode (7.5 minutes rounded to 8) or
                                        // '0,13' otherwise.
                                        string pattern = @"\d+(,\d+)?";
                                        string result = Regex.Replace(casCol.CurrentFilterValue, pattern, match =>
                                        {
                                            // Each number in the filter value is read as minutes in
                                            // Czech format, with a decimal comma, and divided by
                                            // 60. For example "90" becomes 1.5 hours, shown as
                                            // "1:30" in hours-and-minutes mode or as "1,5"
                                            // otherwise.
                                            decimal minutes = decimal.Parse(match.Value, new CultureInfo("cs-CZ")) / 60;
                                            if (casTemplate.VyjadreniCasu == VyjadreniCasuEnum.HodinyMinuty)
                                            {
                                                int hours = (int)minutes;
                                                // The fractional hour is turned back into whole
                                                // minutes and rounded, so "95" gives 1.58333 hours
                                                // and is shown as "1:35".
                                                int remainingMinutes = (int)Math.Round((minutes - hours) * 60);
                                                return $"{hours}:{remainingMinutes:D2}";
                                            }
                                            else
                                            {
                                                return minutes.ToString("0.##", new CultureInfo("cs-CZ"));
                                            }
                                        });
                                        filterBox.Text = result;
                                    }
                                }
							}
						}
					}
				}

				// The command argument is split on '|?' into column name, value and filter
				// function. For a time column, the first pass cancels the command and reissues the
				// filter with the value converted to minutes, setting stopPropagation. The
				// reissued command then clears the flag, rewrites each time column's filter
				// control to minutes and continues.
				var cmdScript = @"
                <script type=""text/javascript"">
                    var stopPropagation = false;
                    function grid_CasOnCommand" + radGrid.ClientID + @"(sender, args) {
                        var arg = args.get_commandArgument();
                        if (args.get_commandName() === 'Filter' && arg !== null && arg !== '' && arg !== undefined) {
                            var f = arg.split('|?');
                            const c = new Set(['" + string.Join("','", radGrid.GetAllColumns<GridCasColumn>().Select(col => col.UniqueName)) + @"']);
                            if (c.has(f[0])) {
                                if (stopPropagation) {
                                    stopPropagation = false;
                                    const tableView = args.get_tableView();
                                    c.forEach(uniquename => {
                                        const currentValue = tableView._getFilterControlValue(uniquename);
                                        if (currentValue !== null && currentValue !== '') {
                                            tableView._updateFilterControlValue(KSMaster.replaceCasToMinutes(currentValue), uniquename);
                                        }
                                    });
                                }
                                else {
                                    stopPropagation = true;
                                    args.set_cancel(true);
                                    args.get_tableView().filter(f[0], KSMaster.replaceCasToMinutes(f[1]), f[2]);
                                }
                            }
                        }
                    }
                </script>";

				// Registered once per grid client ID under typeof(RadGrid), so each grid gets its
				// own function name.
				if (!radGrid.Page.ClientScript.IsClientScriptBlockRegistered("onGridCasCommandScript" + radGrid.ClientID))
				{
					radGrid.Page.ClientScript.RegisterClientScriptBlock(typeof(RadGrid), "onGridCasCommandScript" + radGrid.ClientID, cmdScript);
				}

				// After each partial-page request, the handler is attached to the grid only if the
				// grid has no command handler yet. That also stops it being added twice.
				var attachCommandScript = @"<script type=""text/javascript"">Sys.WebForms.PageRequestManager.getInstance().add_endRequest(function () {var grid = $find('" + radGrid.ClientID + @"');if (grid) {var events = grid.get_events()._list;if (!events || !events.command) {grid.add_command(grid_CasOnCommand" + radGrid.ClientID + @");}}});</script>";
				
				// The script keys and the command function are per grid, so on a page with several
				// grids that have time columns, each grid gets its own handler listing its columns.
				if (!radGrid.Page.ClientScript.IsStartupScriptRegistered("onCasColumnCommandScript" + radGrid.ClientID))
				{
					radGrid.Page.ClientScript.RegisterStartupScript(typeof(GridCasColumn), "onCasColumnCommandScript" + radGrid.ClientID, attachCommandScript);
				}
			}
		}

        /// <summary>
        /// Serializes the grid with RadGridSettings.GetJson and stores it under a key built from
        /// Globals.OsCisloAktUser, the app-relative page path and the grid ID, e.g.
        /// '42;~/Page.aspx;grid1_setting'. Each value thus keeps separate settings per page and
        /// grid.
        /// </summary>
        private void SaveGridSetting()
        {
            if (this._useSaveSetting)
            {
                RadGridSettings settings = new RadGridSettings(this);
                string data = settings.GetJson();
                string key = $"{Globals.OsCisloAktUser.ToString()};{HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath};{this.ID}_setting";
                var db = new Obecne.DatabaseStorageProvider(key);
                db.SaveStateToStorage("",data);
            }
        }

        private void LoadGridSetting()
        {
            if (this._useSaveSetting)
            {
                // Uses the same key as SaveGridSetting. An empty or whitespace result, or JSON
                // that ReadFromJson turns into null, leaves the grid as configured.
                string key = $"{Globals.OsCisloAktUser.ToString()};{HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath};{this.ID}_setting";
                var db = new Obecne.DatabaseStorageProvider(key);
                var settingJson = db.GetSettingFromStorage();

                if (!string.IsNullOrWhiteSpace(settingJson))
                {
                    RadGridSettings settings = RadGridSettings.ReadFromJson(settingJson);
                    if (settings != null)
                    {
                        settings.LoadToGrid(this);
                    }
                }
            }
        }
    }
}
