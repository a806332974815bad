namespace UserControlSdcardWriterReader
{
    partial class UserControl1
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl1));
            this.chooseFileBtn = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.fileNameTxtBx = new System.Windows.Forms.TextBox();
            this.logTextBox = new System.Windows.Forms.TextBox();
            this.readSdBtn = new System.Windows.Forms.Button();
            this.writeSdBtn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.statusAppliTxtBx = new System.Windows.Forms.TextBox();
            this.scanBtn = new System.Windows.Forms.Button();
            this.driveLstBx = new System.Windows.Forms.ListBox();
            this.headerBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.statusPlcTxtBx = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cleanBtn = new System.Windows.Forms.Button();
            this.toolTipReadSD = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipWriteSD = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // chooseFileBtn
            // 
            this.chooseFileBtn.Location = new System.Drawing.Point(17, 21);
            this.chooseFileBtn.Name = "chooseFileBtn";
            this.chooseFileBtn.Size = new System.Drawing.Size(75, 23);
            this.chooseFileBtn.TabIndex = 0;
            this.chooseFileBtn.Text = "Choose File";
            this.chooseFileBtn.UseVisualStyleBackColor = true;
            this.chooseFileBtn.Click += new System.EventHandler(this.chooseFileBtn_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Location = new System.Drawing.Point(17, 184);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(75, 23);
            this.helpBtn.TabIndex = 1;
            this.helpBtn.Text = "Help";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // fileNameTxtBx
            // 
            this.fileNameTxtBx.Location = new System.Drawing.Point(98, 24);
            this.fileNameTxtBx.Name = "fileNameTxtBx";
            this.fileNameTxtBx.Size = new System.Drawing.Size(416, 20);
            this.fileNameTxtBx.TabIndex = 2;
            // 
            // logTextBox
            // 
            this.logTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.logTextBox.Location = new System.Drawing.Point(17, 213);
            this.logTextBox.Multiline = true;
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.logTextBox.Size = new System.Drawing.Size(497, 129);
            this.logTextBox.TabIndex = 3;
            // 
            // readSdBtn
            // 
            this.readSdBtn.Location = new System.Drawing.Point(358, 182);
            this.readSdBtn.Name = "readSdBtn";
            this.readSdBtn.Size = new System.Drawing.Size(75, 23);
            this.readSdBtn.TabIndex = 5;
            this.readSdBtn.Text = "Read SD";
            this.toolTipReadSD.SetToolTip(this.readSdBtn, "\r\nRead the apx file contained\r\n in the sdcard currently plugged. ");
            this.readSdBtn.UseVisualStyleBackColor = true;
            this.readSdBtn.Click += new System.EventHandler(this.readSdBtn_Click);
            // 
            // writeSdBtn
            // 
            this.writeSdBtn.Location = new System.Drawing.Point(439, 182);
            this.writeSdBtn.Name = "writeSdBtn";
            this.writeSdBtn.Size = new System.Drawing.Size(75, 23);
            this.writeSdBtn.TabIndex = 6;
            this.writeSdBtn.Text = "Write SD";
            this.toolTipWriteSD.SetToolTip(this.writeSdBtn, "\r\nrite the apx file extarcted from the stu if all the conditions\r\nare met otherw" +
        "ise no Write will be done");
            this.writeSdBtn.UseVisualStyleBackColor = true;
            this.writeSdBtn.Click += new System.EventHandler(this.writeSdBtn_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(60, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Drive";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(439, 53);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(75, 102);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(60, 59);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Status";
            // 
            // statusAppliTxtBx
            // 
            this.statusAppliTxtBx.BackColor = System.Drawing.Color.Red;
            this.statusAppliTxtBx.Location = new System.Drawing.Point(98, 53);
            this.statusAppliTxtBx.Name = "statusAppliTxtBx";
            this.statusAppliTxtBx.Size = new System.Drawing.Size(75, 20);
            this.statusAppliTxtBx.TabIndex = 13;
            this.statusAppliTxtBx.Text = "Appli Not Build";
            // 
            // scanBtn
            // 
            this.scanBtn.Location = new System.Drawing.Point(98, 184);
            this.scanBtn.Name = "scanBtn";
            this.scanBtn.Size = new System.Drawing.Size(75, 23);
            this.scanBtn.TabIndex = 14;
            this.scanBtn.Text = "Scan Drive";
            this.scanBtn.UseVisualStyleBackColor = true;
            this.scanBtn.Click += new System.EventHandler(this.scanBtn_Click);
            // 
            // driveLstBx
            // 
            this.driveLstBx.FormattingEnabled = true;
            this.driveLstBx.Location = new System.Drawing.Point(98, 91);
            this.driveLstBx.MultiColumn = true;
            this.driveLstBx.Name = "driveLstBx";
            this.driveLstBx.Size = new System.Drawing.Size(75, 69);
            this.driveLstBx.TabIndex = 15;
            this.driveLstBx.SelectedIndexChanged += new System.EventHandler(this.driveLstBx_SelectedIndexChanged);
            // 
            // headerBtn
            // 
            this.headerBtn.Location = new System.Drawing.Point(276, 182);
            this.headerBtn.Name = "headerBtn";
            this.headerBtn.Size = new System.Drawing.Size(75, 23);
            this.headerBtn.TabIndex = 16;
            this.headerBtn.Text = "Header";
            this.headerBtn.UseVisualStyleBackColor = true;
            this.headerBtn.Click += new System.EventHandler(this.headerBtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(297, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Processor";
            // 
            // statusPlcTxtBx
            // 
            this.statusPlcTxtBx.BackColor = System.Drawing.Color.Red;
            this.statusPlcTxtBx.Location = new System.Drawing.Point(358, 53);
            this.statusPlcTxtBx.Name = "statusPlcTxtBx";
            this.statusPlcTxtBx.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.statusPlcTxtBx.Size = new System.Drawing.Size(75, 20);
            this.statusPlcTxtBx.TabIndex = 18;
            this.statusPlcTxtBx.Text = "NOT M340";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.SystemColors.MenuBar;
            this.label4.Location = new System.Drawing.Point(60, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(193, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "use ONLY SD Card reader on USB port";
            // 
            // cleanBtn
            // 
            this.cleanBtn.Location = new System.Drawing.Point(17, 348);
            this.cleanBtn.Name = "cleanBtn";
            this.cleanBtn.Size = new System.Drawing.Size(75, 23);
            this.cleanBtn.TabIndex = 20;
            this.cleanBtn.Text = "Clean Log";
            this.cleanBtn.UseVisualStyleBackColor = true;
            this.cleanBtn.Click += new System.EventHandler(this.cleanBtn_Click);
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cleanBtn);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.statusPlcTxtBx);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.headerBtn);
            this.Controls.Add(this.driveLstBx);
            this.Controls.Add(this.scanBtn);
            this.Controls.Add(this.statusAppliTxtBx);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.writeSdBtn);
            this.Controls.Add(this.readSdBtn);
            this.Controls.Add(this.logTextBox);
            this.Controls.Add(this.fileNameTxtBx);
            this.Controls.Add(this.helpBtn);
            this.Controls.Add(this.chooseFileBtn);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(532, 381);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button chooseFileBtn;
        private System.Windows.Forms.Button helpBtn;
        private System.Windows.Forms.TextBox fileNameTxtBx;
        private System.Windows.Forms.TextBox logTextBox;
        private System.Windows.Forms.Button readSdBtn;
        private System.Windows.Forms.Button writeSdBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox statusAppliTxtBx;
        private System.Windows.Forms.Button scanBtn;
        private System.Windows.Forms.ListBox driveLstBx;
        private System.Windows.Forms.Button headerBtn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox statusPlcTxtBx;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cleanBtn;
        private System.Windows.Forms.ToolTip toolTipReadSD;
        private System.Windows.Forms.ToolTip toolTipWriteSD;
    }
}
