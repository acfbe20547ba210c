using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Altavan.Library
{
    /// <summary>
	///  A dialog asking the user for a text input.
	/// </summary>
    public class InputBox : Form
    {
        #region Private Variables

        /// <summary>
        /// When null, any input is accepted.
        /// </summary>
        private ValidationDelegate validationDelegate;

        private Label lblPrompt;
        private Button btnOK;
        private Button button1;
        TextBox txtInput;

        /// <summary>
        /// Stays null unless components are added; Dispose checks for that.
        /// </summary>
        Container components = null;

        #endregion

        #region Default Constructor

        /// <summary>
        ///  The default Constructor
        /// </summary>
        public InputBox()
        {
            //Required for Win Form Designer support
            InitializeComponent();

            //Set Default Values
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.Dpi;
        }

        #endregion

        #region Overloaded Constructor

        /// <summary>
        /// The overloaded Constructor
        /// </summary>
        public InputBox(string Prompt, string Title, InputBox.ValidationDelegate vd)
            : this()
        {
            // Prompt and caption are only stored here; they reach the controls in InputBox_Load.
            validationDelegate = vd;

            FormPrompt = Prompt;
            FormCaption = Title;
        }

        #endregion
         
        #region Public Method Show()

        /// <summary>
        /// This public method returns a string input.
        /// </summary>
        /// <param name="Prompt">The prompt text</param>
        /// <returns>A String</returns>
        public string Show(string Prompt)
        {
            // InputResponse changes only on an accepted OK. After Cancel it keeps its previous
            // value: empty on first use, or the last accepted text if the box is reused.
            FormPrompt = Prompt;

            ShowDialog();

            string sRet = InputResponse;

            Close();

            return sRet;
        }

        /// <summary>
        ///  This public method returns a string input.
        /// </summary>
        /// <param name="Prompt">The prompt text</param>
        /// <param name="Title">The dialog box title</param>
        /// <returns>A String</returns>
        public string Show(string Prompt, string Title)
        {
            FormPrompt = Prompt;
            FormCaption = Title;

            ShowDialog();

            string sRet = InputResponse;

            Close();

            return sRet;
        }

        /// <summary>
        ///  This public method returns a string input.
        /// </summary>
        /// <param name="Prompt">The prompt text</param>
        /// <param name="Title">The dialog box title</param>
        /// <param name="Default">A default value for the input</param>
        /// <returns>A String</returns>
        public string Show(string Prompt, string Title, string Default)
        {
            FormPrompt = Prompt;
            FormCaption = Title;
            // Shown preselected, so typing replaces it.
            DefaultValue = Default;

            ShowDialog();

            string sRet = InputResponse;

            Close();

            return sRet;
        }

        #endregion
 
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBox));
            this.lblPrompt = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.BackColor = System.Drawing.SystemColors.Control;
            this.lblPrompt.Name = "lblPrompt";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Tag = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button1.Name = "button1";
            this.button1.Tag = "Cancel";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtInput
            // 
            this.txtInput.AcceptsReturn = true;
            resources.ApplyResources(this.txtInput, "txtInput");
            this.txtInput.Name = "txtInput";
            this.txtInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtInput_KeyPress);
            // 
            // InputBox
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.Tag = "Inputbox";
            this.Load += new System.EventHandler(this.InputBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Properties

        /// <summary>
        /// These properties only store values; changes reach the controls at the next Load.
        /// </summary>
        private string formCaption = string.Empty;
        /// <summary>
        /// Gets and sets the forms caption (Text)
        /// </summary>
        public string FormCaption
        {
            set
            {
                this.formCaption = value;
            }
            get
            {
                return this.formCaption;
            }
        }

        private string formPrompt = string.Empty;
        /// <summary>
        /// Gets and sets the forms prompt (Label)
        /// </summary>
        public string FormPrompt
        {
            set
            {
                this.formPrompt = value;
            }
            get
            {
                return this.formPrompt;
            }
        }


        private string inputResponse = string.Empty;
        /// <summary>
        /// Gets and sets the Input Response (TextBox)
        /// </summary>
        public string InputResponse
        {
            set
            {
                this.inputResponse = value;
            }
            get
            {
                return this.inputResponse;
            }
        }

        private string defaultValue = string.Empty;
        /// <summary>
        /// Gets and sets a default for the Input Response (TextBox)
        /// </summary>
        public string DefaultValue
        {
            set
            {
                this.defaultValue = value;
            }
            get
            {
                return this.defaultValue;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Copies the stored values into the controls, then selects all the text so the first
        /// keystroke overwrites the default.
        /// </summary>
        private void InputBox_Load(object sender, EventArgs e)
        {
            this.txtInput.Text = this.defaultValue;
            this.lblPrompt.Text = this.formPrompt;
            this.Text = this.formCaption;

            txtInput.SelectionStart = 0;
            txtInput.SelectionLength = txtInput.Text.Length;

            this.txtInput.Focus();
        }

        /// <summary>
        /// A rejecting validator leaves the dialog open and InputResponse unchanged, so the
        /// validator must tell the user why.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.validationDelegate != null)
            {
                if (!this.validationDelegate(this.txtInput.Text))
                {
                    return;
                }
            }
            
            this.txtInput.Focus ();
            // InputResponse is set only after validation passes and before the dialog closes.
            this.InputResponse = this.txtInput.Text;
            this.DialogResult = DialogResult.OK;
            Close ();
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close ();
        }
        
        /// <summary>
        /// Enter goes through btnOK so the same validation applies. Handled stops the character
        /// from reaching the box, which accepts returns.
        /// </summary>
        private void txtInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\r')
            {
                e.Handled = true;
                this.btnOK.PerformClick();
            }
        }

        #endregion


        /// <summary>
        /// Return true to accept the text and close the dialog.
        /// </summary>
        public delegate bool ValidationDelegate(string inputText);
    }
}
