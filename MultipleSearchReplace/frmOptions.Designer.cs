namespace MultipleSearchReplace {
    partial class frmOptions {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptions));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.grpMain = new System.Windows.Forms.GroupBox();
            this.chkShowReplaceConfirmation = new System.Windows.Forms.CheckBox();
            this.chkTAR = new System.Windows.Forms.CheckBox();
            this.chkBZIP2 = new System.Windows.Forms.CheckBox();
            this.chkGzip = new System.Windows.Forms.CheckBox();
            this.chkRAR = new System.Windows.Forms.CheckBox();
            this.chkZIP = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.chkRTF = new System.Windows.Forms.CheckBox();
            this.chkPDF = new System.Windows.Forms.CheckBox();
            this.chkPowerpoint = new System.Windows.Forms.CheckBox();
            this.chkExcel = new System.Windows.Forms.CheckBox();
            this.chkWord = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.chkIncludeFilenameForCopySave = new System.Windows.Forms.CheckBox();
            this.chkBackupDoNotSearch = new System.Windows.Forms.CheckBox();
            this.txtBackupExtension = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.chkBackup = new System.Windows.Forms.CheckBox();
            this.grpEncoding = new System.Windows.Forms.GroupBox();
            this.lblSelectedDefaultEncoding = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.chkEncAutodetect = new System.Windows.Forms.CheckBox();
            this.dgEncoding = new System.Windows.Forms.DataGridView();
            this.encoding_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.codepage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chkEncCustom = new System.Windows.Forms.CheckBox();
            this.chkEncDefault = new System.Windows.Forms.CheckBox();
            this.grpNewLine = new System.Windows.Forms.GroupBox();
            this.chkReplaceEscapedSequences = new System.Windows.Forms.CheckBox();
            this.rdNewLineMac = new System.Windows.Forms.RadioButton();
            this.rdNewLineUnix = new System.Windows.Forms.RadioButton();
            this.rdNewLineWindows = new System.Windows.Forms.RadioButton();
            this.grpEditApp = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtEditParameters = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnBrowseEdit = new System.Windows.Forms.Button();
            this.txtEditApplication = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lstOptions = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpView = new System.Windows.Forms.GroupBox();
            this.chkShowLineNumbers = new System.Windows.Forms.CheckBox();
            this.nudContextLines = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.grpMain.SuspendLayout();
            this.grpEncoding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgEncoding)).BeginInit();
            this.grpNewLine.SuspendLayout();
            this.grpEditApp.SuspendLayout();
            this.grpView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudContextLines)).BeginInit();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // grpMain
            // 
            this.grpMain.BackColor = System.Drawing.Color.Transparent;
            this.grpMain.Controls.Add(this.chkShowReplaceConfirmation);
            this.grpMain.Controls.Add(this.chkTAR);
            this.grpMain.Controls.Add(this.chkBZIP2);
            this.grpMain.Controls.Add(this.chkGzip);
            this.grpMain.Controls.Add(this.chkRAR);
            this.grpMain.Controls.Add(this.chkZIP);
            this.grpMain.Controls.Add(this.label8);
            this.grpMain.Controls.Add(this.chkRTF);
            this.grpMain.Controls.Add(this.chkPDF);
            this.grpMain.Controls.Add(this.chkPowerpoint);
            this.grpMain.Controls.Add(this.chkExcel);
            this.grpMain.Controls.Add(this.chkWord);
            this.grpMain.Controls.Add(this.label7);
            this.grpMain.Controls.Add(this.chkIncludeFilenameForCopySave);
            this.grpMain.Controls.Add(this.chkBackupDoNotSearch);
            this.grpMain.Controls.Add(this.txtBackupExtension);
            this.grpMain.Controls.Add(this.label4);
            this.grpMain.Controls.Add(this.chkBackup);
            resources.ApplyResources(this.grpMain, "grpMain");
            this.grpMain.Name = "grpMain";
            this.grpMain.TabStop = false;
            // 
            // chkShowReplaceConfirmation
            // 
            resources.ApplyResources(this.chkShowReplaceConfirmation, "chkShowReplaceConfirmation");
            this.chkShowReplaceConfirmation.Name = "chkShowReplaceConfirmation";
            this.chkShowReplaceConfirmation.UseVisualStyleBackColor = true;
            // 
            // chkTAR
            // 
            resources.ApplyResources(this.chkTAR, "chkTAR");
            this.chkTAR.Name = "chkTAR";
            this.chkTAR.UseVisualStyleBackColor = true;
            // 
            // chkBZIP2
            // 
            resources.ApplyResources(this.chkBZIP2, "chkBZIP2");
            this.chkBZIP2.Name = "chkBZIP2";
            this.chkBZIP2.UseVisualStyleBackColor = true;
            // 
            // chkGzip
            // 
            resources.ApplyResources(this.chkGzip, "chkGzip");
            this.chkGzip.Name = "chkGzip";
            this.chkGzip.UseVisualStyleBackColor = true;
            // 
            // chkRAR
            // 
            resources.ApplyResources(this.chkRAR, "chkRAR");
            this.chkRAR.Name = "chkRAR";
            this.chkRAR.UseVisualStyleBackColor = true;
            // 
            // chkZIP
            // 
            resources.ApplyResources(this.chkZIP, "chkZIP");
            this.chkZIP.Name = "chkZIP";
            this.chkZIP.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // chkRTF
            // 
            resources.ApplyResources(this.chkRTF, "chkRTF");
            this.chkRTF.Name = "chkRTF";
            this.chkRTF.UseVisualStyleBackColor = true;
            // 
            // chkPDF
            // 
            resources.ApplyResources(this.chkPDF, "chkPDF");
            this.chkPDF.Name = "chkPDF";
            this.chkPDF.UseVisualStyleBackColor = true;
            // 
            // chkPowerpoint
            // 
            resources.ApplyResources(this.chkPowerpoint, "chkPowerpoint");
            this.chkPowerpoint.Name = "chkPowerpoint";
            this.chkPowerpoint.UseVisualStyleBackColor = true;
            // 
            // chkExcel
            // 
            resources.ApplyResources(this.chkExcel, "chkExcel");
            this.chkExcel.Name = "chkExcel";
            this.chkExcel.UseVisualStyleBackColor = true;
            // 
            // chkWord
            // 
            resources.ApplyResources(this.chkWord, "chkWord");
            this.chkWord.Name = "chkWord";
            this.chkWord.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // chkIncludeFilenameForCopySave
            // 
            resources.ApplyResources(this.chkIncludeFilenameForCopySave, "chkIncludeFilenameForCopySave");
            this.chkIncludeFilenameForCopySave.Name = "chkIncludeFilenameForCopySave";
            this.chkIncludeFilenameForCopySave.UseVisualStyleBackColor = true;
            // 
            // chkBackupDoNotSearch
            // 
            resources.ApplyResources(this.chkBackupDoNotSearch, "chkBackupDoNotSearch");
            this.chkBackupDoNotSearch.Name = "chkBackupDoNotSearch";
            this.chkBackupDoNotSearch.UseVisualStyleBackColor = true;
            // 
            // txtBackupExtension
            // 
            resources.ApplyResources(this.txtBackupExtension, "txtBackupExtension");
            this.txtBackupExtension.Name = "txtBackupExtension";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // chkBackup
            // 
            resources.ApplyResources(this.chkBackup, "chkBackup");
            this.chkBackup.Name = "chkBackup";
            this.chkBackup.UseVisualStyleBackColor = true;
            // 
            // grpEncoding
            // 
            this.grpEncoding.BackColor = System.Drawing.Color.Transparent;
            this.grpEncoding.Controls.Add(this.lblSelectedDefaultEncoding);
            this.grpEncoding.Controls.Add(this.label6);
            this.grpEncoding.Controls.Add(this.chkEncAutodetect);
            this.grpEncoding.Controls.Add(this.dgEncoding);
            this.grpEncoding.Controls.Add(this.chkEncCustom);
            this.grpEncoding.Controls.Add(this.chkEncDefault);
            resources.ApplyResources(this.grpEncoding, "grpEncoding");
            this.grpEncoding.Name = "grpEncoding";
            this.grpEncoding.TabStop = false;
            // 
            // lblSelectedDefaultEncoding
            // 
            resources.ApplyResources(this.lblSelectedDefaultEncoding, "lblSelectedDefaultEncoding");
            this.lblSelectedDefaultEncoding.Name = "lblSelectedDefaultEncoding";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // chkEncAutodetect
            // 
            resources.ApplyResources(this.chkEncAutodetect, "chkEncAutodetect");
            this.chkEncAutodetect.Name = "chkEncAutodetect";
            this.chkEncAutodetect.UseVisualStyleBackColor = true;
            // 
            // dgEncoding
            // 
            this.dgEncoding.AllowUserToAddRows = false;
            this.dgEncoding.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgEncoding, "dgEncoding");
            this.dgEncoding.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(224)))), ((int)(((byte)(251)))));
            this.dgEncoding.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgEncoding.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.encoding_name,
            this.codepage});
            this.dgEncoding.MultiSelect = false;
            this.dgEncoding.Name = "dgEncoding";
            this.dgEncoding.ReadOnly = true;
            this.dgEncoding.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgEncoding.CurrentCellChanged += new System.EventHandler(this.dgEncoding_CurrentCellChanged);
            // 
            // encoding_name
            // 
            this.encoding_name.DataPropertyName = "encoding_name";
            resources.ApplyResources(this.encoding_name, "encoding_name");
            this.encoding_name.Name = "encoding_name";
            this.encoding_name.ReadOnly = true;
            // 
            // codepage
            // 
            this.codepage.DataPropertyName = "codepage";
            resources.ApplyResources(this.codepage, "codepage");
            this.codepage.Name = "codepage";
            this.codepage.ReadOnly = true;
            // 
            // chkEncCustom
            // 
            resources.ApplyResources(this.chkEncCustom, "chkEncCustom");
            this.chkEncCustom.Name = "chkEncCustom";
            this.chkEncCustom.UseVisualStyleBackColor = true;
            this.chkEncCustom.CheckedChanged += new System.EventHandler(this.chkEncCustom_CheckedChanged);
            // 
            // chkEncDefault
            // 
            resources.ApplyResources(this.chkEncDefault, "chkEncDefault");
            this.chkEncDefault.Name = "chkEncDefault";
            this.chkEncDefault.UseVisualStyleBackColor = true;
            this.chkEncDefault.CheckedChanged += new System.EventHandler(this.chkEncDefault_CheckedChanged);
            // 
            // grpNewLine
            // 
            this.grpNewLine.BackColor = System.Drawing.Color.Transparent;
            this.grpNewLine.Controls.Add(this.chkReplaceEscapedSequences);
            this.grpNewLine.Controls.Add(this.rdNewLineMac);
            this.grpNewLine.Controls.Add(this.rdNewLineUnix);
            this.grpNewLine.Controls.Add(this.rdNewLineWindows);
            resources.ApplyResources(this.grpNewLine, "grpNewLine");
            this.grpNewLine.Name = "grpNewLine";
            this.grpNewLine.TabStop = false;
            // 
            // chkReplaceEscapedSequences
            // 
            resources.ApplyResources(this.chkReplaceEscapedSequences, "chkReplaceEscapedSequences");
            this.chkReplaceEscapedSequences.Name = "chkReplaceEscapedSequences";
            this.chkReplaceEscapedSequences.UseVisualStyleBackColor = true;
            // 
            // rdNewLineMac
            // 
            resources.ApplyResources(this.rdNewLineMac, "rdNewLineMac");
            this.rdNewLineMac.Name = "rdNewLineMac";
            this.rdNewLineMac.TabStop = true;
            this.rdNewLineMac.UseVisualStyleBackColor = true;
            // 
            // rdNewLineUnix
            // 
            resources.ApplyResources(this.rdNewLineUnix, "rdNewLineUnix");
            this.rdNewLineUnix.Name = "rdNewLineUnix";
            this.rdNewLineUnix.TabStop = true;
            this.rdNewLineUnix.UseVisualStyleBackColor = true;
            // 
            // rdNewLineWindows
            // 
            resources.ApplyResources(this.rdNewLineWindows, "rdNewLineWindows");
            this.rdNewLineWindows.Name = "rdNewLineWindows";
            this.rdNewLineWindows.TabStop = true;
            this.rdNewLineWindows.UseVisualStyleBackColor = true;
            // 
            // grpEditApp
            // 
            this.grpEditApp.BackColor = System.Drawing.Color.Transparent;
            this.grpEditApp.Controls.Add(this.label5);
            this.grpEditApp.Controls.Add(this.txtEditParameters);
            this.grpEditApp.Controls.Add(this.label3);
            this.grpEditApp.Controls.Add(this.btnBrowseEdit);
            this.grpEditApp.Controls.Add(this.txtEditApplication);
            this.grpEditApp.Controls.Add(this.label2);
            resources.ApplyResources(this.grpEditApp, "grpEditApp");
            this.grpEditApp.Name = "grpEditApp";
            this.grpEditApp.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtEditParameters
            // 
            resources.ApplyResources(this.txtEditParameters, "txtEditParameters");
            this.txtEditParameters.Name = "txtEditParameters";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnBrowseEdit
            // 
            resources.ApplyResources(this.btnBrowseEdit, "btnBrowseEdit");
            this.btnBrowseEdit.Name = "btnBrowseEdit";
            this.btnBrowseEdit.UseVisualStyleBackColor = true;
            this.btnBrowseEdit.Click += new System.EventHandler(this.btnBrowseEdit_Click);
            // 
            // txtEditApplication
            // 
            resources.ApplyResources(this.txtEditApplication, "txtEditApplication");
            this.txtEditApplication.Name = "txtEditApplication";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lstOptions
            // 
            this.lstOptions.FormattingEnabled = true;
            resources.ApplyResources(this.lstOptions, "lstOptions");
            this.lstOptions.Name = "lstOptions";
            this.lstOptions.SelectedIndexChanged += new System.EventHandler(this.lstOptions_SelectedIndexChanged);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Image = global::MultipleSearchReplace.Properties.Resources.check;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Image = global::MultipleSearchReplace.Properties.Resources.exit;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpView
            // 
            this.grpView.BackColor = System.Drawing.Color.Transparent;
            this.grpView.Controls.Add(this.chkShowLineNumbers);
            this.grpView.Controls.Add(this.nudContextLines);
            this.grpView.Controls.Add(this.label1);
            resources.ApplyResources(this.grpView, "grpView");
            this.grpView.Name = "grpView";
            this.grpView.TabStop = false;
            // 
            // chkShowLineNumbers
            // 
            resources.ApplyResources(this.chkShowLineNumbers, "chkShowLineNumbers");
            this.chkShowLineNumbers.Name = "chkShowLineNumbers";
            this.chkShowLineNumbers.UseVisualStyleBackColor = true;
            // 
            // nudContextLines
            // 
            resources.ApplyResources(this.nudContextLines, "nudContextLines");
            this.nudContextLines.Maximum = new decimal(new int[] {
            1316134912,
            2328,
            0,
            0});
            this.nudContextLines.Name = "nudContextLines";
            this.nudContextLines.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // frmOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpMain);
            this.Controls.Add(this.grpEncoding);
            this.Controls.Add(this.grpNewLine);
            this.Controls.Add(this.grpEditApp);
            this.Controls.Add(this.lstOptions);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.grpEncoding.ResumeLayout(false);
            this.grpEncoding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgEncoding)).EndInit();
            this.grpNewLine.ResumeLayout(false);
            this.grpNewLine.PerformLayout();
            this.grpEditApp.ResumeLayout(false);
            this.grpEditApp.PerformLayout();
            this.grpView.ResumeLayout(false);
            this.grpView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudContextLines)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpView;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstOptions;
        private System.Windows.Forms.GroupBox grpMain;
        private System.Windows.Forms.CheckBox chkBackup;
        private System.Windows.Forms.GroupBox grpEditApp;
        private System.Windows.Forms.TextBox txtEditApplication;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtEditParameters;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnBrowseEdit;
        private System.Windows.Forms.NumericUpDown nudContextLines;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtBackupExtension;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox chkBackupDoNotSearch;
        private System.Windows.Forms.GroupBox grpNewLine;
        private System.Windows.Forms.RadioButton rdNewLineMac;
        private System.Windows.Forms.RadioButton rdNewLineUnix;
        private System.Windows.Forms.RadioButton rdNewLineWindows;
        private System.Windows.Forms.CheckBox chkReplaceEscapedSequences;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grpEncoding;
        private System.Windows.Forms.CheckBox chkEncDefault;
        private System.Windows.Forms.CheckBox chkEncCustom;
        private System.Windows.Forms.DataGridView dgEncoding;
        private System.Windows.Forms.DataGridViewTextBoxColumn encoding_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn codepage;
        private System.Windows.Forms.CheckBox chkEncAutodetect;
        private System.Windows.Forms.Label lblSelectedDefaultEncoding;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox chkShowLineNumbers;
        private System.Windows.Forms.CheckBox chkIncludeFilenameForCopySave;
        private System.Windows.Forms.CheckBox chkRTF;
        private System.Windows.Forms.CheckBox chkPDF;
        private System.Windows.Forms.CheckBox chkPowerpoint;
        private System.Windows.Forms.CheckBox chkExcel;
        private System.Windows.Forms.CheckBox chkWord;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkTAR;
        private System.Windows.Forms.CheckBox chkBZIP2;
        private System.Windows.Forms.CheckBox chkGzip;
        private System.Windows.Forms.CheckBox chkRAR;
        private System.Windows.Forms.CheckBox chkZIP;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox chkShowReplaceConfirmation;
    }
}
