/*
 * Lets the user pick, from MailBoxList, the mailbox a source file maps to. Load fills the combo
 * box and preselects OutlookMappingText. The caller must set MailBoxList before showing the
 * dialog, because Load reads it. After the dialog closes, the caller reads OutlookMappingText and
 * changeAction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace SellaRex
{
    /// <summary>
    /// The dialog that maps one source file to another mailbox. OK stores the choice in
    /// OutlookMappingText and sets changeAction; Cancel leaves both as they were.
    /// </summary>
    public class Mapping : Form
    {
        public string CurrentPSTFile { get; set; }
        public string OutlookMappingText { get; set; }
        public List<string> MailBoxList { get; set; }
        public sourceFileList NodeData { get; set; }
        public ExchangeService exchange_client { get; set; }
        /// <summary>
        /// Set to true only by OK with a selected item. It is never reset here, so a reused
        /// instance keeps true from an earlier OK.
        /// </summary>
        public bool changeAction { get; set; }

        public Mapping()
        {
            InitializeComponent();
        }

        private void Mapping_Load(object sender, EventArgs e)
        {
            labelFile.Text = CurrentPSTFile;
            comboBoxMailbox.Items.AddRange(MailBoxList.ToArray());
            // IndexOf gives -1 when the current mapping is null or not in the list, which leaves
            // the combo box without a selection.
            comboBoxMailbox.SelectedIndex = MailBoxList.IndexOf(OutlookMappingText);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // OK with no selection just closes the dialog, behaving like Cancel.
            if (comboBoxMailbox.SelectedIndex >= 0)
            {
                OutlookMappingText = comboBoxMailbox.Text;
                changeAction = true;
            }
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region "Designer"
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxMailbox;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxMailbox = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Source File :";
            // 
            // labelFile
            // 
            this.labelFile.Location = new System.Drawing.Point(130, 15);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(320, 30);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 55);
            this.label2.Name = "label2";
            this.label2.Text = "Office 365 Mailbox :";
            // 
            // comboBoxMailbox
            // 
            this.comboBoxMailbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMailbox.Location = new System.Drawing.Point(130, 52);
            this.comboBoxMailbox.Name = "comboBoxMailbox";
            this.comboBoxMailbox.Size = new System.Drawing.Size(320, 21);
            this.comboBoxMailbox.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(254, 90);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(95, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(355, 90);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(95, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // Mapping
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(464, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxMailbox);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Mapping";
            this.Text = "Mailbox Mapping";
            this.Load += new System.EventHandler(this.Mapping_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
