namespace SonicTagIntegrator
{
    partial class SonicTagIntegrator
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SonicTagIntegrator));
            this.ProgramTag = new System.Windows.Forms.Button();
            this.DateActivated = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.Code = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TagID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SeqNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.UserID = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SiteName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.TagVendor = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.Activator = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Comment = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.Tagged = new System.Windows.Forms.Button();
            this.DateTagged = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.Period = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.Tagger = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.EndTagging = new System.Windows.Forms.Button();
            this.MasterList = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.exportCSVFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.taggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serialPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TagSessionStartTime = new System.Windows.Forms.TextBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.chkBxMnlActivation = new System.Windows.Forms.CheckBox();
            this.fullExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProgramTag
            // 
            resources.ApplyResources(this.ProgramTag, "ProgramTag");
            this.ProgramTag.Name = "ProgramTag";
            this.ProgramTag.UseVisualStyleBackColor = true;
            this.ProgramTag.Click += new System.EventHandler(this.ProgramTag_Click);
            // 
            // DateActivated
            // 
            resources.ApplyResources(this.DateActivated, "DateActivated");
            this.DateActivated.Name = "DateActivated";
            this.DateActivated.ReadOnly = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // Code
            // 
            resources.ApplyResources(this.Code, "Code");
            this.Code.Name = "Code";
            this.Code.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // TagID
            // 
            resources.ApplyResources(this.TagID, "TagID");
            this.TagID.Name = "TagID";
            this.TagID.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // SeqNumber
            // 
            resources.ApplyResources(this.SeqNumber, "SeqNumber");
            this.SeqNumber.Name = "SeqNumber";
            this.SeqNumber.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // UserID
            // 
            resources.ApplyResources(this.UserID, "UserID");
            this.UserID.Name = "UserID";
            this.UserID.MouseClick += new System.Windows.Forms.MouseEventHandler(this.UserID_MouseClick);
            this.UserID.TextChanged += new System.EventHandler(this.UserID_TextChanged);
            this.UserID.Enter += new System.EventHandler(this.UserID_Enter);
            this.UserID.Leave += new System.EventHandler(this.UserID_Leave);
            this.UserID.MouseLeave += new System.EventHandler(this.UserID_MouseLeave);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // SiteName
            // 
            resources.ApplyResources(this.SiteName, "SiteName");
            this.SiteName.Name = "SiteName";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // TagVendor
            // 
            resources.ApplyResources(this.TagVendor, "TagVendor");
            this.TagVendor.Name = "TagVendor";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // Activator
            // 
            resources.ApplyResources(this.Activator, "Activator");
            this.Activator.Name = "Activator";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // Comment
            // 
            resources.ApplyResources(this.Comment, "Comment");
            this.Comment.Name = "Comment";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // Tagged
            // 
            this.Tagged.BackColor = System.Drawing.Color.PaleGreen;
            resources.ApplyResources(this.Tagged, "Tagged");
            this.Tagged.Name = "Tagged";
            this.Tagged.UseVisualStyleBackColor = false;
            this.Tagged.Click += new System.EventHandler(this.Tagged_Click);
            // 
            // DateTagged
            // 
            resources.ApplyResources(this.DateTagged, "DateTagged");
            this.DateTagged.Name = "DateTagged";
            this.DateTagged.ReadOnly = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // Period
            // 
            resources.ApplyResources(this.Period, "Period");
            this.Period.Name = "Period";
            this.Period.ReadOnly = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // Tagger
            // 
            resources.ApplyResources(this.Tagger, "Tagger");
            this.Tagger.Name = "Tagger";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // EndTagging
            // 
            this.EndTagging.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.EndTagging, "EndTagging");
            this.EndTagging.Name = "EndTagging";
            this.EndTagging.UseVisualStyleBackColor = false;
            this.EndTagging.Click += new System.EventHandler(this.EndTagging_Click);
            // 
            // MasterList
            // 
            resources.ApplyResources(this.MasterList, "MasterList");
            this.MasterList.Name = "MasterList";
            this.MasterList.UseVisualStyleBackColor = true;
            this.MasterList.Click += new System.EventHandler(this.MasterList_Click);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportCSVFileToolStripMenuItem,
            this.serialPortToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // exportCSVFileToolStripMenuItem
            // 
            this.exportCSVFileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.activationToolStripMenuItem,
            this.taggingToolStripMenuItem,
            this.fullExportToolStripMenuItem});
            resources.ApplyResources(this.exportCSVFileToolStripMenuItem, "exportCSVFileToolStripMenuItem");
            this.exportCSVFileToolStripMenuItem.Name = "exportCSVFileToolStripMenuItem";
            // 
            // activationToolStripMenuItem
            // 
            this.activationToolStripMenuItem.Name = "activationToolStripMenuItem";
            resources.ApplyResources(this.activationToolStripMenuItem, "activationToolStripMenuItem");
            this.activationToolStripMenuItem.Click += new System.EventHandler(this.activationToolStripMenuItem_Click);
            // 
            // taggingToolStripMenuItem
            // 
            this.taggingToolStripMenuItem.Name = "taggingToolStripMenuItem";
            resources.ApplyResources(this.taggingToolStripMenuItem, "taggingToolStripMenuItem");
            this.taggingToolStripMenuItem.Click += new System.EventHandler(this.taggingToolStripMenuItem_Click);
            // 
            // serialPortToolStripMenuItem
            // 
            resources.ApplyResources(this.serialPortToolStripMenuItem, "serialPortToolStripMenuItem");
            this.serialPortToolStripMenuItem.Name = "serialPortToolStripMenuItem";
            this.serialPortToolStripMenuItem.Click += new System.EventHandler(this.serialPortToolStripMenuItem_Click);
            // 
            // TagSessionStartTime
            // 
            resources.ApplyResources(this.TagSessionStartTime, "TagSessionStartTime");
            this.TagSessionStartTime.Name = "TagSessionStartTime";
            this.TagSessionStartTime.ReadOnly = true;
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // chkBxMnlActivation
            // 
            resources.ApplyResources(this.chkBxMnlActivation, "chkBxMnlActivation");
            this.chkBxMnlActivation.Name = "chkBxMnlActivation";
            this.chkBxMnlActivation.UseVisualStyleBackColor = true;
            // 
            // fullExportToolStripMenuItem
            // 
            this.fullExportToolStripMenuItem.Name = "fullExportToolStripMenuItem";
            resources.ApplyResources(this.fullExportToolStripMenuItem, "fullExportToolStripMenuItem");
            this.fullExportToolStripMenuItem.Click += new System.EventHandler(this.fullExportToolStripMenuItem_Click);
            // 
            // SonicTagIntegrator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkBxMnlActivation);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.TagSessionStartTime);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.MasterList);
            this.Controls.Add(this.EndTagging);
            this.Controls.Add(this.Tagger);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.Period);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.DateTagged);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.Tagged);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.Comment);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.Activator);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.TagVendor);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.SiteName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.UserID);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.SeqNumber);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ProgramTag);
            this.Controls.Add(this.DateActivated);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.Code);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TagID);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SonicTagIntegrator";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.PingerDish_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button ProgramTag;
        private System.Windows.Forms.TextBox DateActivated;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox Code;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TagID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox SeqNumber;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox UserID;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox SiteName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox TagVendor;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox Activator;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox Comment;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button Tagged;
        private System.Windows.Forms.TextBox DateTagged;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox Period;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox Tagger;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button EndTagging;
        private System.Windows.Forms.Button MasterList;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exportCSVFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem taggingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serialPortToolStripMenuItem;
        private System.Windows.Forms.TextBox TagSessionStartTime;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.CheckBox chkBxMnlActivation;
        private System.Windows.Forms.ToolStripMenuItem fullExportToolStripMenuItem;
    }
}
