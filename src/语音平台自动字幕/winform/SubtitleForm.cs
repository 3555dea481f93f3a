/*
 * Keeps ten text snippets in tabbed text boxes and passes one of them to TextSender.SendText when
 * its global hotkey fires. On load the form registers twenty hotkey ids against its own window
 * handle, one per top-row digit and one per numpad digit, all with Alt. WndProc receives WM_HOTKEY
 * messages, maps each pair of ids to one text box and sends that box's text only if the box is not
 * empty. Import and export point XmlSettingsStore at a file the user picks, move the ten texts
 * through the keys "a" to "j", then set the store back to its default file name.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using ApiWrapper;
using Transcription;
using ConfigXml;
namespace 语音平台自动字幕.winform
{
    /// <summary>
    /// The hotkey handler reads txtContent1 to txtContent10 at the moment a key is pressed, so
    /// edits to the boxes take effect without registering the hotkeys again.
    /// </summary>
    public class SubtitleForm : Form
    {
        /// <summary>
        /// Builds the layout: ten tab pages, each holding a docked, multiline, non-wrapping text
        /// box, plus the modifier combo, the top-most checkbox and the import and export buttons,
        /// with their events wired here. The tab captioned 内容k holds txtContentk, which is the box
        /// served by digit k, with 0 serving the tenth.
        /// </summary>
        private void InitializeComponent()
        {
        this.tabContents = new System.Windows.Forms.TabControl();
        this.tabPage1 = new System.Windows.Forms.TabPage();
        this.txtContent1 = new System.Windows.Forms.TextBox();
        this.tabPage2 = new System.Windows.Forms.TabPage();
        this.txtContent2 = new System.Windows.Forms.TextBox();
        this.tabPage3 = new System.Windows.Forms.TabPage();
        this.txtContent3 = new System.Windows.Forms.TextBox();
        this.tabPage4 = new System.Windows.Forms.TabPage();
        this.txtContent4 = new System.Windows.Forms.TextBox();
        this.tabPage5 = new System.Windows.Forms.TabPage();
        this.txtContent5 = new System.Windows.Forms.TextBox();
        this.tabPage6 = new System.Windows.Forms.TabPage();
        this.txtContent6 = new System.Windows.Forms.TextBox();
        this.tabPage7 = new System.Windows.Forms.TabPage();
        this.txtContent7 = new System.Windows.Forms.TextBox();
        this.tabPage8 = new System.Windows.Forms.TabPage();
        this.txtContent8 = new System.Windows.Forms.TextBox();
        this.tabPage9 = new System.Windows.Forms.TabPage();
        this.txtContent9 = new System.Windows.Forms.TextBox();
        this.tabPage10 = new System.Windows.Forms.TabPage();
        this.txtContent10 = new System.Windows.Forms.TextBox();
        this.lblHotkey = new System.Windows.Forms.Label();
        this.cboModifier = new System.Windows.Forms.ComboBox();
        this.lblDigits = new System.Windows.Forms.Label();
        this.chkTopMost = new System.Windows.Forms.CheckBox();
        this.btnImport = new System.Windows.Forms.Button();
        this.btnExport = new System.Windows.Forms.Button();
        this.tabContents.SuspendLayout();
        this.tabPage1.SuspendLayout();
        this.tabPage2.SuspendLayout();
        this.tabPage3.SuspendLayout();
        this.tabPage4.SuspendLayout();
        this.tabPage5.SuspendLayout();
        this.tabPage6.SuspendLayout();
        this.tabPage7.SuspendLayout();
        this.tabPage8.SuspendLayout();
        this.tabPage9.SuspendLayout();
        this.tabPage10.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabContents
        // 
        this.tabContents.Controls.Add(this.tabPage1);
        this.tabContents.Controls.Add(this.tabPage2);
        this.tabContents.Controls.Add(this.tabPage3);
        this.tabContents.Controls.Add(this.tabPage4);
        this.tabContents.Controls.Add(this.tabPage5);
        this.tabContents.Controls.Add(this.tabPage6);
        this.tabContents.Controls.Add(this.tabPage7);
        this.tabContents.Controls.Add(this.tabPage8);
        this.tabContents.Controls.Add(this.tabPage9);
        this.tabContents.Controls.Add(this.tabPage10);
        this.tabContents.Location = new System.Drawing.Point(11, 32);
        this.tabContents.Multiline = true;
        this.tabContents.Name = "tabContents";
        this.tabContents.RightToLeftLayout = true;
        this.tabContents.SelectedIndex = 0;
        this.tabContents.Size = new System.Drawing.Size(342, 309);
        this.tabContents.TabIndex = 0;
        // 
        // tabPage1
        // 
        this.tabPage1.Controls.Add(this.txtContent1);
        this.tabPage1.Location = new System.Drawing.Point(4, 38);
        this.tabPage1.Name = "tabPage1";
        this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage1.Size = new System.Drawing.Size(334, 267);
        this.tabPage1.TabIndex = 0;
        this.tabPage1.Text = "内容1";
        this.tabPage1.UseVisualStyleBackColor = true;
        // 
        // txtContent1
        // 
        this.txtContent1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent1.Location = new System.Drawing.Point(3, 3);
        this.txtContent1.Multiline = true;
        this.txtContent1.Name = "txtContent1";
        this.txtContent1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent1.Size = new System.Drawing.Size(328, 261);
        this.txtContent1.TabIndex = 0;
        this.txtContent1.WordWrap = false;
        // 
        // tabPage2
        // 
        this.tabPage2.Controls.Add(this.txtContent2);
        this.tabPage2.Location = new System.Drawing.Point(4, 38);
        this.tabPage2.Name = "tabPage2";
        this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage2.Size = new System.Drawing.Size(334, 267);
        this.tabPage2.TabIndex = 1;
        this.tabPage2.Text = "内容2";
        this.tabPage2.UseVisualStyleBackColor = true;
        // 
        // txtContent2
        // 
        this.txtContent2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent2.Location = new System.Drawing.Point(3, 3);
        this.txtContent2.Multiline = true;
        this.txtContent2.Name = "txtContent2";
        this.txtContent2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent2.Size = new System.Drawing.Size(328, 261);
        this.txtContent2.TabIndex = 1;
        this.txtContent2.WordWrap = false;
        // 
        // tabPage3
        // 
        this.tabPage3.Controls.Add(this.txtContent3);
        this.tabPage3.Location = new System.Drawing.Point(4, 38);
        this.tabPage3.Name = "tabPage3";
        this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage3.Size = new System.Drawing.Size(334, 267);
        this.tabPage3.TabIndex = 2;
        this.tabPage3.Text = "内容3";
        this.tabPage3.UseVisualStyleBackColor = true;
        // 
        // txtContent3
        // 
        this.txtContent3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent3.Location = new System.Drawing.Point(3, 3);
        this.txtContent3.Multiline = true;
        this.txtContent3.Name = "txtContent3";
        this.txtContent3.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent3.Size = new System.Drawing.Size(328, 261);
        this.txtContent3.TabIndex = 1;
        this.txtContent3.WordWrap = false;
        // 
        // tabPage4
        // 
        this.tabPage4.Controls.Add(this.txtContent4);
        this.tabPage4.Location = new System.Drawing.Point(4, 38);
        this.tabPage4.Name = "tabPage4";
        this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage4.Size = new System.Drawing.Size(334, 267);
        this.tabPage4.TabIndex = 3;
        this.tabPage4.Text = "内容4";
        this.tabPage4.UseVisualStyleBackColor = true;
        // 
        // txtContent4
        // 
        this.txtContent4.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent4.Location = new System.Drawing.Point(3, 3);
        this.txtContent4.Multiline = true;
        this.txtContent4.Name = "txtContent4";
        this.txtContent4.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent4.Size = new System.Drawing.Size(328, 261);
        this.txtContent4.TabIndex = 1;
        this.txtContent4.WordWrap = false;
        // 
        // tabPage5
        // 
        this.tabPage5.Controls.Add(this.txtContent5);
        this.tabPage5.Location = new System.Drawing.Point(4, 38);
        this.tabPage5.Name = "tabPage5";
        this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage5.Size = new System.Drawing.Size(334, 267);
        this.tabPage5.TabIndex = 4;
        this.tabPage5.Text = "内容5";
        this.tabPage5.UseVisualStyleBackColor = true;
        // 
        // txtContent5
        // 
        this.txtContent5.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent5.Location = new System.Drawing.Point(3, 3);
        this.txtContent5.Multiline = true;
        this.txtContent5.Name = "txtContent5";
        this.txtContent5.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent5.Size = new System.Drawing.Size(328, 261);
        this.txtContent5.TabIndex = 1;
        this.txtContent5.WordWrap = false;
        // 
        // tabPage6
        // 
        this.tabPage6.Controls.Add(this.txtContent6);
        this.tabPage6.Location = new System.Drawing.Point(4, 38);
        this.tabPage6.Name = "tabPage6";
        this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage6.Size = new System.Drawing.Size(334, 267);
        this.tabPage6.TabIndex = 5;
        this.tabPage6.Text = "内容6";
        this.tabPage6.UseVisualStyleBackColor = true;
        // 
        // txtContent6
        // 
        this.txtContent6.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent6.Location = new System.Drawing.Point(3, 3);
        this.txtContent6.Multiline = true;
        this.txtContent6.Name = "txtContent6";
        this.txtContent6.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent6.Size = new System.Drawing.Size(328, 261);
        this.txtContent6.TabIndex = 1;
        this.txtContent6.WordWrap = false;
        // 
        // tabPage7
        // 
        this.tabPage7.Controls.Add(this.txtContent7);
        this.tabPage7.Location = new System.Drawing.Point(4, 38);
        this.tabPage7.Name = "tabPage7";
        this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage7.Size = new System.Drawing.Size(334, 267);
        this.tabPage7.TabIndex = 6;
        this.tabPage7.Text = "内容7";
        this.tabPage7.UseVisualStyleBackColor = true;
        // 
        // txtContent7
        // 
        this.txtContent7.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent7.Location = new System.Drawing.Point(3, 3);
        this.txtContent7.Multiline = true;
        this.txtContent7.Name = "txtContent7";
        this.txtContent7.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent7.Size = new System.Drawing.Size(328, 261);
        this.txtContent7.TabIndex = 1;
        this.txtContent7.WordWrap = false;
        // 
        // tabPage8
        // 
        this.tabPage8.Controls.Add(this.txtContent8);
        this.tabPage8.Location = new System.Drawing.Point(4, 38);
        this.tabPage8.Name = "tabPage8";
        this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage8.Size = new System.Drawing.Size(334, 267);
        this.tabPage8.TabIndex = 7;
        this.tabPage8.Text = "内容8";
        this.tabPage8.UseVisualStyleBackColor = true;
        // 
        // txtContent8
        // 
        this.txtContent8.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent8.Location = new System.Drawing.Point(3, 3);
        this.txtContent8.Multiline = true;
        this.txtContent8.Name = "txtContent8";
        this.txtContent8.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent8.Size = new System.Drawing.Size(328, 261);
        this.txtContent8.TabIndex = 1;
        this.txtContent8.WordWrap = false;
        // 
        // tabPage9
        // 
        this.tabPage9.Controls.Add(this.txtContent9);
        this.tabPage9.Location = new System.Drawing.Point(4, 38);
        this.tabPage9.Name = "tabPage9";
        this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage9.Size = new System.Drawing.Size(334, 267);
        this.tabPage9.TabIndex = 8;
        this.tabPage9.Text = "内容9";
        this.tabPage9.UseVisualStyleBackColor = true;
        // 
        // txtContent9
        // 
        this.txtContent9.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent9.Location = new System.Drawing.Point(3, 3);
        this.txtContent9.Multiline = true;
        this.txtContent9.Name = "txtContent9";
        this.txtContent9.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent9.Size = new System.Drawing.Size(328, 261);
        this.txtContent9.TabIndex = 1;
        this.txtContent9.WordWrap = false;
        // 
        // tabPage10
        // 
        this.tabPage10.Controls.Add(this.txtContent10);
        this.tabPage10.Location = new System.Drawing.Point(4, 38);
        this.tabPage10.Name = "tabPage10";
        this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage10.Size = new System.Drawing.Size(334, 267);
        this.tabPage10.TabIndex = 9;
        this.tabPage10.Text = "内容10";
        this.tabPage10.UseVisualStyleBackColor = true;
        // 
        // txtContent10
        // 
        this.txtContent10.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtContent10.Location = new System.Drawing.Point(3, 3);
        this.txtContent10.Multiline = true;
        this.txtContent10.Name = "txtContent10";
        this.txtContent10.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtContent10.Size = new System.Drawing.Size(328, 261);
        this.txtContent10.TabIndex = 1;
        this.txtContent10.WordWrap = false;
        // 
        // lblHotkey
        // 
        this.lblHotkey.AutoSize = true;
        this.lblHotkey.Location = new System.Drawing.Point(14, 10);
        this.lblHotkey.Name = "lblHotkey";
        this.lblHotkey.Size = new System.Drawing.Size(41, 12);
        this.lblHotkey.TabIndex = 1;
        this.lblHotkey.Text = "热键：";
        // 
        // cboModifier
        // 
        this.cboModifier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboModifier.FormattingEnabled = true;
        this.cboModifier.Items.AddRange(new object[] {
            "Alt"});
        this.cboModifier.Location = new System.Drawing.Point(61, 6);
        this.cboModifier.Name = "cboModifier";
        this.cboModifier.Size = new System.Drawing.Size(59, 20);
        this.cboModifier.TabIndex = 2;
        this.cboModifier.SelectedIndexChanged += new System.EventHandler(this.cboModifier_SelectedIndexChanged);
        // 
        // lblDigits
        // 
        this.lblDigits.AutoSize = true;
        this.lblDigits.Location = new System.Drawing.Point(126, 11);
        this.lblDigits.Name = "lblDigits";
        this.lblDigits.Size = new System.Drawing.Size(59, 12);
        this.lblDigits.TabIndex = 3;
        this.lblDigits.Text = "数字：1-10";
        // 
        // chkTopMost
        // 
        this.chkTopMost.AutoSize = true;
        this.chkTopMost.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.chkTopMost.Location = new System.Drawing.Point(277, 8);
        this.chkTopMost.Name = "chkTopMost";
        this.chkTopMost.Size = new System.Drawing.Size(72, 16);
        this.chkTopMost.TabIndex = 7;
        this.chkTopMost.Text = "窗口置顶";
        this.chkTopMost.UseVisualStyleBackColor = true;
        this.chkTopMost.CheckedChanged += new System.EventHandler(this.chkTopMost_CheckedChanged);
        // 
        // btnImport
        // 
        this.btnImport.Location = new System.Drawing.Point(179, 351);
        this.btnImport.Name = "btnImport";
        this.btnImport.Size = new System.Drawing.Size(75, 23);
        this.btnImport.TabIndex = 8;
        this.btnImport.Text = "导入";
        this.btnImport.UseVisualStyleBackColor = true;
        this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
        // 
        // btnExport
        // 
        this.btnExport.Location = new System.Drawing.Point(268, 351);
        this.btnExport.Name = "btnExport";
        this.btnExport.Size = new System.Drawing.Size(75, 23);
        this.btnExport.TabIndex = 9;
        this.btnExport.Text = "导出";
        this.btnExport.UseVisualStyleBackColor = true;
        this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
        // 
        // SubtitleForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(364, 386);
        this.Controls.Add(this.btnExport);
        this.Controls.Add(this.btnImport);
        this.Controls.Add(this.chkTopMost);
        this.Controls.Add(this.lblDigits);
        this.Controls.Add(this.cboModifier);
        this.Controls.Add(this.lblHotkey);
        this.Controls.Add(this.tabContents);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.Name = "SubtitleForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "自定义按钮";
        this.Load += new System.EventHandler(this.SubtitleForm_Load);
        this.tabContents.ResumeLayout(false);
        this.tabPage1.ResumeLayout(false);
        this.tabPage1.PerformLayout();
        this.tabPage2.ResumeLayout(false);
        this.tabPage2.PerformLayout();
        this.tabPage3.ResumeLayout(false);
        this.tabPage3.PerformLayout();
        this.tabPage4.ResumeLayout(false);
        this.tabPage4.PerformLayout();
        this.tabPage5.ResumeLayout(false);
        this.tabPage5.PerformLayout();
        this.tabPage6.ResumeLayout(false);
        this.tabPage6.PerformLayout();
        this.tabPage7.ResumeLayout(false);
        this.tabPage7.PerformLayout();
        this.tabPage8.ResumeLayout(false);
        this.tabPage8.PerformLayout();
        this.tabPage9.ResumeLayout(false);
        this.tabPage9.PerformLayout();
        this.tabPage10.ResumeLayout(false);
        this.tabPage10.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
        }

        #region 构造函数
        public SubtitleForm()
        {
            this.components = null;
            // The constructor leaves components null, so Dispose skips disposing it unless
            // something else assigns it.
            this.InitializeComponent();
        }

        #endregion

        #region 声明
        /// <summary>
        /// Stays null in the shown code, which is why Dispose checks it before use.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabContents;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.TabPage tabPage10;
        private System.Windows.Forms.Label lblHotkey;
        private System.Windows.Forms.TextBox txtContent1;
        private System.Windows.Forms.ComboBox cboModifier;
        private System.Windows.Forms.Label lblDigits;
        private System.Windows.Forms.CheckBox chkTopMost;
        private System.Windows.Forms.TextBox txtContent2;
        private System.Windows.Forms.TextBox txtContent3;
        private System.Windows.Forms.TextBox txtContent4;
        private System.Windows.Forms.TextBox txtContent5;
        private System.Windows.Forms.TextBox txtContent6;
        private System.Windows.Forms.TextBox txtContent7;
        private System.Windows.Forms.TextBox txtContent8;
        private System.Windows.Forms.TextBox txtContent9;
        private System.Windows.Forms.TextBox txtContent10;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnExport;
        #endregion
        

        #region Dispose资源代码
        [Obfuscation]
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call and only if it exists;
            // the base form is disposed either way.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing); 
        }
        #endregion

        #region 窗口加载事件
        [Obfuscation]
        private void SubtitleForm_Load(object sender, EventArgs e)
        {
            //选择第一个
            if (cboModifier.Text == "")
            {
                // Index 0 selects "Alt", the only item, and raises SelectedIndexChanged, whose
                // handler calls RegisterHotKeys before the call below also runs.
                cboModifier.SelectedIndex = 0;
            }
            //热键注册
            RegisterHotKeys();
        }
        #endregion

        #region 热键注册
        [Obfuscation]
        private void RegisterHotKeys()
        {
            // The same modifier is applied to all twenty registrations.
            Window.KeyModifiers modifiers = Window.KeyModifiers.Alt;
            // Registering against this.Handle means WM_HOTKEY messages for these ids arrive in
            // this form's WndProc, which must match on exactly the same ids.
            Window.RegisterHotKey(this.Handle,1185, modifiers, Keys.D1);
            Window.RegisterHotKey(this.Handle, 1186, modifiers, Keys.D2);
            Window.RegisterHotKey(this.Handle, 1187, modifiers, Keys.D3);
            Window.RegisterHotKey(this.Handle, 1188, modifiers, Keys.D4);
            Window.RegisterHotKey(this.Handle, 1189, modifiers, Keys.D5);
            Window.RegisterHotKey(this.Handle, 1190, modifiers, Keys.D6);
            Window.RegisterHotKey(this.Handle, 1191, modifiers, Keys.D7);
            Window.RegisterHotKey(this.Handle, 1441, modifiers, Keys.D8);
            Window.RegisterHotKey(this.Handle, 1442, modifiers, Keys.D9);
            Window.RegisterHotKey(this.Handle, 1443, modifiers, Keys.D0);

            // Each numpad id pairs with a top-row id in WndProc, so either key for the same digit
            // sends the same box.
            Window.RegisterHotKey(this.Handle, 1697, modifiers, Keys.NumPad1);
            Window.RegisterHotKey(this.Handle, 1698, modifiers, Keys.NumPad2);
            Window.RegisterHotKey(this.Handle, 1699, modifiers, Keys.NumPad3);
            Window.RegisterHotKey(this.Handle, 1700, modifiers, Keys.NumPad4);
            Window.RegisterHotKey(this.Handle, 1701, modifiers, Keys.NumPad5);
            Window.RegisterHotKey(this.Handle, 1702, modifiers, Keys.NumPad6);
            Window.RegisterHotKey(this.Handle, 1703, modifiers, Keys.NumPad7);
            Window.RegisterHotKey(this.Handle, 1953, modifiers, Keys.NumPad8);
            Window.RegisterHotKey(this.Handle, 1954, modifiers, Keys.NumPad9);
            Window.RegisterHotKey(this.Handle, 1955, modifiers, Keys.NumPad0);
        }
        #endregion

        #region 热键事件
        [Obfuscation]
        protected override void WndProc(ref Message m)
        {
            // This is the Win32 message code posted to a window when one of its registered hotkeys
            // is pressed.
            const int WM_HOTKEY = 0x0312;
            switch (m.Msg)
            {
                case WM_HOTKEY:
                    // For WM_HOTKEY, wParam holds the id given at registration; for example,
                    // Alt+NumPad8 arrives as 1953 and selects txtContent8.
                    int hotkeyId = m.WParam.ToInt32();
                    switch (hotkeyId)
                    {
                        case 1185:
                        case 1697:
                            // An empty box sends nothing, so the hotkey for an unused slot does
                            // nothing.
                            if (txtContent1.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent1.Text);
                            }
                            break;
                        case 1186:
                        case 1698:
                            if (txtContent2.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent2.Text);
                            }
                            break;
                        case 1187:
                        case 1699:
                            if (txtContent3.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent3.Text);
                            }
                            break;
                        case 1188:
                        case 1700:
                            if (txtContent4.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent4.Text);
                            }
                            break;
                        case 1189:
                        case 1701:
                            if (txtContent5.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent5.Text);
                            }
                            break;
                        case 1190:
                        case 1702:
                            if (txtContent6.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent6.Text);
                            }
                            break;
                        case 1191:
                        case 1703:
                            if (txtContent7.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent7.Text);
                            }
                            break;
                        case 1441:
                        case 1953:
                            if (txtContent8.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent8.Text);
                            }
                            break;
                        case 1442:
                        case 1954:
                            if (txtContent9.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent9.Text);
                            }
                            break;
                        // The D0 and NumPad0 ids reach the tenth box, matching the "1-10" digit
                        // label.
                        case 1443:
                        case 1955:
                            if (txtContent10.Text.Length != 0)
                            {
                                TextSender.SendText(txtContent10.Text);
                            }
                            break;
                    }
                    break;
            }
            // Every message, hotkey or not, is still passed on to the base handler so normal
            // window behaviour continues.
            base.WndProc(ref m);
        }
        #endregion

        #region 窗口置顶
        private void chkTopMost_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the checkbox state into TopMost, so the form stays above other windows while
            // it is checked.
            if (chkTopMost.Checked)
            {
                this.TopMost = true;
            }
            else
            {
                this.TopMost = false;
            }
        }
        #endregion

        #region 修改热键
        [Obfuscation]
        private void cboModifier_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs the same twenty registrations again; it also runs once during Load, when index
            // 0 is first selected.
            RegisterHotKeys();
        }
        #endregion

        #region 导入按钮
        [Obfuscation]
        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog opdlg = new OpenFileDialog();
            // Only one file may be chosen, because every setting is read from a single store file.
            opdlg.Multiselect = false;//是否可以多选
            opdlg.Title = "导入配置数据";
            // The dialog opens in the application's startup folder, where the default settings
            // file name would also resolve if it is relative.
            opdlg.InitialDirectory = System.Windows.Forms.Application.StartupPath;
            //设置文件类型
            opdlg.Filter = "文本文件|*.dll";
            if (opdlg.ShowDialog() == DialogResult.OK)
            {
                // The store's file name is shared state, so every read below goes to the chosen
                // file until the name is set back at the end of this block.
                XmlSettingsStore.SettingsFileName = opdlg.FileName;
                // Keys "a" to "j" map in order to boxes 1 to 10, and string.Empty is passed as the
                // fallback value for each read.
                txtContent1.Text = XmlSettingsStore.ReadString("a", string.Empty);
                txtContent2.Text = XmlSettingsStore.ReadString("b", string.Empty);
                txtContent3.Text = XmlSettingsStore.ReadString("c", string.Empty);
                txtContent4.Text = XmlSettingsStore.ReadString("d", string.Empty);
                txtContent5.Text = XmlSettingsStore.ReadString("e", string.Empty);
                txtContent6.Text = XmlSettingsStore.ReadString("f", string.Empty);
                txtContent7.Text = XmlSettingsStore.ReadString("g", string.Empty);
                txtContent8.Text = XmlSettingsStore.ReadString("h", string.Empty);
                txtContent9.Text = XmlSettingsStore.ReadString("i", string.Empty);
                txtContent10.Text = XmlSettingsStore.ReadString("j", string.Empty);
                // Restoring the default name sends later XmlSettingsStore use back to the default
                // file rather than the imported one.
                XmlSettingsStore.SettingsFileName = "19hotkeyme8.dll";
            }
        }
        #endregion

        #region 导出按钮
        [Obfuscation]
        private void btnExport_Click(object sender, EventArgs e)
        {
            // The export dialog opens in the same startup folder and uses the same filter as
            // import, so exported files show up there.
            SaveFileDialog savedlg = new SaveFileDialog();
            savedlg.Title = "导出配置数据";
            savedlg.InitialDirectory = System.Windows.Forms.Application.StartupPath;
            //设置文件类型
            savedlg.Filter = "文本文件|*.dll";
            if (savedlg.ShowDialog() == DialogResult.OK)
            {
                // Writes below go to the chosen file until the name is set back at the end of this
                // block.
                XmlSettingsStore.SettingsFileName = savedlg.FileName;
                // Uses the same "a" to "j" order as import, so an exported file reloads each text
                // into the same tab.
                XmlSettingsStore.WriteSetting("a", txtContent1.Text);
                XmlSettingsStore.WriteSetting("b", txtContent2.Text);
                XmlSettingsStore.WriteSetting("c", txtContent3.Text);
                XmlSettingsStore.WriteSetting("d", txtContent4.Text);
                XmlSettingsStore.WriteSetting("e", txtContent5.Text);
                XmlSettingsStore.WriteSetting("f", txtContent6.Text);
                XmlSettingsStore.WriteSetting("g", txtContent7.Text);
                XmlSettingsStore.WriteSetting("h", txtContent8.Text);
                XmlSettingsStore.WriteSetting("i", txtContent9.Text);
                XmlSettingsStore.WriteSetting("j", txtContent10.Text);
                // Restoring the default name keeps later XmlSettingsStore use from writing into
                // the exported file.
                XmlSettingsStore.SettingsFileName = "19hotkeyme8.dll";
            }
        }
        #endregion

    }
}
