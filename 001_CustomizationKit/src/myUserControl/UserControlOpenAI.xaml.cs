/*
 * A WPF user control that lets the user choose between two service modes with radio buttons, type
 * plain values, turn them into encrypted text with UserSecret.AESEncoding, and copy each encrypted
 * value to the clipboard. The two radio-button properties decide two enable flags, and
 * RefreshAllControls pushes those flags onto every plain/encrypted text box pair before
 * recomputing the encryption and copy buttons. Text changes in the plain boxes rerun
 * SetEncryptionButtonStatus, which also blanks the encrypted partner of any empty plain box. That
 * blanking raises the encrypted boxes' TextChanged handlers, which refresh the copy buttons. The
 * encrypt and decrypt clicks move text one way between each plain box and its encrypted partner,
 * and only for the checked mode.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomizationKit.Code;
using CustomizationKit.Properties;
using UserSecret;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlOpenAI.xaml
    /// </summary>
    public partial class UserControlOpenAI : System.Windows.Controls.UserControl
    {
        private byte[] OpenAIEncryptedBytes = null;

        /// <summary>
        /// One tooltip instance is shared by all five copy handlers; each handler resets its
        /// content and opens it again rather than creating its own.
        /// </summary>
        private ToolTip toolTip = new ToolTip();

        public UserControlOpenAI()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies whichever radio button is checked. If neither is checked, both enable flags keep
        /// their initial true and every box stays enabled. The final RefreshAllControls covers that
        /// case, because the Set...Choice methods would otherwise be the only callers.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (OpenAIServiceOpenAI)
            {
                SetOpenAIServiceOpenAIChoice(sender);
            }
            if (OpenAIServiceAzureOpenAI)
            {
                SetOpenAIServiceAzureOpenAIChoice(sender);
            }
            RefreshAllControls(sender);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Both flags start true and are changed only by the two Set...Choice methods, which always
        /// set them to opposite values.
        /// </summary>
        private bool OpenAIEnableStatus = true;
        private bool AzureOpenAIEnableStatus = true;
        /// <summary>
        /// The encrypted boxes are forced read-only with a visible caret, so the user can select
        /// and copy their text but not type into it; only the encrypt and decrypt handlers write
        /// them. Button states are recomputed last, so they see the enable flags just applied.
        /// </summary>
        public void RefreshAllControls(object sender)
        {
            ctrl_OpenAIKey.IsEnabled = OpenAIEnableStatus;
            ctrl_OpenAIEncryptedKey.IsEnabled = OpenAIEnableStatus;
            ctrl_OpenAIEncryptedKey.IsReadOnly = true;
            ctrl_OpenAIEncryptedKey.IsReadOnlyCaretVisible = true;
            ctrl_AzureOpenAIKey.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedKey.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedKey.IsReadOnly = true;
            ctrl_AzureOpenAIEncryptedKey.IsReadOnlyCaretVisible = true;
            ctrl_AzureOpenAIEndPoint.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedEndPoint.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedEndPoint.IsReadOnly = true;
            ctrl_AzureOpenAIEncryptedEndPoint.IsReadOnlyCaretVisible = true;
            ctrl_AzureOpenAIDeploymentChat.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsReadOnly = true;
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsReadOnlyCaretVisible = true;
            ctrl_AzureOpenAIDeploymentDoc.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsReadOnly = true;
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsReadOnlyCaretVisible = true;
            SetEncryptionButtonStatus(sender);
            Refresh_CopyButtons(sender);
        }

        /// <summary>
        /// The OpenAI rule is checked first and the Azure rule second, so if both radios read as
        /// checked the Azure result wins; if neither is checked the button keeps its previous
        /// state. In Azure mode the button needs a non-empty endpoint, chat deployment and doc
        /// deployment, for example "x", "y", "" leaves it disabled.
        /// </summary>
        public void SetEncryptionButtonStatus(object sender)
        {
            if (OpenAIServiceOpenAI)
            {
                EncryptionButton.IsEnabled = this.OpenAIKeyText != "";
            }
            if (OpenAIServiceAzureOpenAI)
            {
                EncryptionButton.IsEnabled = (this.AzureOpenAIEndPointText != "")
                    && (this.AzureOpenAIDeploymentChatText != "")
                    && (this.AzureOpenAIDeploymentDocText != "");
            }
            // These clears run in every mode. Each assignment raises the encrypted box's
            // TextChanged, which refreshes the copy buttons, so an emptied plain value also
            // disables its copy button.
            if (this.OpenAIKeyText == "")
            {
                OpenAIEncryptedKeyText = "";
            }
            if (this.AzureOpenAIKeyText == "")
            {
                AzureOpenAIEncryptedKeyText = "";
            }
            if (this.AzureOpenAIEndPointText == "")
            {
                AzureOpenAIEncryptedEndPointText = "";
            }
            if (this.AzureOpenAIDeploymentChatText == "")
            {
                AzureOpenAIEncryptedDeploymentChatText = "";
            }
            if (this.AzureOpenAIDeploymentDocText == "")
            {
                AzureOpenAIEncryptedDeploymentDocText = "";
            }
        }

        /// <summary>
        /// Each text property below follows the same pattern: the getter returns "" when the named
        /// control or its text is null, so code running before the control is connected gets an
        /// empty string instead of a null reference. The setters write the control directly without
        /// that check.
        /// </summary>
        public string OpenAIKeyText
        {
            get
            {
                if ((null == ctrl_OpenAIKey) ||
                    (null == ctrl_OpenAIKey.Text))
                {
                    return "";
                }
                return ctrl_OpenAIKey.Text;
            }
            set
            {
                ctrl_OpenAIKey.Text = value;
            }
        }
        public string OpenAIEncryptedKeyText
        {
            get
            {
                if ((null == ctrl_OpenAIEncryptedKey) ||
                    (null == ctrl_OpenAIEncryptedKey.Text))
                {
                    return "";
                }
                return ctrl_OpenAIEncryptedKey.Text;
            }
            set
            {
                ctrl_OpenAIEncryptedKey.Text = value;
            }
        }

        /// <summary>
        /// A copy button is enabled only when its mode flag is true and its encrypted box is
        /// non-empty. For example, in OpenAI mode with a filled encrypted key, CopyButton is
        /// enabled and the four Azure copy buttons are disabled because AzureOpenAIEnableStatus is
        /// false.
        /// </summary>
        void Refresh_CopyButtons(object sender)
        {
            CopyButton.IsEnabled = (OpenAIEnableStatus && !(ctrl_OpenAIEncryptedKey.Text == ""));
            CopyButton1.IsEnabled = (AzureOpenAIEnableStatus && !(ctrl_AzureOpenAIEncryptedKey.Text == ""));
            CopyButton2.IsEnabled = (AzureOpenAIEnableStatus && !(ctrl_AzureOpenAIEncryptedEndPoint.Text == ""));
            CopyButton4.IsEnabled = (AzureOpenAIEnableStatus && !(ctrl_AzureOpenAIEncryptedDeploymentChat.Text == ""));
            CopyButton5.IsEnabled = (AzureOpenAIEnableStatus && !(ctrl_AzureOpenAIEncryptedDeploymentDoc.Text == ""));
        }

        /// <summary>
        /// The five encrypted-box TextChanged handlers keep the copy buttons in step with whatever
        /// the encrypt, decrypt or clear logic just wrote.
        /// </summary>
        private void ctrl_OpenAIEncryptedKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh_CopyButtons(sender);
        }
        private void ctrl_AzureOpenAIEncryptedKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh_CopyButtons(sender);
        }
        private void ctrl_AzureOpenAIEncryptedEndPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh_CopyButtons(sender);
        }
        private void ctrl_AzureOpenAIEncryptedDeploymentChat_TextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh_CopyButtons(sender);
        }
        private void ctrl_AzureOpenAIEncryptedDeploymentDoc_TextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh_CopyButtons(sender);
        }

        public string AzureOpenAIKeyText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIKey) ||
                    (null == ctrl_AzureOpenAIKey.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIKey.Text;
            }
            set
            {
                ctrl_AzureOpenAIKey.Text = value;
            }
        }
        public string AzureOpenAIEncryptedKeyText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIEncryptedKey) ||
                    (null == ctrl_AzureOpenAIEncryptedKey.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIEncryptedKey.Text;
            }
            set
            {
                ctrl_AzureOpenAIEncryptedKey.Text = value;
            }
        }
        public string AzureOpenAIEndPointText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIEndPoint) ||
                    (null == ctrl_AzureOpenAIEndPoint.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIEndPoint.Text;
            }
            set
            {
                ctrl_AzureOpenAIEndPoint.Text = value;
            }
        }
        public string AzureOpenAIEncryptedEndPointText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIEncryptedEndPoint) ||
                    (null == ctrl_AzureOpenAIEncryptedEndPoint.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIEncryptedEndPoint.Text;
            }
            set
            {
                ctrl_AzureOpenAIEncryptedEndPoint.Text = value;
            }
        }
        public string AzureOpenAIDeploymentChatText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIDeploymentChat) ||
                    (null == ctrl_AzureOpenAIDeploymentChat.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIDeploymentChat.Text;
            }
            set
            {
                ctrl_AzureOpenAIDeploymentChat.Text = value;
            }
        }
        public string AzureOpenAIEncryptedDeploymentChatText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIEncryptedDeploymentChat) ||
                    (null == ctrl_AzureOpenAIEncryptedDeploymentChat.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIEncryptedDeploymentChat.Text;
            }
            set
            {
                ctrl_AzureOpenAIEncryptedDeploymentChat.Text = value;
            }
        }
        public string AzureOpenAIDeploymentDocText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIDeploymentDoc) ||
                    (null == ctrl_AzureOpenAIDeploymentDoc.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIDeploymentDoc.Text;
            }
            set
            {
                ctrl_AzureOpenAIDeploymentDoc.Text = value;
            }
        }
        public string AzureOpenAIEncryptedDeploymentDocText
        {
            get
            {
                if ((null == ctrl_AzureOpenAIEncryptedDeploymentDoc) ||
                    (null == ctrl_AzureOpenAIEncryptedDeploymentDoc.Text))
                {
                    return "";
                }
                return ctrl_AzureOpenAIEncryptedDeploymentDoc.Text;
            }
            set
            {
                ctrl_AzureOpenAIEncryptedDeploymentDoc.Text = value;
            }
        }
        /// <summary>
        /// IsChecked is a nullable bool, so comparing it with true maps both false and null to
        /// false.
        /// </summary>
        public bool OpenAIServiceOpenAI
        {
            get
            {
                return (true == ctrl_OpenAIServiceTypeOpenAIRadio.IsChecked);
            }
            set
            {
                ctrl_OpenAIServiceTypeOpenAIRadio.IsChecked = value;
            }
        }
        /// <summary>
        /// Selecting OpenAI disables every Azure box and copy button through RefreshAllControls;
        /// the other method mirrors this for Azure.
        /// </summary>
        public void SetOpenAIServiceOpenAIChoice(object sender)
        {
            OpenAIEnableStatus = true;
            AzureOpenAIEnableStatus = false;
            RefreshAllControls(sender);
        }
        private void ctrl_OpenAIServiceTypeOpenAIRadio_Click(object sender, RoutedEventArgs e)
        {
            SetOpenAIServiceOpenAIChoice(sender);
        }
        public bool OpenAIServiceAzureOpenAI
        {
            get
            {
                return (true == ctrl_OpenAIServiceTypeAzureOpenAIRadio.IsChecked);
            }
            set
            {
                ctrl_OpenAIServiceTypeAzureOpenAIRadio.IsChecked = value;
            }
        }
        public void SetOpenAIServiceAzureOpenAIChoice(object sender)
        {
            AzureOpenAIEnableStatus = true;
            OpenAIEnableStatus = false;
            RefreshAllControls(sender);
        }
        private void ctrl_OpenAIServiceTypeAzureOpenAIRadio_Click(object sender, RoutedEventArgs e)
        {
            SetOpenAIServiceAzureOpenAIChoice(sender);
        }

        /// <summary>
        /// Each byte becomes "0x", two uppercase hex digits and a space, so {0x0A, 0xFF} gives
        /// "0x0A 0xFF " with a trailing space. The builder's initial capacity of two characters per
        /// byte is only a starting size, and it grows as needed. A null array throws at ba.Length.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
            {
                hex.AppendFormat("0x{0:X2} ", b);
            }
            return hex.ToString();
        }

        /// <summary>
        /// ASCII decoding maps each byte to one character, and bytes above 0x7F come out as '?'.
        /// </summary>
        private static string BytesToString(byte[] data)
        {
            return ASCIIEncoding.ASCII.GetString(data);
        }

        /// <summary>
        /// A null or empty input returns "" without creating an encoder, which keeps an empty plain
        /// box paired with an empty encrypted box. A new AESEncoding is created on every call, so
        /// no encoder state carries between fields.
        /// </summary>
        public string DoEncryption(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }
            UserSecret.AESEncoding AESEncodingInstance = new UserSecret.AESEncoding();
            string encrypted = AESEncodingInstance.Encrypt(text);
            return encrypted;
        }
        /// <summary>
        /// Unlike DoEncryption, this has no empty-input shortcut: every value, including "", goes
        /// straight to AESEncoding.Decrypt, and whatever that call returns or throws reaches the
        /// caller.
        /// </summary>
        public string DoDecryption(string text)
        {
            UserSecret.AESEncoding AESEncodingInstance = new UserSecret.AESEncoding();
            string decrypted = AESEncodingInstance.Decrypt(text);
            return decrypted;
        }
        /// <summary>
        /// The text is first turned into UTF-8 bytes and then passed to the byte-array overload of
        /// Encrypt, so the result is raw bytes rather than the string form that DoEncryption
        /// returns.
        /// </summary>
        public byte[] GetEncryptionBytes(string text)
        {
            UserSecret.AESEncoding AESEncodingInstance = new UserSecret.AESEncoding();
            var bytes = UTF8Encoding.UTF8.GetBytes(text);
            return AESEncodingInstance.Encrypt(bytes);
        }

        /// <summary>
        /// Only the fields of the checked mode are encrypted. Each assignment raises the encrypted
        /// box's TextChanged, so the copy buttons update as the values arrive.
        /// </summary>
        private void Encryption_Click(object sender, RoutedEventArgs e)
        {
            if (OpenAIServiceOpenAI)
            {
                OpenAIEncryptedKeyText = DoEncryption(OpenAIKeyText);
            }
            if (OpenAIServiceAzureOpenAI)
            {
                AzureOpenAIEncryptedKeyText = DoEncryption(AzureOpenAIKeyText);
                AzureOpenAIEncryptedEndPointText = DoEncryption(AzureOpenAIEndPointText);
                AzureOpenAIEncryptedDeploymentChatText = DoEncryption(AzureOpenAIDeploymentChatText);
                AzureOpenAIEncryptedDeploymentDocText = DoEncryption(AzureOpenAIDeploymentDocText);
            }
        }

        /// <summary>
        /// Writing the plain boxes raises their TextChanged, which reruns
        /// SetEncryptionButtonStatus. If a decrypted value comes back empty, its encrypted partner
        /// is cleared right after it was read.
        /// </summary>
        private void Decryption_Click(object sender, RoutedEventArgs e)
        {
            if (OpenAIServiceOpenAI)
            {
                OpenAIKeyText = DoDecryption(OpenAIEncryptedKeyText);
            }
            if (OpenAIServiceAzureOpenAI)
            {
                AzureOpenAIKeyText = DoDecryption(AzureOpenAIEncryptedKeyText);
                AzureOpenAIEndPointText = DoDecryption(AzureOpenAIEncryptedEndPointText);
                AzureOpenAIDeploymentChatText = DoDecryption(AzureOpenAIEncryptedDeploymentChatText);
                AzureOpenAIDeploymentDocText = DoDecryption(AzureOpenAIEncryptedDeploymentDocText);
            }
        }

        /// <summary>
        /// The handler is async void so that the one-second Task.Delay waits without blocking the
        /// UI thread; the tooltip then closes. StaysOpen false also lets it close earlier when the
        /// user clicks elsewhere.
        /// </summary>
        private async void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_OpenAIEncryptedKey.Text);
            toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            toolTip.StaysOpen = false;
            toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            toolTip.IsOpen = false;
        }

        private void CopyButton_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Same copy-and-hint sequence as Copy_Click, applied to the encrypted Azure key box.
        /// </summary>
        private async void Copy_Click1(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedKey.Text);
            toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            toolTip.StaysOpen = false;
            toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// Same copy-and-hint sequence, applied to the encrypted endpoint box.
        /// </summary>
        private async void Copy_Click2(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedEndPoint.Text);
            toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            toolTip.StaysOpen = false;
            toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// Same copy-and-hint sequence, applied to the encrypted chat deployment box.
        /// </summary>
        private async void Copy_Click4(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedDeploymentChat.Text);
            toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            toolTip.StaysOpen = false;
            toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// Same copy-and-hint sequence, applied to the encrypted doc deployment box.
        /// </summary>
        private async void Copy_Click5(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedDeploymentDoc.Text);
            toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            toolTip.StaysOpen = false;
            toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// All five plain-box TextChanged handlers rerun SetEncryptionButtonStatus, so the
        /// encryption button and the clearing of encrypted partners follow every keystroke.
        /// </summary>
        private void ctrl_OpenAIKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetEncryptionButtonStatus(sender);
        }
        private void ctrl_AzureOpenAIKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetEncryptionButtonStatus(sender);
        }
        private void ctrl_AzureOpenAIEndPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetEncryptionButtonStatus(sender);
        }
        private void ctrl_AzureOpenAIDeploymentChat_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetEncryptionButtonStatus(sender);
        }
        private void ctrl_AzureOpenAIDeploymentDoc_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetEncryptionButtonStatus(sender);
        }
    }
}
