using AlriDor.Funkce;
using System;
using System.Web.UI;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Přetížení CustomValidator kvůli jazykové lokalizaci a přidání custom validatoru na kontrolu maximální délky.
    /// </summary>
    public class TCustomValidator : System.Web.UI.WebControls.CustomValidator
    {
        private int _maxLength = 0;

        /// <summary>
        /// Maximální délka.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Maximální délka")]
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                _maxLength = value;
                if (value != 0)
                {
                    // The function name includes the limit, so validators with different limits
                    // each have their own client function.
                    ClientValidationFunction = "validateLength" + value.ToString();
                    EnableClientScript = true;
                }
            }
        }
        /// <summary>
        /// Přidá validátor na MaxLength.
        /// </summary>
        protected virtual void RegisterScripts()
        {
            if (_maxLength != 0)
            {
                // The limit is checked against the raw string length of the value on the client
                // only; there is no server-side ServerValidate handler here.
                var script = "function validateLength" + _maxLength.ToString() + "(oSrc, args) { args.IsValid = (args.Value.length <= " + _maxLength.ToString() + "); }";
                // The key is not prefixed by type, so validators sharing a limit register the
                // function only once.
                if (!Page.ClientScript.IsStartupScriptRegistered("MaxLength" + _maxLength.ToString()))
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "MaxLength" + _maxLength.ToString(), script, true);
                    // Also registered through ScriptManager so the function exists after an async
                    // UpdatePanel refresh.
                    ScriptManager.RegisterStartupScript(this, GetType(), "MaxLength" + _maxLength.ToString(), script, true);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:PreRender" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RegisterScripts();
        }
    }
}
