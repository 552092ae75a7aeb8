namespace ixvatro.autoupdate.ui
{
    partial class FormLauncher
    {
        private System.ComponentModel.IContainer components;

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
            this.SuspendLayout();
            // 
            // FormLauncher
            // 
            this.ClientSize = new System.Drawing.Size(300, 60);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormLauncher";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "正在启动 ...";
            this.Shown += new System.EventHandler(this.FormLauncher_Shown);
            this.ResumeLayout(false);
        }
    }
}
