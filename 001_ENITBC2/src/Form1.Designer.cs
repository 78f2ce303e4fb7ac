namespace EN_ITBC2
{
    partial class Form1
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.StatusBar = new System.Windows.Forms.StatusStrip();
            this.StatusText1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.LoginGroup = new System.Windows.Forms.GroupBox();
            this.EN_Login = new System.Windows.Forms.Button();
            this.EN_Password = new System.Windows.Forms.TextBox();
            this.EN_Identitiy = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ResetPage = new System.Windows.Forms.Button();
            this.SetPage = new System.Windows.Forms.Button();
            this.EN_NewNoteName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.EN_NoteList = new System.Windows.Forms.ComboBox();
            this.EN_NewNote = new System.Windows.Forms.Button();
            this.ITBC_Connect = new System.Windows.Forms.Button();
            this.ITBC_Timer = new System.Windows.Forms.Timer(this.components);
            this.StatusBar.SuspendLayout();
            this.LoginGroup.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusBar
            // 
            this.StatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusText1});
            this.StatusBar.Location = new System.Drawing.Point(0, 160);
            this.StatusBar.Name = "StatusBar";
            this.StatusBar.Size = new System.Drawing.Size(419, 23);
            this.StatusBar.TabIndex = 1;
            // 
            // StatusText1
            // 
            this.StatusText1.Name = "StatusText1";
            this.StatusText1.Size = new System.Drawing.Size(62, 18);
            this.StatusText1.Text = "初期化･･･";
            // 
            // LoginGroup
            // 
            this.LoginGroup.Controls.Add(this.EN_Login);
            this.LoginGroup.Controls.Add(this.EN_Password);
            this.LoginGroup.Controls.Add(this.EN_Identitiy);
            this.LoginGroup.Controls.Add(this.label2);
            this.LoginGroup.Controls.Add(this.label1);
            this.LoginGroup.Location = new System.Drawing.Point(12, 49);
            this.LoginGroup.Name = "LoginGroup";
            this.LoginGroup.Size = new System.Drawing.Size(195, 102);
            this.LoginGroup.TabIndex = 2;
            this.LoginGroup.TabStop = false;
            this.LoginGroup.Text = "ログイン";
            // 
            // EN_Login
            // 
            this.EN_Login.Location = new System.Drawing.Point(34, 71);
            this.EN_Login.Name = "EN_Login";
            this.EN_Login.Size = new System.Drawing.Size(130, 21);
            this.EN_Login.TabIndex = 4;
            this.EN_Login.Text = "ログイン";
            this.EN_Login.UseVisualStyleBackColor = true;
            this.EN_Login.Click += new System.EventHandler(this.EN_Login_Click);
            // 
            // EN_Password
            // 
            this.EN_Password.Location = new System.Drawing.Point(58, 46);
            this.EN_Password.Name = "EN_Password";
            this.EN_Password.PasswordChar = '*';
            this.EN_Password.Size = new System.Drawing.Size(130, 19);
            this.EN_Password.TabIndex = 3;
            // 
            // EN_Identitiy
            // 
            this.EN_Identitiy.Location = new System.Drawing.Point(58, 21);
            this.EN_Identitiy.Name = "EN_Identitiy";
            this.EN_Identitiy.Size = new System.Drawing.Size(127, 19);
            this.EN_Identitiy.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "パスワード";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "ＩＤ";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ResetPage);
            this.groupBox2.Controls.Add(this.SetPage);
            this.groupBox2.Controls.Add(this.EN_NewNoteName);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.EN_NoteList);
            this.groupBox2.Controls.Add(this.EN_NewNote);
            this.groupBox2.Location = new System.Drawing.Point(215, 15);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(191, 136);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "投稿先";
            // 
            // ResetPage
            // 
            this.ResetPage.Enabled = false;
            this.ResetPage.Location = new System.Drawing.Point(95, 46);
            this.ResetPage.Name = "ResetPage";
            this.ResetPage.Size = new System.Drawing.Size(75, 22);
            this.ResetPage.TabIndex = 7;
            this.ResetPage.Text = "ページ解除";
            this.ResetPage.UseVisualStyleBackColor = true;
            this.ResetPage.Click += new System.EventHandler(this.ResetPage_Click);
            // 
            // SetPage
            // 
            this.SetPage.Location = new System.Drawing.Point(14, 46);
            this.SetPage.Name = "SetPage";
            this.SetPage.Size = new System.Drawing.Size(75, 22);
            this.SetPage.TabIndex = 6;
            this.SetPage.Text = "ページ決定";
            this.SetPage.UseVisualStyleBackColor = true;
            this.SetPage.Click += new System.EventHandler(this.SetPage_Click);
            // 
            // EN_NewNoteName
            // 
            this.EN_NewNoteName.Location = new System.Drawing.Point(70, 74);
            this.EN_NewNoteName.Name = "EN_NewNoteName";
            this.EN_NewNoteName.Size = new System.Drawing.Size(109, 19);
            this.EN_NewNoteName.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "ページ名";
            // 
            // EN_NoteList
            // 
            this.EN_NoteList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EN_NoteList.FormattingEnabled = true;
            this.EN_NoteList.Location = new System.Drawing.Point(9, 17);
            this.EN_NoteList.Name = "EN_NoteList";
            this.EN_NoteList.Size = new System.Drawing.Size(170, 20);
            this.EN_NoteList.TabIndex = 2;
            // 
            // EN_NewNote
            // 
            this.EN_NewNote.Location = new System.Drawing.Point(102, 99);
            this.EN_NewNote.Name = "EN_NewNote";
            this.EN_NewNote.Size = new System.Drawing.Size(77, 25);
            this.EN_NewNote.TabIndex = 1;
            this.EN_NewNote.Text = "新規作成";
            this.EN_NewNote.UseVisualStyleBackColor = true;
            this.EN_NewNote.Click += new System.EventHandler(this.EN_NewNote_Click);
            // 
            // ITBC_Connect
            // 
            this.ITBC_Connect.Location = new System.Drawing.Point(36, 18);
            this.ITBC_Connect.Name = "ITBC_Connect";
            this.ITBC_Connect.Size = new System.Drawing.Size(140, 25);
            this.ITBC_Connect.TabIndex = 4;
            this.ITBC_Connect.Text = "ITBCと接続";
            this.ITBC_Connect.UseVisualStyleBackColor = true;
            this.ITBC_Connect.Click += new System.EventHandler(this.ITBC_Connect_Click);
            // 
            // ITBC_Timer
            // 
            this.ITBC_Timer.Enabled = true;
            this.ITBC_Timer.Interval = 1000;
            this.ITBC_Timer.Tick += new System.EventHandler(this.ITBC_Timer_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 183);
            this.Controls.Add(this.ITBC_Connect);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.LoginGroup);
            this.Controls.Add(this.StatusBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Evernote転送アプリ";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.StatusBar.ResumeLayout(false);
            this.StatusBar.PerformLayout();
            this.LoginGroup.ResumeLayout(false);
            this.LoginGroup.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.StatusStrip StatusBar;
        private System.Windows.Forms.GroupBox LoginGroup;
        private System.Windows.Forms.Button EN_Login;
        private System.Windows.Forms.TextBox EN_Password;
        private System.Windows.Forms.TextBox EN_Identitiy;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox EN_NewNoteName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox EN_NoteList;
        private System.Windows.Forms.Button EN_NewNote;
        private System.Windows.Forms.ToolStripStatusLabel StatusText1;
        private System.Windows.Forms.Button ITBC_Connect;
        private System.Windows.Forms.Timer ITBC_Timer;
        private System.Windows.Forms.Button ResetPage;
        private System.Windows.Forms.Button SetPage;
    }
}
