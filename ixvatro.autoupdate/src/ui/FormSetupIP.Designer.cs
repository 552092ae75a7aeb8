namespace ixvatro.autoupdate.ui
{
    partial class FormSetupIP
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelServerName;
        internal System.Windows.Forms.TextBox textServerName;
        internal System.Windows.Forms.CheckBox checkHttps;
        internal System.Windows.Forms.Button buttonOK;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.labelServerName = new System.Windows.Forms.Label();
            this.textServerName = new System.Windows.Forms.TextBox();
            this.checkHttps = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelServerName
            // 
            this.labelServerName.AutoSize = true;
            this.labelServerName.Location = new System.Drawing.Point(15, 18);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Text = "服务器地址：";
            // 
            // textServerName
            // 
            this.textServerName.Location = new System.Drawing.Point(110, 15);
            this.textServerName.Name = "textServerName";
            this.textServerName.Size = new System.Drawing.Size(250, 24);
            this.textServerName.TabIndex = 0;
            // 
            // checkHttps
            // 
            this.checkHttps.AutoSize = true;
            this.checkHttps.Location = new System.Drawing.Point(110, 50);
            this.checkHttps.Name = "checkHttps";
            this.checkHttps.TabIndex = 1;
            this.checkHttps.Text = "启用 HTTPS";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(285, 85);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 28);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // FormSetupIP
            // 
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(380, 128);
            this.Controls.Add(this.labelServerName);
            this.Controls.Add(this.textServerName);
            this.Controls.Add(this.checkHttps);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetupIP";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "服务器设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
