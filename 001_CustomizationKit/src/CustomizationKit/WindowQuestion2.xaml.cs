/*
 * Dialog asking a question with two radio-button answers. After closing, Answear reports which
 * answer was chosen, and Result says whether OK was pressed.
 */
using obraVan;
using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// WindowQuestion2.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowQuestion2 : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="title"></param>
        /// <param name="question"></param>
        /// <param name="answear1"></param>
        /// <param name="answear2"></param>
        public WindowQuestion2(string title, string question, string answear1,string answear2)
        {
            InitializeComponent();

            // タイトルを設定
            this.Title = title;

            // 質問文を設定
            this.TextBlockQuestion.Text = question;

            // 上回答を設定
            this.RadionQuestion1.Content = answear1;

            // 下回答を設定
            this.RadionQuestion2.Content = answear2;
        }

        /// <summary>
        /// This runs after the first render so focus can be set; because the first answer is
        /// preselected, the answer is First if the user changes nothing.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // 回答１を選択状態にする
            // フォーカスをあわせる
            RadionQuestion1.IsChecked = true ;
            RadionQuestion1.Focus();
        }

        /// <summary>
        /// 選択アイテム
        /// </summary>
        public enum SelectedItem
        {
            /// <summary>
            /// The values 0 and 1 follow the order of the two radio buttons.
            /// </summary>
            First = 0,
            Second =1
        };

        /// <summary>
        /// どの回答を返す
        /// </summary>
        public SelectedItem Answear
        {
            get
            {
                // Second is returned whenever the first button is not checked, including when
                // IsChecked is null.
                if(RadionQuestion1.IsChecked == true)
                {
                    return SelectedItem.First;
                }
                else
                {
                    return SelectedItem.Second;
                }
            }
        }


        /// <summary>
        /// 処理結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result = System.Windows.Forms.DialogResult.Cancel;

        #region イベント関連
        /// <summary>
        /// Result starts as Cancel, so any close other than this button, such as the title bar,
        /// reports Cancel.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // OKにして終了
            this.Result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }
        #endregion
    }
}
