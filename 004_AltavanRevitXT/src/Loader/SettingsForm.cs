/*
 * A modal dialog loads the current add-in options into its controls when it is built and writes
 * them back only when OK is pressed. The language list and default output language come from an
 * XML language file. Its path is kept in _filename so that OK can rewrite the same file. Most
 * other options are flags in Settings.Default or ResourceMgr. Three models (upper-case exceptions,
 * dimensioning, transparency) are parsed from JSON strings by LoadSettings, shown by RefreshUi and
 * serialized back by SaveSettings. Closing with Cancel writes nothing, because every store happens
 * inside btnOK_Click.
 */
using System;
using System.Windows.Forms;
using Altavan.Library;
using Altavan.Library.Forms;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.View.Models;
using Altavan.RevitXT.Properties;
using System.Xml;
using Altavan.Library.Extensions;
using System.Drawing;

namespace Altavan.RevitXT.Loader
{
  public class SettingsForm : Form
  {
    /// <summary>
    /// Stays false until the constructor finishes, so the change handlers can tell loading from
    /// user edits and skip their toasts while controls are being filled.
    /// </summary>
    bool initialized = false;

    private System.ComponentModel.IContainer components = null;
    private Button btnCancel;
    private Button btnOK;
    private ComboBox cmbLanguages;
    private GroupBox groupBox1;
    private GroupBox groupBox2;
    private CheckBox chkOnSave;
    private CheckBox chkSync;
    private GroupBox groupBox3;
    private Label label1;
    private TextBox txtSequence;
    private Button btnReset;
    private GroupBox groupBox4;
    private CheckBox chkCalculateWindowSwing;
    private CheckBox chkReportPlacement;
    private CheckBox chkFlipHand;
    private GroupBox groupBox5;
    private CheckBox chkReportRoom;
    private CheckBox chkReportSpace;
    private CheckBox chkReportPhase;
    private CheckBox chkReportYesNo;
    private GroupBox groupBox6;
    private Button butAdd;
    private Button butDelete;
    private ListBox lstUpperCaseExceptions;
    private Button butReset;
    private GroupBox groupBox7;
    private Label label2;
    private GroupBox groupBox8;
    private NumericUpDown txtTransparency;
    private DevComponents.DotNetBar.AdvPropertyGrid propDimensions;
    private DevComponents.DotNetBar.StyleManager styleManager1;
    private GroupBox groupBox9;
    private CheckBox chkCheckNewVersion;
    private CheckBox chkDismissAttachFloor;
    private CheckBox chkExportNumbersAsText;
    private CheckBox chkViewProperties;

    public SettingsForm()
    {
      InitializeComponent();

      ControlLocalizator.Localize(this);
      WindowHandle.FixDisplayScaling(this);

      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      _filename = RevitXT.Library.Application.LanguageFile();
      doc.Load(_filename);

      // populate default languages
      var node = doc.SelectNodes("doc/languages[@id=\"ID_LANGUAGES\"]");

      // The combo gets one item per child of the first ID_LANGUAGES node, taken from each child's
      // inner text. The default is selected only when the DEF_OUT_LANG value matches an item
      // exactly. Otherwise nothing is selected, and OK then leaves the file untouched.
      if (node != null && node.Count > 0)
      {
        node = node[0].ChildNodes;

        if (node != null && node.Count > 0)
        {
          foreach (XmlNode xn in node)
          {
            cmbLanguages.Items.Add(xn.InnerText);
          }

          node = doc.SelectNodes("doc/languages[@id=\"DEF_OUT_LANG\"]");

          if (node != null && node.Count > 0)
          {
            var v = node[0].Attributes["value"].Value.ToString();

            // Setting SelectedItem raises SelectedIndexChanged, but initialized is still false, so
            // no restart toast appears.
            if (cmbLanguages.Items.Contains(v))
              cmbLanguages.SelectedItem = v;
          }
        }
      }

      // General
      chkCheckNewVersion.Checked = Settings.Default.CheckForNewVersionOnStartup;
      chkDismissAttachFloor.Checked = Settings.Default.DismissAttachFloorDialog;

      // Mark options
      txtSequence.Text = Altavan.RevitXT.ResourceMgr.AlphabeticSequence;

      // Swing direction
      chkCalculateWindowSwing.Checked = Settings.Default.CalculateWindowSwing;
      // Assigning Checked fires chkReportPlacement_CheckedChanged only when the value changes, and
      // that handler sets chkFlipHand.Enabled. When the stored value is false no event fires, and
      // the designer's Enabled = false keeps both controls in step.
      chkReportPlacement.Checked = Settings.Default.ReportPlacement;
      chkFlipHand.Checked = Settings.Default.ReveresedInstanceFlipHand;

      // BQ
      chkReportRoom.Checked = Settings.Default.BQReportRoom;
      chkReportSpace.Checked = Settings.Default.BQReportSpace;
      chkReportYesNo.Checked = Settings.Default.BQReportYesNo;
      chkReportPhase.Checked = Settings.Default.BQReportPhase;
      chkExportNumbersAsText.Checked = Settings.Default.BQExportNumbersAsText;
      chkViewProperties.Checked = ResourceMgr.BQViewProperties;

      // Update Shared Parameter Values
      chkOnSave.Checked = Settings.Default.UpdateValuesOnSave;
      chkSync.Checked = Settings.Default.UpdateValuesOnSync;

      // LoadSettings must run before RefreshUi, which reads all three model properties and would
      // dereference null otherwise.
      LoadSettings();

      RefreshUi();

      initialized = true;
    }

    /// <summary>
    /// LoadSettings replaces these as whole objects. The add, delete and reset buttons change
    /// UiUpperCaseModel in place, and those edits reach Settings.Default only through SaveSettings.
    /// </summary>
    private UiDimensionByLineModel UiDimensionModel { get; set; }
    private ToUpperCaseModel UiUpperCaseModel { get; set; }
    private UiToggleTransparencyModel UiToggleTransparencyModel { get; set; }

    /// <summary>
    /// Path of the language XML file, read by the constructor and reloaded and saved by
    /// btnOK_Click.
    /// </summary>
    string _filename = "";

    /// <summary>
    /// Runs before the dialog closes with the OK result set on btnOK. The XML is reloaded from disk
    /// rather than reusing the constructor's document. It is saved only when a language is selected
    /// and a DEF_OUT_LANG node exists.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(this._filename);

      // Language
      if (doc != null && cmbLanguages.SelectedItem != null)
      {
        var node = doc.SelectNodes("doc/languages[@id=\"DEF_OUT_LANG\"]");

        if (node != null && node.Count > 0)
        {
          node[0].Attributes["value"].Value = cmbLanguages.SelectedItem.ToString();
          doc.Save(this._filename);
        }
      }

      Altavan.RevitXT.Properties.Settings.Default.CheckForNewVersionOnStartup = chkCheckNewVersion.Checked;
      Altavan.RevitXT.Properties.Settings.Default.DismissAttachFloorDialog = chkDismissAttachFloor.Checked;

      // Update Shared Parameter Values
      Altavan.RevitXT.Properties.Settings.Default.UpdateValuesOnSave = chkOnSave.Checked;

      // Swing Options
      Altavan.RevitXT.Properties.Settings.Default.CalculateWindowSwing = chkCalculateWindowSwing.Checked;
      Altavan.RevitXT.Properties.Settings.Default.ReportPlacement = chkReportPlacement.Checked;
      Altavan.RevitXT.Properties.Settings.Default.ReveresedInstanceFlipHand = chkFlipHand.Checked;

      // BIMquery
      Altavan.RevitXT.Properties.Settings.Default.BQReportRoom = chkReportRoom.Checked;
      Altavan.RevitXT.Properties.Settings.Default.BQReportSpace = chkReportSpace.Checked;
      Altavan.RevitXT.Properties.Settings.Default.BQReportYesNo = chkReportYesNo.Checked;
      Altavan.RevitXT.Properties.Settings.Default.BQReportPhase = chkReportPhase.Checked;
      Altavan.RevitXT.Properties.Settings.Default.BQExportNumbersAsText = chkExportNumbersAsText.Checked;
      ResourceMgr.BQViewProperties = chkViewProperties.Checked;

      // SaveSettings calls Settings.Default.Save itself. UpdateValuesOnSync is assigned after that
      // call, so the final Save below is what stores it.
      SaveSettings();

      // Update Shared Parameter Values
      Altavan.RevitXT.Properties.Settings.Default.UpdateValuesOnSync = chkSync.Checked;

      ResourceMgr.AlphabeticSequence = txtSequence.Text;

      // Save settings:

      Altavan.RevitXT.Properties.Settings.Default.Save();
    }
    /// <summary>
    /// Restores the sequence text from the localized IncrementCharacters string; ResourceMgr itself
    /// changes only when OK is pressed.
    /// </summary>
    private void btnReset_Click(object sender, EventArgs e)
    {
      txtSequence.Text = Locale._T("IncrementCharacters");
    }
    private void cmbLanguages_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Limits the toast to user changes; the chosen language is written to the file only on OK.
      if (initialized)
      {
        Messages.ShowInfoToast(this, Locale._T("Language settings will be updated after you restart Revit."), 5000);
      }
    }

    /// <summary>
    /// Flip hand is enabled exactly while report placement is checked. That update runs on every
    /// change, including during loading, while the toast appears only when the user checks the box.
    /// </summary>
    private void chkReportPlacement_CheckedChanged(object sender, EventArgs e)
    {
      if (initialized)
      {
        if (chkReportPlacement.Checked)
          Messages.ShowInfoToast(this, Locale._T("Default door and window swings will be updated automatically next time you calculate swing direction."), 5000);
      }
      chkFlipHand.Enabled = chkReportPlacement.Checked;
    }
    private void butAdd_Click(object sender, EventArgs e)
    {
      var value = string.Empty;

      // The exception is added only when the input box returns OK; Cancel leaves the model as it
      // was.
      if (BetterInputBox.ShowDialog(Locale._T("Add Exception"),
                                   Locale._T("Add Exception"), 
                                   Locale._T("Specify exception as regular expression."),
                                   Locale._T("OK"),
                                   Locale._T("Cancel"),
                                   SystemIcons.Question.ToBitmap(), ref value) == DialogResult.OK)
      {
        UiUpperCaseModel.AddException(value);

        lstUpperCaseExceptions.Update();
      }
    }
    private void butDelete_Click(object sender, EventArgs e)
    {
      if (lstUpperCaseExceptions.SelectedItem != null)
      {
        // The selected item's string form is what DeleteException receives, so it must match the
        // stored exception text.
        var value = lstUpperCaseExceptions.SelectedItem.ToString();

        UiUpperCaseModel.DeleteException(value);

        lstUpperCaseExceptions.Update();
      }
    }
    private void butReset_Click(object sender, EventArgs e)
    {
      // Clearing first makes the count zero, so ResetExceptions always calls Reset and the list
      // returns to the model's defaults.
      UiUpperCaseModel.Exceptions.Clear();
      ResetExceptions();
    }
    /// <summary>
    /// The list is bound directly to the model's Exceptions collection. Transparency is cast to
    /// decimal for a NumericUpDown whose range stays at the default 0 to 100. A stored value of 150
    /// would therefore throw ArgumentOutOfRangeException here.
    /// </summary>
    private void RefreshUi()
    {
      lstUpperCaseExceptions.BeginUpdate();
      lstUpperCaseExceptions.DataSource = UiUpperCaseModel.Exceptions;
      lstUpperCaseExceptions.EndUpdate();

      txtTransparency.Value = (decimal)UiToggleTransparencyModel.Transparency;

      propDimensions.SelectedObject = UiDimensionModel;
    }
    public void LoadSettings()
    {
      UiUpperCaseModel = ToUpperCaseModel.LoadJson(Settings.Default.ToUpperCaseExceptions);
      UiDimensionModel = UiDimensionByLineModel.LoadJson(Settings.Default.UiDimensionByLineModel);
      UiToggleTransparencyModel = UiToggleTransparencyModel.LoadJson(Settings.Default.UiToggleTranspatencyModel);

      ResetExceptions();
    }
    /// <summary>
    /// Only an empty list is refilled. A list saved empty comes back as the defaults from Reset on
    /// the next LoadSettings.
    /// </summary>
    private void ResetExceptions()
    {
      if (UiUpperCaseModel.Exceptions.Count == 0)
      {
        UiUpperCaseModel.Reset();
      }
    }
    /// <summary>
    /// Each model is serialized to JSON into its settings string, then saved. Transparency is first
    /// copied from the control, because the NumericUpDown is not bound to the model.
    /// </summary>
    public void SaveSettings()
    {
      var json = UiUpperCaseModel.GetJson();
      Settings.Default.ToUpperCaseExceptions = json;

      json = UiDimensionModel.GetJson();
      Settings.Default.UiDimensionByLineModel = json;

      UiToggleTransparencyModel.Transparency = txtTransparency.Value.ToInt();
      json = UiToggleTransparencyModel.GetJson();
      Settings.Default.UiToggleTranspatencyModel = json;

      Settings.Default.Save();
    }

    private void GenerateTooltips()
    {
    }

    /// <summary>
    /// Disposing the designer container also disposes styleManager1, which was created with
    /// this.components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Seven handlers are wired here: btnOK, btnReset, cmbLanguages, chkReportPlacement and the
    /// three exception buttons. btnOK and btnCancel carry DialogResult values and are the form's
    /// AcceptButton and CancelButton, so Enter and Esc close the dialog with those results.
    /// chkFlipHand starts disabled until report placement is checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btnCancel = new Button();
      this.btnOK = new Button();
      this.cmbLanguages = new ComboBox();
      this.groupBox1 = new GroupBox();
      this.groupBox2 = new GroupBox();
      this.chkSync = new CheckBox();
      this.chkOnSave = new CheckBox();
      this.groupBox3 = new GroupBox();
      this.btnReset = new Button();
      this.txtSequence = new TextBox();
      this.label1 = new Label();
      this.groupBox4 = new GroupBox();
      this.chkFlipHand = new CheckBox();
      this.chkReportPlacement = new CheckBox();
      this.chkCalculateWindowSwing = new CheckBox();
      this.groupBox5 = new GroupBox();
      this.chkExportNumbersAsText = new CheckBox();
      this.chkReportPhase = new CheckBox();
      this.chkReportYesNo = new CheckBox();
      this.chkReportSpace = new CheckBox();
      this.chkReportRoom = new CheckBox();
      this.groupBox6 = new GroupBox();
      this.butReset = new Button();
      this.lstUpperCaseExceptions = new ListBox();
      this.butAdd = new Button();
      this.butDelete = new Button();
      this.groupBox7 = new GroupBox();
      this.txtTransparency = new NumericUpDown();
      this.label2 = new Label();
      this.groupBox8 = new GroupBox();
      this.propDimensions = new DevComponents.DotNetBar.AdvPropertyGrid();
      this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
      this.groupBox9 = new GroupBox();
      this.chkDismissAttachFloor = new CheckBox();
      this.chkCheckNewVersion = new CheckBox();
      this.chkViewProperties = new CheckBox();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.groupBox6.SuspendLayout();
      this.groupBox7.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtTransparency)).BeginInit();
      this.groupBox8.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.propDimensions)).BeginInit();
      this.groupBox9.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(531, 569);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 0;
      this.btnCancel.Tag = "Cancel";
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnOK.DialogResult = DialogResult.OK;
      this.btnOK.Location = new Point(450, 569);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new Size(75, 23);
      this.btnOK.TabIndex = 1;
      this.btnOK.Tag = "OK";
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      // 
      // cmbLanguages
      // 
      this.cmbLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cmbLanguages.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbLanguages.FormattingEnabled = true;
      this.cmbLanguages.Location = new Point(6, 19);
      this.cmbLanguages.Name = "cmbLanguages";
      this.cmbLanguages.Size = new Size(582, 21);
      this.cmbLanguages.TabIndex = 2;
      this.cmbLanguages.SelectedIndexChanged += new EventHandler(this.cmbLanguages_SelectedIndexChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox1.Controls.Add(this.cmbLanguages);
      this.groupBox1.Location = new Point(12, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(594, 54);
      this.groupBox1.TabIndex = 4;
      this.groupBox1.TabStop = false;
      this.groupBox1.Tag = "Language";
      this.groupBox1.Text = "Language";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.chkSync);
      this.groupBox2.Controls.Add(this.chkOnSave);
      this.groupBox2.Location = new Point(12, 487);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new Size(300, 76);
      this.groupBox2.TabIndex = 5;
      this.groupBox2.TabStop = false;
      this.groupBox2.Tag = "Update Shared Parameter Values";
      this.groupBox2.Text = "Update Shared Parameter Values";
      // 
      // chkSync
      // 
      this.chkSync.AutoSize = true;
      this.chkSync.Location = new Point(6, 44);
      this.chkSync.Name = "chkSync";
      this.chkSync.Size = new Size(159, 17);
      this.chkSync.TabIndex = 1;
      this.chkSync.Tag = "On Synchronize with Central";
      this.chkSync.Text = "On Synchronize with Central";
      this.chkSync.UseVisualStyleBackColor = true;
      // 
      // chkOnSave
      // 
      this.chkOnSave.AutoSize = true;
      this.chkOnSave.Location = new Point(6, 21);
      this.chkOnSave.Name = "chkOnSave";
      this.chkOnSave.Size = new Size(68, 17);
      this.chkOnSave.TabIndex = 0;
      this.chkOnSave.Tag = "On Save";
      this.chkOnSave.Text = "On Save";
      this.chkOnSave.UseVisualStyleBackColor = true;
      // 
      // groupBox3
      // 
      this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox3.Controls.Add(this.btnReset);
      this.groupBox3.Controls.Add(this.txtSequence);
      this.groupBox3.Controls.Add(this.label1);
      this.groupBox3.Location = new Point(12, 129);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new Size(594, 49);
      this.groupBox3.TabIndex = 6;
      this.groupBox3.TabStop = false;
      this.groupBox3.Tag = "Mark Options";
      this.groupBox3.Text = "mark options";
      // 
      // btnReset
      // 
      this.btnReset.Location = new Point(495, 17);
      this.btnReset.Name = "btnReset";
      this.btnReset.Size = new Size(69, 23);
      this.btnReset.TabIndex = 2;
      this.btnReset.Tag = "Reset";
      this.btnReset.Text = "reset";
      this.btnReset.UseVisualStyleBackColor = true;
      this.btnReset.Click += new EventHandler(this.btnReset_Click);
      // 
      // txtSequence
      // 
      this.txtSequence.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.txtSequence.Location = new Point(135, 19);
      this.txtSequence.Name = "txtSequence";
      this.txtSequence.Size = new Size(378, 20);
      this.txtSequence.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new Point(6, 22);
      this.label1.Name = "label1";
      this.label1.Size = new Size(106, 13);
      this.label1.TabIndex = 0;
      this.label1.Tag = "Alphabetic Sequence:";
      this.label1.Text = "alphabetic sequence";
      // 
      // groupBox4
      // 
      this.groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox4.Controls.Add(this.chkFlipHand);
      this.groupBox4.Controls.Add(this.chkReportPlacement);
      this.groupBox4.Controls.Add(this.chkCalculateWindowSwing);
      this.groupBox4.Location = new Point(12, 184);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new Size(300, 91);
      this.groupBox4.TabIndex = 7;
      this.groupBox4.TabStop = false;
      this.groupBox4.Tag = "Swing Calculation";
      this.groupBox4.Text = "swing calculation";
      // 
      // chkFlipHand
      // 
      this.chkFlipHand.AutoSize = true;
      this.chkFlipHand.Enabled = false;
      this.chkFlipHand.Location = new Point(6, 65);
      this.chkFlipHand.Name = "chkFlipHand";
      this.chkFlipHand.Size = new Size(166, 17);
      this.chkFlipHand.TabIndex = 2;
      this.chkFlipHand.Tag = "Flip hand for reverted instance";
      this.chkFlipHand.Text = "flip hand for reverted instance";
      this.chkFlipHand.UseVisualStyleBackColor = true;
      // 
      // chkReportPlacement
      // 
      this.chkReportPlacement.AutoSize = true;
      this.chkReportPlacement.Location = new Point(6, 42);
      this.chkReportPlacement.Name = "chkReportPlacement";
      this.chkReportPlacement.Size = new Size(127, 17);
      this.chkReportPlacement.TabIndex = 1;
      this.chkReportPlacement.Tag = "Report placement side";
      this.chkReportPlacement.Text = "report placement side";
      this.chkReportPlacement.UseVisualStyleBackColor = true;
      this.chkReportPlacement.CheckedChanged += new EventHandler(this.chkReportPlacement_CheckedChanged);
      // 
      // chkCalculateWindowSwing
      // 
      this.chkCalculateWindowSwing.AutoSize = true;
      this.chkCalculateWindowSwing.Location = new Point(6, 19);
      this.chkCalculateWindowSwing.Name = "chkCalculateWindowSwing";
      this.chkCalculateWindowSwing.Size = new Size(201, 17);
      this.chkCalculateWindowSwing.TabIndex = 0;
      this.chkCalculateWindowSwing.Tag = "Calculate swing direction for Windows";
      this.chkCalculateWindowSwing.Text = "calculate swing direction for windows";
      this.chkCalculateWindowSwing.UseVisualStyleBackColor = true;
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.chkViewProperties);
      this.groupBox5.Controls.Add(this.chkExportNumbersAsText);
      this.groupBox5.Controls.Add(this.chkReportPhase);
      this.groupBox5.Controls.Add(this.chkReportYesNo);
      this.groupBox5.Controls.Add(this.chkReportSpace);
      this.groupBox5.Controls.Add(this.chkReportRoom);
      this.groupBox5.Location = new Point(12, 281);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new Size(300, 200);
      this.groupBox5.TabIndex = 8;
      this.groupBox5.TabStop = false;
      this.groupBox5.Tag = "BIM Query";
      this.groupBox5.Text = "bim query";
      // 
      // chkExportNumbersAsText
      // 
      this.chkExportNumbersAsText.AutoSize = true;
      this.chkExportNumbersAsText.Location = new Point(6, 134);
      this.chkExportNumbersAsText.Name = "chkExportNumbersAsText";
      this.chkExportNumbersAsText.Size = new Size(135, 17);
      this.chkExportNumbersAsText.TabIndex = 4;
      this.chkExportNumbersAsText.Tag = "Report numbers as text";
      this.chkExportNumbersAsText.Text = "Report numbers as text";
      this.chkExportNumbersAsText.UseVisualStyleBackColor = true;
      // 
      // chkReportPhase
      // 
      this.chkReportPhase.AutoSize = true;
      this.chkReportPhase.Location = new Point(6, 88);
      this.chkReportPhase.Name = "chkReportPhase";
      this.chkReportPhase.Size = new Size(91, 17);
      this.chkReportPhase.TabIndex = 3;
      this.chkReportPhase.Tag = "Report Phase";
      this.chkReportPhase.Text = "Report Phase";
      this.chkReportPhase.UseVisualStyleBackColor = true;
      // 
      // chkReportYesNo
      // 
      this.chkReportYesNo.AutoSize = true;
      this.chkReportYesNo.Location = new Point(6, 65);
      this.chkReportYesNo.Name = "chkReportYesNo";
      this.chkReportYesNo.Size = new Size(153, 17);
      this.chkReportYesNo.TabIndex = 2;
      this.chkReportYesNo.Tag = "Report Yes/No parameters";
      this.chkReportYesNo.Text = "Report Yes/No parameters";
      this.chkReportYesNo.UseVisualStyleBackColor = true;
      // 
      // chkReportSpace
      // 
      this.chkReportSpace.AutoSize = true;
      this.chkReportSpace.Location = new Point(6, 42);
      this.chkReportSpace.Name = "chkReportSpace";
      this.chkReportSpace.Size = new Size(175, 17);
      this.chkReportSpace.TabIndex = 1;
      this.chkReportSpace.Tag = "Report space for each instance";
      this.chkReportSpace.Text = "Report space for each instance";
      this.chkReportSpace.UseVisualStyleBackColor = true;
      // 
      // chkReportRoom
      // 
      this.chkReportRoom.AutoSize = true;
      this.chkReportRoom.Location = new Point(6, 19);
      this.chkReportRoom.Name = "chkReportRoom";
      this.chkReportRoom.Size = new Size(169, 17);
      this.chkReportRoom.TabIndex = 0;
      this.chkReportRoom.Tag = "Report room for each instance";
      this.chkReportRoom.Text = "Report room for each instance";
      this.chkReportRoom.UseVisualStyleBackColor = true;
      // 
      // groupBox6
      // 
      this.groupBox6.Controls.Add(this.butReset);
      this.groupBox6.Controls.Add(this.lstUpperCaseExceptions);
      this.groupBox6.Controls.Add(this.butAdd);
      this.groupBox6.Controls.Add(this.butDelete);
      this.groupBox6.Location = new Point(318, 184);
      this.groupBox6.Name = "groupBox6";
      this.groupBox6.Size = new Size(288, 179);
      this.groupBox6.TabIndex = 9;
      this.groupBox6.TabStop = false;
      this.groupBox6.Tag = "To Upper Case Exceptions";
      this.groupBox6.Text = "Upper Case Exceptions";
      // 
      // butReset
      // 
      this.butReset.Image = Altavan.RevitXT.Properties.Resources.reset_16;
      this.butReset.Location = new Point(245, 77);
      this.butReset.Name = "butReset";
      this.butReset.Size = new Size(28, 23);
      this.butReset.TabIndex = 3;
      this.butReset.UseVisualStyleBackColor = true;
      this.butReset.Click += new EventHandler(this.butReset_Click);
      // 
      // lstUpperCaseExceptions
      // 
      this.lstUpperCaseExceptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      this.lstUpperCaseExceptions.FormattingEnabled = true;
      this.lstUpperCaseExceptions.Location = new Point(9, 19);
      this.lstUpperCaseExceptions.Name = "lstUpperCaseExceptions";
      this.lstUpperCaseExceptions.Size = new Size(230, 147);
      this.lstUpperCaseExceptions.TabIndex = 2;
      // 
      // butAdd
      // 
      this.butAdd.Image = Altavan.RevitXT.Properties.Resources.add_16;
      this.butAdd.Location = new Point(245, 19);
      this.butAdd.Name = "butAdd";
      this.butAdd.Size = new Size(28, 23);
      this.butAdd.TabIndex = 1;
      this.butAdd.UseVisualStyleBackColor = true;
      this.butAdd.Click += new EventHandler(this.butAdd_Click);
      // 
      // butDelete
      // 
      this.butDelete.Image = Altavan.RevitXT.Properties.Resources.delete_16;
      this.butDelete.Location = new Point(245, 48);
      this.butDelete.Name = "butDelete";
      this.butDelete.Size = new Size(28, 23);
      this.butDelete.TabIndex = 0;
      this.butDelete.UseVisualStyleBackColor = true;
      this.butDelete.Click += new EventHandler(this.butDelete_Click);
      // 
      // groupBox7
      // 
      this.groupBox7.Controls.Add(this.txtTransparency);
      this.groupBox7.Controls.Add(this.label2);
      this.groupBox7.Location = new Point(318, 507);
      this.groupBox7.Name = "groupBox7";
      this.groupBox7.Size = new Size(288, 56);
      this.groupBox7.TabIndex = 6;
      this.groupBox7.TabStop = false;
      this.groupBox7.Tag = "QA/QC";
      this.groupBox7.Text = "QA/QC";
      // 
      // txtTransparency
      // 
      this.txtTransparency.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.txtTransparency.Location = new Point(138, 21);
      this.txtTransparency.Name = "txtTransparency";
      this.txtTransparency.Size = new Size(144, 20);
      this.txtTransparency.TabIndex = 2;
      this.txtTransparency.TextAlign = HorizontalAlignment.Right;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new Point(6, 23);
      this.label2.Name = "label2";
      this.label2.Size = new Size(111, 13);
      this.label2.TabIndex = 1;
      this.label2.Tag = "Toggle Transparency:";
      this.label2.Text = "Toggle Transparency:";
      // 
      // groupBox8
      // 
      this.groupBox8.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.groupBox8.Controls.Add(this.propDimensions);
      this.groupBox8.Location = new Point(318, 369);
      this.groupBox8.Name = "groupBox8";
      this.groupBox8.Size = new Size(288, 132);
      this.groupBox8.TabIndex = 10;
      this.groupBox8.TabStop = false;
      this.groupBox8.Tag = "Dimensioning";
      this.groupBox8.Text = "Dimensioning";
      // 
      // propDimensions
      // 
      this.propDimensions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.propDimensions.GridLinesColor = Color.WhiteSmoke;
      this.propDimensions.Location = new Point(9, 19);
      this.propDimensions.Name = "propDimensions";
      this.propDimensions.PropertySort = DevComponents.DotNetBar.ePropertySort.Alphabetical;
      this.propDimensions.SearchBoxVisible = false;
      this.propDimensions.Size = new Size(273, 107);
      this.propDimensions.TabIndex = 0;
      this.propDimensions.Text = "advPropertyGrid1";
      this.propDimensions.ToolbarVisible = false;
      // 
      // styleManager1
      // 
      this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Blue;
      this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(Color.White, Color.FromArgb(43, 87, 154));
      // 
      // groupBox9
      // 
      this.groupBox9.Controls.Add(this.chkDismissAttachFloor);
      this.groupBox9.Controls.Add(this.chkCheckNewVersion);
      this.groupBox9.Location = new Point(12, 72);
      this.groupBox9.Name = "groupBox9";
      this.groupBox9.Size = new Size(570, 51);
      this.groupBox9.TabIndex = 11;
      this.groupBox9.TabStop = false;
      this.groupBox9.Tag = "General";
      this.groupBox9.Text = "General";
      // 
      // chkDismissAttachFloor
      // 
      this.chkDismissAttachFloor.AutoSize = true;
      this.chkDismissAttachFloor.Location = new Point(300, 19);
      this.chkDismissAttachFloor.Name = "chkDismissAttachFloor";
      this.chkDismissAttachFloor.Size = new Size(227, 17);
      this.chkDismissAttachFloor.TabIndex = 1;
      this.chkDismissAttachFloor.Tag = "Do not show 'Attach Floors to Walls' dialog";
      this.chkDismissAttachFloor.Text = "Do not show 'Attach Floors to Walls' dialog";
      this.chkDismissAttachFloor.UseVisualStyleBackColor = true;
      // 
      // chkCheckNewVersion
      // 
      this.chkCheckNewVersion.AutoSize = true;
      this.chkCheckNewVersion.Location = new Point(6, 19);
      this.chkCheckNewVersion.Name = "chkCheckNewVersion";
      this.chkCheckNewVersion.Size = new Size(185, 17);
      this.chkCheckNewVersion.TabIndex = 0;
      this.chkCheckNewVersion.Tag = "Check for new version on startup.";
      this.chkCheckNewVersion.Text = "Check for new version on startup.";
      this.chkCheckNewVersion.UseVisualStyleBackColor = true;
      // 
      // chkViewProperties
      // 
      this.chkViewProperties.AutoSize = true;
      this.chkViewProperties.Location = new Point(6, 111);
      this.chkViewProperties.Name = "chkViewProperties";
      this.chkViewProperties.Size = new Size(187, 17);
      this.chkViewProperties.TabIndex = 5;
      this.chkViewProperties.Tag = "Report view template && scope box";
      this.chkViewProperties.Text = "Report view template && scope box";
      this.chkViewProperties.UseVisualStyleBackColor = true;
      // 
      // SettingsForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new Size(618, 604);
      this.Controls.Add(this.groupBox9);
      this.Controls.Add(this.groupBox8);
      this.Controls.Add(this.groupBox7);
      this.Controls.Add(this.groupBox6);
      this.Controls.Add(this.groupBox5);
      this.Controls.Add(this.groupBox4);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new Size(400, 272);
      this.Name = "SettingsForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Tag = "TALNENIX Revit Extensions Settings";
      this.Text = "TALNENIX Revit Extensions Settings";
      this.groupBox1.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      this.groupBox6.ResumeLayout(false);
      this.groupBox7.ResumeLayout(false);
      this.groupBox7.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtTransparency)).EndInit();
      this.groupBox8.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.propDimensions)).EndInit();
      this.groupBox9.ResumeLayout(false);
      this.groupBox9.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
