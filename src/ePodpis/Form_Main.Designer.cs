namespace ePodpis
{
    partial class Form_Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.button_sign = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.listBox_pliki = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_get_file = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button_clear = new System.Windows.Forms.Button();
            this.label_about = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // button_sign
            // 
            this.button_sign.Enabled = false;
            this.button_sign.Location = new System.Drawing.Point(190, 206);
            this.button_sign.Name = "button_sign";
            this.button_sign.Size = new System.Drawing.Size(132, 32);
            this.button_sign.TabIndex = 0;
            this.button_sign.Text = "&Podpisz";
            this.button_sign.UseVisualStyleBackColor = true;
            this.button_sign.Click += new System.EventHandler(this.button_sign_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(328, 206);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(124, 32);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "&Anuluj";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // listBox_pliki
            // 
            this.listBox_pliki.FormattingEnabled = true;
            this.listBox_pliki.Location = new System.Drawing.Point(24, 34);
            this.listBox_pliki.Name = "listBox_pliki";
            this.listBox_pliki.Size = new System.Drawing.Size(428, 95);
            this.listBox_pliki.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Pliki do podpisu:";
            // 
            // button_get_file
            // 
            this.button_get_file.Location = new System.Drawing.Point(244, 135);
            this.button_get_file.Name = "button_get_file";
            this.button_get_file.Size = new System.Drawing.Size(208, 27);
            this.button_get_file.TabIndex = 4;
            this.button_get_file.Text = "Dodaj plik do podpisu";
            this.button_get_file.UseVisualStyleBackColor = true;
            this.button_get_file.Click += new System.EventHandler(this.button_get_file_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(24, 190);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(428, 10);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // button_clear
            // 
            this.button_clear.Location = new System.Drawing.Point(30, 135);
            this.button_clear.Name = "button_clear";
            this.button_clear.Size = new System.Drawing.Size(208, 27);
            this.button_clear.TabIndex = 6;
            this.button_clear.Text = "Wyczyść listę";
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
            // 
            // label_about
            // 
            this.label_about.AutoSize = true;
            this.label_about.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label_about.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label_about.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.label_about.Location = new System.Drawing.Point(12, 216);
            this.label_about.Name = "label_about";
            this.label_about.Size = new System.Drawing.Size(121, 13);
            this.label_about.TabIndex = 7;
            this.label_about.Text = "kontakt@podpis.example";
            this.label_about.Click += new System.EventHandler(this.label_about_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(388, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Wersja: 2.3";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 247);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_about);
            this.Controls.Add(this.button_clear);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button_get_file);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox_pliki);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_sign);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ePodpis";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Main_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_sign;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.ListBox listBox_pliki;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_get_file;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button_clear;
        private System.Windows.Forms.Label label_about;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Timer timer1;
    }
}
