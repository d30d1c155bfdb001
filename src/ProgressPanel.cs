/*
 * Renders a one-row table of ten red cells and emits client script that animates them as a running
 * indicator. CreateChildControls builds the cells and records them in _aCell. OnPreRender then
 * writes a script whose ProgressNext looks each cell up by its ClientID and moves a three-cell red
 * window one step along, paling the cell it leaves. ProgressStart runs that step on a timer and
 * ProgressEnd stops it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Základ pro multi progressbar.
    /// </summary>
    public class ProgressPanel : Panel
    {
        #region Variables
        /// <summary>
        /// Cells in display order; index i here is index i of the client-side acell array.
        /// </summary>
        private List<TableCell> _aCell;
        #endregion

        #region JavaScript

        private void _registerClient()
        {
            string script = "var ProgressPozice=0;\r" +
                "var ProgressCasovac;\r" + //spin int
                " function ProgressNext(){ ";

            //vygeneruji buňky
            script += "var acell=new Array();\r";
            for (int i = 0; i < _aCell.Count; i++)
            {
                // ClientID is used rather than ID because the rendered id carries the
                // naming-container prefixes.
                script += "  acell[" + i.ToString() + "]=document.getElementById('" + _aCell[i].ClientID + "');\r";
            }

            //vynuluju presedesle
            script += "acell[ProgressPozice].style.background='#FFC0C0';";
            //najedu o jedno dal
            script += "ProgressPozice++;\r";
            //zkontroluji jesli nedoslo na konec
            script += "if (ProgressPozice>9){ProgressPozice=0;};\r";
            //provedu aktulizaci
            script += "acell[ProgressPozice].style.background='red';";

            //a tezezz plus jedna
            script += "var pom=ProgressPozice + 1;";
            // Wrap-around example: with ProgressPozice at 8, a tick pales cell 8, moves to 9, and
            // colours cells 9, 0 and 1 red.
            script += "if (pom>9){pom=0;};\r";
            script += "acell[pom].style.background='red';";
            //a treti plus jedna
            script += "pom ++;\r;";
            script += "if (pom>9){pom=0;};\r";
            script += "acell[pom].style.background='red';";

            script += "}\r";


            script += "function ProgressStart()";
            script += "{\r";
            // The interval handle is kept in ProgressCasovac so ProgressEnd can clear it; a tick
            // runs every 50 ms.
            script += "\tProgressCasovac=window.setInterval(ProgressNext, 50);\r";
            script += "}\r";

            script += "function ProgressEnd()";
            script += "{\r";
            script += "\twindow.clearInterval(ProgressCasovac);\r";
            script += "}\r";


            Page.ClientScript.RegisterClientScriptBlock(typeof(ProgressPanel), "ProgressBar", script, true);

        }

        #endregion


        #region Standartní zavádění

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _aCell = new List<TableCell>();
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            Table progTable = new Table();
            progTable.Style.Add("border-collapse", "collapse");
            progTable.BorderColor = Color.Red;
            progTable.BackColor = Color.White;
            progTable.CellPadding = 2;
            progTable.BorderWidth = 2;
            progTable.CellSpacing = 3;

            TableRow progRow = new TableRow();
            progTable.Controls.Add(progRow);

            // There are ten cells, matching the index limit of 9 used for wrapping in the
            // generated script.
            for (int i = 0; i < 10; i++)
            {

                TableCell progCell = new TableCell();
                progCell.ID = "ProgressCell" + i.ToString();
                progCell.BackColor = Color.Red;
                progCell.Width = 5;
                progCell.Height = 10;
                _aCell.Add(progCell);
                progRow.Controls.Add(_aCell[i]);
            }
            this.Controls.Add(progTable);

        }

        #endregion
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // By this point the framework has ensured that child controls exist, so _aCell holds
            // all ten cells and their ClientIDs are final.
            _registerClient();
        }
    }
}
