/*
 * Hosts the main window, whose load handler gates startup. It loads a licence file and closes the
 * form if the key is invalid or today is later than the date parsed from the file's suffix. It
 * then closes the form if an update is available, and otherwise compares two response-time
 * measurements to choose the static Server value and shows the resolved endpoint in the label. Any
 * exception raised during these steps shows an error box and closes the window. The button opens a
 * separate subtitle window.
 */
using System;
using System.Windows.Forms;
using MachineLicense;
using UpdateCheck;
using 语音平台自动字幕.winform;
namespace 语音平台自动字幕
{
    /// <summary>
    /// Main window: checks the licence and the version on load, picks the faster line, and opens
    /// the custom-buttons window.
    /// </summary>
    public class FrmMain : Form
    {
        private void InitializeComponent()
        {
        this.lblServer = new System.Windows.Forms.Label();
        this.btnCustom = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // lblServer
        // 
        this.lblServer.AutoSize = true;
        this.lblServer.Location = new System.Drawing.Point(12, 15);
        this.lblServer.Name = "lblServer";
        this.lblServer.Size = new System.Drawing.Size(41, 12);
        this.lblServer.TabIndex = 0;
        this.lblServer.Text = "节点：";
        // 
        // btnCustom
        // 
        this.btnCustom.Location = new System.Drawing.Point(12, 40);
        this.btnCustom.Name = "btnCustom";
        this.btnCustom.Size = new System.Drawing.Size(100, 23);
        this.btnCustom.TabIndex = 1;
        this.btnCustom.Text = "自定义按钮";
        this.btnCustom.UseVisualStyleBackColor = true;
        this.btnCustom.Click += new System.EventHandler(this.btnCustom_Click);
        // 
        // FrmMain
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(284, 76);
        this.Controls.Add(this.btnCustom);
        this.Controls.Add(this.lblServer);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.Name = "FrmMain";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "语音平台自动字幕";
        this.Load += new System.EventHandler(this.FrmMain_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
        }

        #region 构造函数
        public FrmMain()
        {
            this.InitializeComponent();
        }
        #endregion

        #region 声明
        /// <summary>
        /// Static, so the line picked in the load handler is held on the type rather than on this
        /// form instance.
        /// </summary>
        public static string Server;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Button btnCustom;
        #endregion

        #region 窗口加载事件
        private void FrmMain_Load(object sender, EventArgs e)
        {
            MachineIdentity identity = new MachineIdentity();
            try
            {
                //授权检测
                identity.LoadLicenseFile();
                // The two conditions are joined with a short-circuiting OR, so the date is parsed
                // only for a valid key. Convert.ToDateTime throws on a suffix it cannot parse,
                // which sends control to the catch block instead of this branch.
                if (!identity.IsKeyValid() || DateTime.Today > Convert.ToDateTime(identity.FileSuffix))
                {
                    string machineKey = identity.ComputeMachineKey();
                    MessageBox.Show("软件未授权，请将机器码发给客服注册：" + Environment.NewLine + machineKey + Environment.NewLine + identity.HardwareSummary, "注册", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                    return;
                }
                //版本检测
                UpdateChecker checker = new UpdateChecker();
                if (checker.IsUpdateAvailable())
                {
                    MessageBox.Show("发现新版本，请下载：" + checker.FetchRemoteAttribute(), "升级", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                    return;
                }
                //选择线路
                if (identity.MeasureResponseTime(2) < identity.MeasureResponseTime(1))
                {
                    Server = Resources.StringTable.GetString(40598);
                }
                lblServer.Text = "节点：" + identity.ResolveEndpoint(identity.ValidKey);
            }
            catch (Exception ex)
            {
                MessageBox.Show("认证异常，请联系客服处理！" + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }
        #endregion

        #region 自定义按钮
        private void btnCustom_Click(object sender, EventArgs e)
        {
            new SubtitleForm().Show();
        }
        #endregion
    }
}
