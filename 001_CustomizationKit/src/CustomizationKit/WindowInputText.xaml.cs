/*
 * Generic dialog asking for one line of text. The constructor fills the title, question and
 * default answer. The OK button is enabled only while the answer is non-empty. After closing,
 * Answer returns the text box content, and Result is OK only when the button was pressed.
 */
using obraVan;
using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// WindowInputText.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowInputText : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="title"></param>
        /// <param name="question"></param>
        /// <param name="defaultAnswer"></param>
        public WindowInputText(string title,string question,string defaultAnswer ="")
        {
            InitializeComponent();

            // タイトルを設定
            this.Title = title;

            // 質問文を設定
            this.TextBlockQuestion.Text = question;

            // デフォルトの回答を設定
            this.TextBoxAnswer.Text = defaultAnswer;
        }

        #region パブリック変数

        /// <summary>
        /// 処理結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result;

        #endregion

        #region イベント関連
        /// <summary>
        /// No handler sets Cancel, so closing by other means leaves Result at DialogResult.None.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // OKにして終了
            this.Result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// This runs after the first render, when the text box can take focus; selecting all lets
        /// typing replace the default answer.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // フォーカスをあわせる
            TextBoxAnswer.SelectAll();
            TextBoxAnswer.Focus();
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// 回答
        /// </summary>
        public string Answer
        {
            get
            {
                // Returns the current text whatever Result is, so callers check Result first.
                return TextBoxAnswer.Text;
            }
        }
        #endregion

        private void TextBoxAnswer_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This runs only when the text changes; setting an empty default answer in the
            // constructor changes nothing and so does not call it.
            this.ButtonOk.IsEnabled = (TextBoxAnswer.Text == "") ? false : true;
        }
    }
}
