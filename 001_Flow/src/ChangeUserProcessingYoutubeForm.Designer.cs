namespace Flow
{
    partial class ChangeUserProcessingYoutubeForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.outputProcessingcontextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.musicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.videoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.voiceRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.genericToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.outputProcessingcontextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.button1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(246, 431);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_MouseDown);
            this.tableLayoutPanel1.MouseEnter += new System.EventHandler(this.control_MouseEnter);
            this.tableLayoutPanel1.MouseLeave += new System.EventHandler(this.control_MouseLeave);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(168, 405);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Close";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.MouseEnter += new System.EventHandler(this.control_MouseEnter);
            this.button1.MouseLeave += new System.EventHandler(this.control_MouseLeave);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoScroll = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.94244F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.05755F));
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(240, 395);
            this.tableLayoutPanel2.TabIndex = 1;
            this.tableLayoutPanel2.Enter += new System.EventHandler(this.control_MouseEnter);
            this.tableLayoutPanel2.Leave += new System.EventHandler(this.control_MouseLeave);
            this.tableLayoutPanel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_MouseDown);
            this.tableLayoutPanel2.MouseEnter += new System.EventHandler(this.control_MouseEnter);
            this.tableLayoutPanel2.MouseLeave += new System.EventHandler(this.control_MouseLeave);
            // 
            // outputProcessingcontextMenuStrip
            // 
            this.outputProcessingcontextMenuStrip.AllowMerge = false;
            this.outputProcessingcontextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.noneToolStripMenuItem,
            this.musicToolStripMenuItem,
            this.videoToolStripMenuItem,
            this.voiceRecordingToolStripMenuItem});
            this.outputProcessingcontextMenuStrip.Name = "outputProcessingcontextMenuStrip";
            this.outputProcessingcontextMenuStrip.Size = new System.Drawing.Size(188, 204);
            // 
            // noneToolStripMenuItem
            // 
            this.noneToolStripMenuItem.Image = global::Flow.Properties.Resources.notallowed;
            this.noneToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.Size = new System.Drawing.Size(187, 40);
            this.noneToolStripMenuItem.Text = "Bypass";
            this.noneToolStripMenuItem.Click += new System.EventHandler(this.noneToolStripMenuItem_Click);
            // 
            // musicToolStripMenuItem
            // 
            this.musicToolStripMenuItem.Image = global::Flow.Properties.Resources.music;
            this.musicToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.musicToolStripMenuItem.Name = "musicToolStripMenuItem";
            this.musicToolStripMenuItem.Size = new System.Drawing.Size(187, 40);
            this.musicToolStripMenuItem.Text = "Music";
            this.musicToolStripMenuItem.Click += new System.EventHandler(this.musicToolStripMenuItem_Click);
            // 
            // videoToolStripMenuItem
            // 
            this.videoToolStripMenuItem.Image = global::Flow.Properties.Resources.video;
            this.videoToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.videoToolStripMenuItem.Name = "videoToolStripMenuItem";
            this.videoToolStripMenuItem.Size = new System.Drawing.Size(187, 40);
            this.videoToolStripMenuItem.Text = "Movie";
            this.videoToolStripMenuItem.Click += new System.EventHandler(this.videoToolStripMenuItem_Click);
            // 
            // voiceRecordingToolStripMenuItem
            // 
            this.voiceRecordingToolStripMenuItem.Image = global::Flow.Properties.Resources.speechbubbles;
            this.voiceRecordingToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.voiceRecordingToolStripMenuItem.Name = "voiceRecordingToolStripMenuItem";
            this.voiceRecordingToolStripMenuItem.Size = new System.Drawing.Size(187, 40);
            this.voiceRecordingToolStripMenuItem.Text = "Voice";
            this.voiceRecordingToolStripMenuItem.Click += new System.EventHandler(this.voiceRecordingToolStripMenuItem_Click);
            // 
            // genericToolStripMenuItem
            // 
            this.genericToolStripMenuItem.Image = global::Flow.Properties.Resources.generic;
            this.genericToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.genericToolStripMenuItem.Name = "genericToolStripMenuItem";
            this.genericToolStripMenuItem.Size = new System.Drawing.Size(187, 40);
            this.genericToolStripMenuItem.Text = "Generic";
            this.genericToolStripMenuItem.Click += new System.EventHandler(this.genericToolStripMenuItem_Click);
            // 
            // ChangeUserProcessingYoutubeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(246, 431);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeUserProcessingYoutubeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ChangeUserProcessingProgramsForm";
            this.Activated += new System.EventHandler(this.ChangeUserProcessingWebsiteForm_Activated);
            this.Deactivate += new System.EventHandler(this.ChangeUserProcessingWebsiteForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangeUserProcessingYoutubeForm_FormClosing);
            this.Enter += new System.EventHandler(this.control_MouseEnter);
            this.Leave += new System.EventHandler(this.control_MouseLeave);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.outputProcessingcontextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ContextMenuStrip outputProcessingcontextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem noneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem musicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem videoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem voiceRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem genericToolStripMenuItem;
    }
}
