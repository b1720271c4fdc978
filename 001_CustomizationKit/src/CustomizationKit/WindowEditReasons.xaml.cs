/*
 * Dialog for editing selection reasons per language. The combo lists the display names of the
 * languages in AllReasons, and the user control shows and edits the reason list of the selected
 * language. Switching the combo first writes the control's list back to the language recorded in
 * EditedItem, then loads the newly selected language, so EditedItem must name the language whose
 * list is on screen. OK flushes once more and sets Result, and callers then read AllReasons or
 * GetReasons. Languages are matched to combo entries by display name through LanguageTool, not by
 * position in AllReasons.
 */
using obraVan;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UserControlReasons = myUserControl.UserControlAdditionalItems;
using System.Linq;
using CustomizationKit.Code;

namespace CustomizationKit
{
    /// <summary>
    /// WindowEditReasons.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowEditReasons : Window
    {
        private string XmlRootPath
        {
            get; set;
        }

        /// <summary>
        /// 選択文言をシリアライズするために複数言語のデータを格納するリスト
        /// </summary>
        public List<ReasonLanguage> AllReasons
        {
            get;set;
        }

        /// <summary>
        /// 最後に編集した言語のコンボボックスでのインデックス
        /// </summary>
        int EditedItem = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="allreasons"></param>
        /// <param name="packageFileName"></param>
        /// <param name="defaultLanguage"></param>
        public WindowEditReasons(List<ReasonLanguage> allreasons,string packageFileName,int defaultLanguage)
        {
            InitializeComponent();

            this.PackageFileName = packageFileName;

            UILanguage.SetUILanguage();

            // ユーザーコントロールの実行モードを選択理由の編集に設定
            userControlReasons.CONTROL_MODE = UserControlReasons.MODE.EDITREASONS;

            //選択理由リストのクローン

            AllReasons = ReasonLanguage.Clone(allreasons);

            // 言語コンボボックスの設定
            InitLanguageCombo(defaultLanguage);
            
            // 文言リストに文言を挿入
            InitReasonListView();

        }

        /// <summary>
        /// コンボボックスを設定
        /// </summary>
        /// <param name="defaultLanguage"></param>
        private void InitLanguageCombo(int defaultLanguage)
        {
            int index = 0;

            // 既定の言語のインデックス
            int defaultIndex = 0;

            // The index counts only the entries added to the combo; languages with no display name
            // are skipped.
            LanguageTool lt = new LanguageTool();

            foreach(ReasonLanguage rl in this.AllReasons)
            {
                // Example: languages A (no display name), B and C, with C as default. A is
                // skipped. B becomes entry 0 and index becomes 1. C matches while index is 1, so
                // defaultIndex is 1, C's combo position.
                if(rl.LanguageID == defaultLanguage)
                {
                    defaultIndex = index;
                }

                // この言語IDをサポートしていない場合は非表示
                string displayName = lt.GetDisplayName(rl.LanguageID);
                if (displayName != "")
                {
                    this.ComboReasonLanguages.Items.Add(displayName);

                    index++;
                }
            }

            this.ComboReasonLanguages.SelectedIndex = defaultIndex;
        }

        /// <summary>
        /// 選択理由を列挙するリストビューを初期化
        /// </summary>
        private void InitReasonListView()
        {
            // The bound against AllReasons.Count is only a range check, because the list itself is
            // found by display name; nothing happens when no entry is selected.
            if ((this.ComboReasonLanguages.SelectedIndex >= 0) && (this.ComboReasonLanguages.SelectedIndex < this.AllReasons.Count))
            {
                List<Reason> reasons = this.GetReasonsOfSelectedLanguage();

                // The result is null when no entry in AllReasons has the selected language ID; the
                // control and EditedItem then keep their previous state.
                if(reasons != null)
                {
                    userControlReasons.ItemReasons = reasons;
                    userControlReasons.InitListView();

                    // 編集中の理由リストはこのリストのはず
                    EditedItem = ComboReasonLanguages.SelectedIndex;
                }
            }
        }


        /// <summary>
        /// 理由リストをもどす
        /// </summary>
        private void FlushReasonListView()
        {
            // This writes back to the language in EditedItem, not the current selection: during
            // SelectionChanged the combo already shows the new language while the control still
            // holds the old list.
            if ((this.ComboReasonLanguages.SelectedIndex >= 0) && (this.ComboReasonLanguages.SelectedIndex < this.AllReasons.Count))
            {
                if (userControlReasons.ItemReasons != null)
                {
                    // An empty list is never written back, so that language keeps its stored list.
                    if (userControlReasons.ItemReasons.Count > 0)
                    {
                        this.SetReasonOfSelectedLanguage(userControlReasons.ItemReasons);
                    }
                }
            }
        }

        /// <summary>
        /// コンボボックスで選択した言語の理由リストを取得する
        /// </summary>
        /// <returns></returns>
        private List<Reason> GetReasonsOfSelectedLanguage()
        {
            // コンボボックスで選択した表示名
            string selectedDisplayName = this.ComboReasonLanguages.SelectedItem as string;

            // The selected display name is turned back into a language ID, because combo positions
            // and AllReasons positions differ when languages are skipped.
            LanguageTool lt = new LanguageTool();

            // 表示名から言語IDを取得
            int selectedLanguage = lt.GetLanguageID(selectedDisplayName, LanguageTool.DictionaryType.LANGUAGE_DISPLAYNAME);

            // The first entry with a matching ID wins; null is returned when none matches.
            foreach (ReasonLanguage rl in this.AllReasons)
            {
                if(rl.LanguageID == selectedLanguage)
                {
                    return rl.Reasons;
                }
            }

            return null;
        }

        /// <summary>
        /// 最後に編集した言語に編集した理由リストを返す
        /// </summary>
        /// <param name="reasons"></param>
        private void SetReasonOfSelectedLanguage(List<Reason> reasons)
        {
            // EditedItemで格納されているコンボボックスのアイテムを取得
            string lastEditedDisplayName = this.ComboReasonLanguages.Items[EditedItem] as string;

            // EditedItem is the combo position recorded by InitReasonListView, and it is mapped to
            // a language ID the same way as the selection.
            LanguageTool lt = new LanguageTool();

            // 表示名から言語IDを取得
            int lastEditedLanguage = lt.GetLanguageID(lastEditedDisplayName, LanguageTool.DictionaryType.LANGUAGE_DISPLAYNAME);

            // Unlike the lookup, this replaces every entry with that ID, so duplicates all receive
            // the same list object.
            foreach (ReasonLanguage rl in this.AllReasons)
            {
                if (rl.LanguageID == lastEditedLanguage)
                {
                    rl.Reasons = reasons;
                }
            }
        }

        /// <summary>
        /// 初期化された理由リストを返す
        /// </summary>
        /// <returns></returns>
        public List<Reason> GetReasons()
        {
            // This returns only the list shown in the control, that is, the current language; the
            // other languages are in AllReasons.
            return userControlReasons.ItemReasons;
        }

        /// <summary>
        /// Flushing before Close puts the last edits into AllReasons before the caller reads it.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // 編集中の言語の理由リストに反映
            this.FlushReasonListView();

            // リザルトにOKを設定
            this.Result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// Cancel skips the flush, so the list on screen is not written into AllReasons.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // リザルトにCancelを設定
            this.Result = System.Windows.Forms.DialogResult.Cancel;

            this.Close();
        }

        /// <summary>
        /// Order matters: the flush saves the old language under EditedItem, then
        /// InitReasonListView loads the new one and updates EditedItem.
        /// </summary>
        private void ComboReasonLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 編集中の言語の理由リストに反映
            this.FlushReasonListView();

            // リストビューを初期化
            this.InitReasonListView();
        }

        /// <summary>
        /// パッケージファイル名
        /// </summary>
        private string PackageFileName;

        /// <summary>
        /// 処理結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result;
    }
}
