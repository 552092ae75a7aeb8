namespace ixvatro.autoupdate.ui
{
    partial class FormAutoUpdate
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ProgressBar prgUpgradeProgress;
        internal System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelGetBytes;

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
            this.prgUpgradeProgress = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelGetBytes = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // prgUpgradeProgress
            // 
            this.prgUpgradeProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prgUpgradeProgress.Location = new System.Drawing.Point(3, 75);
            this.prgUpgradeProgress.MarqueeAnimationSpeed = 50;
            this.prgUpgradeProgress.Name = "prgUpgradeProgress";
            this.prgUpgradeProgress.Size = new System.Drawing.Size(458, 24);
            this.prgUpgradeProgress.Step = 1;
            this.prgUpgradeProgress.TabIndex = 5;
            this.prgUpgradeProgress.UseWaitCursor = true;
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(3, 12);
            this.labelMessage.Margin = new System.Windows.Forms.Padding(3);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(458, 18);
            this.labelMessage.TabIndex = 3;
            this.labelMessage.Text = "正在检查应用程序更新，请稍后...";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelMessage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.prgUpgradeProgress, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelGetBytes, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(464, 102);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // labelGetBytes
            // 
            this.labelGetBytes.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelGetBytes.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelGetBytes.Location = new System.Drawing.Point(3, 51);
            this.labelGetBytes.Name = "labelGetBytes";
            this.labelGetBytes.Size = new System.Drawing.Size(458, 21);
            this.labelGetBytes.TabIndex = 6;
            // 
            // FormAutoUpdate
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(10, 21);
            this.ClientSize = new System.Drawing.Size(488, 129);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoUpdate";
            this.Padding = new System.Windows.Forms.Padding(12, 12, 12, 15);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动升级";
            this.Load += new System.EventHandler(this.FormAutoUpdate_Load);
            this.Shown += new System.EventHandler(this.FormAutoUpdate_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
