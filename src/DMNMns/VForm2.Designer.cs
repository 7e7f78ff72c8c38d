namespace DMNMns
{
	partial class VForm2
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

		private void InitializeComponent()
		{
			this.tbHdr = new System.Windows.Forms.TextBox();
			this.tbReport = new System.Windows.Forms.TextBox();
			this.tbMotn = new System.Windows.Forms.TextBox();
			this.tbMotn2 = new System.Windows.Forms.TextBox();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.convertMnsTsmi = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbHdr
			// 
			this.tbHdr.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbHdr.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbHdr.Location = new System.Drawing.Point(0, 104);
			this.tbHdr.Multiline = true;
			this.tbHdr.Name = "tbHdr";
			this.tbHdr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbHdr.Size = new System.Drawing.Size(785, 125);
			this.tbHdr.TabIndex = 1;
			this.tbHdr.WordWrap = false;
			// 
			// tbReport
			// 
			this.tbReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbReport.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbReport.Location = new System.Drawing.Point(0, 26);
			this.tbReport.Multiline = true;
			this.tbReport.Name = "tbReport";
			this.tbReport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbReport.Size = new System.Drawing.Size(785, 78);
			this.tbReport.TabIndex = 2;
			// 
			// tbMotn
			// 
			this.tbMotn.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbMotn.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbMotn.Location = new System.Drawing.Point(0, 346);
			this.tbMotn.Multiline = true;
			this.tbMotn.Name = "tbMotn";
			this.tbMotn.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbMotn.Size = new System.Drawing.Size(785, 165);
			this.tbMotn.TabIndex = 3;
			this.tbMotn.WordWrap = false;
			// 
			// tbMotn2
			// 
			this.tbMotn2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbMotn2.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbMotn2.Location = new System.Drawing.Point(0, 229);
			this.tbMotn2.Multiline = true;
			this.tbMotn2.Name = "tbMotn2";
			this.tbMotn2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbMotn2.Size = new System.Drawing.Size(785, 117);
			this.tbMotn2.TabIndex = 4;
			this.tbMotn2.WordWrap = false;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.convertMnsTsmi});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(785, 26);
			this.menuStrip1.TabIndex = 5;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// convertMnsTsmi
			// 
			this.convertMnsTsmi.Name = "convertMnsTsmi";
			this.convertMnsTsmi.Size = new System.Drawing.Size(101, 22);
			this.convertMnsTsmi.Text = "&Convert .MNS";
			this.convertMnsTsmi.Click += new System.EventHandler(this.convertMnsTsmi_Click);
			// 
			// VForm2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(785, 511);
			this.Controls.Add(this.tbReport);
			this.Controls.Add(this.tbHdr);
			this.Controls.Add(this.tbMotn2);
			this.Controls.Add(this.tbMotn);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "VForm2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "VForm2";
			this.Load += new System.EventHandler(this.VForm2_Load);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox tbHdr;
		private System.Windows.Forms.TextBox tbReport;
		private System.Windows.Forms.TextBox tbMotn;
		private System.Windows.Forms.TextBox tbMotn2;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem convertMnsTsmi;
	}
}
