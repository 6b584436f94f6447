/*
 * A borderless, centered 400 by 180 splash window showing the product title from a new Product and
 * a loading line. Splasher creates it by type through its parameterless constructor.
 */
using System.Windows.Forms;

namespace SellaRex
{
    /// <summary>
    /// The splash screen with the product name, shown by Splasher until the main window is up.
    /// </summary>
    public class frmSplash : Form
    {
        private Label labelTitle;
        private Label labelLoading;

        public frmSplash()
        {
            InitializeComponent();
            labelTitle.Text = new Product().pd_title;
        }

        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelLoading = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Location = new System.Drawing.Point(0, 40);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(400, 50);
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelLoading
            // 
            this.labelLoading.ForeColor = System.Drawing.Color.White;
            this.labelLoading.Location = new System.Drawing.Point(0, 110);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(400, 20);
            this.labelLoading.Text = "Loading ...";
            this.labelLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmSplash
            // 
            this.BackColor = System.Drawing.Color.FromArgb(247, 145, 61);
            this.ClientSize = new System.Drawing.Size(400, 180);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelLoading);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
