/*
 * Dialog choosing how the scanner destination folder is set: automatically, from a home directory
 * server and folder, or from a manually given folder. The three string properties read and write
 * the text boxes directly, so the constructor's values and the user's edits share one store. The
 * constructor picks a radio button from which values are filled, and OK clears the values that
 * don't belong to the chosen mode before setting Result.
 */
using obraVan;
using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// WindowEditScanInbox.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowEditScanInbox : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="homeDirectoryServer"></param>
        /// <param name="homeDirectoryFolder"></param>
        /// <param name="manualFolder"></param>
        public WindowEditScanInbox(string homeDirectoryServer,string homeDirectoryFolder,string manualFolder)
        {
            // InitializeComponent must run first, because the properties below write straight into
            // the text boxes it creates.
            InitializeComponent();

            // ホームディレクトリサーバの場所
            HomeDirectoryServer = homeDirectoryServer;

            // ホームディレクトリ配下のスキャナ送信先フォルダ
            HomeDirectoryFolder = homeDirectoryFolder;

            // 手動で指定するスキャナ送信先フォルダ
            ManualFolder = manualFolder;

            // 事前チェックフォルダの自動取得設定を適用
            if (((HomeDirectoryServer != "") || (HomeDirectoryFolder != "")) && (ManualFolder == ""))
            {
                // ホームディレクトリ参照のチェックを付与
                this.ctrl_RadionHomeDirectory.IsChecked = true;
            }
            else if ((HomeDirectoryServer == "") && (HomeDirectoryFolder == "") && (ManualFolder != ""))
            {
                // 指定のみの設定
                this.ctrl_RadionManual.IsChecked = true;
            }
            else
            {
                // 自動取得のチェックを付与
                this.ctrl_RadionAutomatic.IsChecked = true;


                // 矛盾しているのなら全部リセット
                if ((HomeDirectoryServer != "") && (HomeDirectoryFolder != "") && (ManualFolder != ""))
                {
                    // Values are cleared only when all three are set. Example: server and manual
                    // folder set with folder empty checks automatic but keeps both values until OK
                    // clears them.
                    HomeDirectoryServer = "";
                    HomeDirectoryFolder = "";
                    ManualFolder = "";
                }
            }
        }

        /// <summary>
        /// ホームディレクトリサーバの場所
        /// </summary>
        public string HomeDirectoryServer
        {
            get
            {
                // Returns the text box content at read time, including user edits.
                return this.ctrl_TextBoxHomeDirectoryServer.Text;
            }

            set
            {
                this.ctrl_TextBoxHomeDirectoryServer.Text = value;
            }
        }

        /// <summary>
        /// ホームディレクトリ配下のスキャナ送信先フォルダ
        /// </summary>
        public string HomeDirectoryFolder
        {
            get
            {
                return this.ctrl_TextBoxHomeDirectoryFolder.Text;
            }

            set
            {
                this.ctrl_TextBoxHomeDirectoryFolder.Text = value;
            }
        }
        /// <summary>
        /// 手動で指定したスキャナ送信先フォルダ
        /// </summary>
        public string ManualFolder
        {
            get
            {
                return this.ctrl_TextBoxManualFolder.Text;
            }

            set
            {
                this.ctrl_TextBoxManualFolder.Text = value;
            }
        }

        #region パブリック変数

        /// <summary>
        /// 処理結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result;

        #endregion

        #region イベント関連
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so comparing with true treats null as unchecked; if no button is
            // checked, nothing is cleared.
            if(this.ctrl_RadionAutomatic.IsChecked == true)
            {
                HomeDirectoryServer = "";
                HomeDirectoryFolder = "";
                ManualFolder = "";
            }
            else if(this.ctrl_RadionHomeDirectory.IsChecked == true)
            {
                // Home mode keeps server and folder, and manual mode keeps only the manual folder.
                ManualFolder = "";
            }
            else if(this.ctrl_RadionManual.IsChecked == true)
            {
                HomeDirectoryServer = "";
                HomeDirectoryFolder = "";
            }

            // リザルトにOKを設定
            this.Result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// The properties still return the edited text after Cancel, so only Result tells the
        /// caller to ignore them.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // リザルトにCancelを設定
            this.Result = System.Windows.Forms.DialogResult.Cancel;

            this.Close();
        }
        #endregion
    }
}
