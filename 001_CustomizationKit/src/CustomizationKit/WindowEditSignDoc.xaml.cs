/*
 * Dialog that edits one server location string, held in a text box and exposed through
 * ServerLocation; OK or Cancel sets Result and closes the window.
 */
using obraVan;
using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// WindowEditSignDoc.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowEditSignDoc : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverLocation"></param>
        public WindowEditSignDoc(string serverLocation)
        {
            // This must run before ServerLocation is set, since the setter writes into a control
            // created here.
            InitializeComponent();

            // サーバの場所の設定
            this.ServerLocation = serverLocation;
        }

        /// <summary>
        /// サーバの場所のアクセサ
        /// </summary>
        public string ServerLocation
        {
            // Reads the text box at call time, so after closing it returns whatever the user left
            // there.
            get
            {
                return this.ctrl_TextBoxServerLocation.Text;
            }

            set
            {
                this.ctrl_TextBoxServerLocation.Text = value;
            }
        }

        /// <summary>
        /// 処理結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result;

        #region イベント関連
        /// <summary>
        /// If the window is closed any other way, Result keeps its default value,
        /// DialogResult.None.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // リザルトにOKを設定
            this.Result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // リザルトにCancelを設定
            this.Result = System.Windows.Forms.DialogResult.Cancel;

            this.Close();
        }
        #endregion
    }
}
