/*
 * Lets the user pick OpenAI or Azure OpenAI with two radio buttons, type that service's settings
 * as plain text, and get AES-encrypted copies from UserSecret.AESEncoding. Each plaintext box's
 * TextChanged handler re-encrypts its text into a paired read-only box. Each encrypted box's
 * TextChanged handler then re-evaluates the copy buttons. The two flags OpenAIEnableStatus and
 * AzureOpenAIEnableStatus are the shared state: the Set...Choice methods flip them, and
 * RefreshAllControls applies them to every box and copy button. Decryption_Click works the other
 * way, and the copy handlers put one encrypted value on the clipboard with a one-second hint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CustomizationKit.Properties;
using CustomizationKit.Code;
using Microsoft.Win32;
using System.Text;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WindowOpenAI.xaml
    /// </summary>
    public partial class WindowOpenAI : Window
    {
        private byte[] OpenAIEncryptedBytes;

        /// <summary>
        /// Both flags start true, so both groups of boxes are enabled until a Set...Choice method
        /// runs. If Window_Loaded finds neither radio button checked, they stay that way.
        /// </summary>
        private bool OpenAIEnableStatus = true;
        private bool AzureOpenAIEnableStatus = true;

        public WindowOpenAI()
        {
            InitializeComponent();
            CustomizationKit.Code.UILanguage.SetUILanguage();
        }

        /// <summary>
        /// Maps the radio state from the loaded XAML onto the enable flags. The OpenAI check runs
        /// first, so if both properties ever report true, the Azure call runs last and its flags
        /// win.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.OpenAIServiceOpenAI)
            {
                this.SetOpenAIServiceOpenAIChoice(sender);
            }

            if (this.OpenAIServiceAzureOpenAI)
            {
                this.SetOpenAIServiceAzureOpenAIChoice(sender);
            }

            // Each Set...Choice call already refreshes, but this call also covers the case where
            // neither radio button is checked and the flags keep their initial values.
            this.RefreshAllControls(sender);
        }

        /// <summary>
        /// Each plaintext box and its encrypted partner share one flag, so a whole service group is
        /// enabled or disabled together.
        /// </summary>
        public void RefreshAllControls(object sender)
        {
            // OpenAI
            ctrl_OpenAIKey.IsEnabled = OpenAIEnableStatus;   // 控件是否可以接受用户输入，类似它是否处于编辑状态
            ctrl_OpenAIEncryptedKey.IsEnabled = OpenAIEnableStatus;
            // Encrypted boxes stay enabled but read-only, so their text can be selected and the
            // caret shown while typing into them is blocked. A disabled box would allow neither.
            ctrl_OpenAIEncryptedKey.IsReadOnly = true;   // 是否为只读状态，对应它是否处在浏览状态
            ctrl_OpenAIEncryptedKey.IsReadOnlyCaretVisible = true;

            // Azure OpenAI
            ctrl_AzureOpenAIKey.IsEnabled = AzureOpenAIEnableStatus;   // 控件是否可以接受用户输入，类似它是否处于编辑状态
            ctrl_AzureOpenAIEncryptedKey.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedKey.IsReadOnly = true;   // 是否为只读状态，对应它是否处在浏览状态
            ctrl_AzureOpenAIEncryptedKey.IsReadOnlyCaretVisible = true;

            ctrl_AzureOpenAIEndPoint.IsEnabled = AzureOpenAIEnableStatus;   // 控件是否可以接受用户输入，类似它是否处于编辑状态
            ctrl_AzureOpenAIEncryptedEndPoint.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedEndPoint.IsReadOnly = true;   // 是否为只读状态，对应它是否处在浏览状态
            ctrl_AzureOpenAIEncryptedEndPoint.IsReadOnlyCaretVisible = true;

            ctrl_AzureOpenAIDeploymentChat.IsEnabled = AzureOpenAIEnableStatus;   // 控件是否可以接受用户输入，类似它是否处于编辑状态
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsReadOnly = true;   // 是否为只读状态，对应它是否处在浏览状态
            ctrl_AzureOpenAIEncryptedDeploymentChat.IsReadOnlyCaretVisible = true;

            ctrl_AzureOpenAIDeploymentDoc.IsEnabled = AzureOpenAIEnableStatus;   // 控件是否可以接受用户输入，类似它是否处于编辑状态
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsEnabled = AzureOpenAIEnableStatus;
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsReadOnly = true;   // 是否为只读状态，对应它是否处在浏览状态
            ctrl_AzureOpenAIEncryptedDeploymentDoc.IsReadOnlyCaretVisible = true;

            // Must come after the enabled states are set, because copy-button state reads the same
            // flags.
            this.Refresh_CopyButtons(sender);
        }

        /// <summary>
        /// Enables EncryptionButton from the selected service's required inputs, then blanks any
        /// encrypted box whose plaintext box is empty. For example, with Azure selected, endpoint
        /// "e", chat deployment "c" and doc deployment "" give a disabled button even when a key is
        /// present.
        /// </summary>
        public void SetEncryptionButtonStatus(object sender)
        {
            if (this.OpenAIServiceOpenAI)
            {
                this.EncryptionButton.IsEnabled = (OpenAIKeyText != "");
            }

            // Runs after the OpenAI check and assigns the same button, so if both service
            // properties read true, the Azure result is the one kept.
            if (this.OpenAIServiceAzureOpenAI)
            {
                this.EncryptionButton.IsEnabled = (
                    AzureOpenAIEndPointText != ""   // Azure OpenAI Key 可以为 "" .
                    && AzureOpenAIDeploymentChatText != ""
                    && AzureOpenAIDeploymentDocText != ""
                    );
            }

            // These clears run whichever service is selected, so an emptied plaintext field never
            // leaves old ciphertext beside it.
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
        /// Returns "" instead of null when the named element is not yet assigned or its text is
        /// null, so callers can compare with "" and pass the value on without null checks. Every
        /// text property below follows the same pattern.
        /// </summary>
        public string OpenAIKeyText
        {
            get
            {
                if (ctrl_OpenAIKey == null ||
                    ctrl_OpenAIKey.Text == null)
                {
                    return "";
                }

                return ctrl_OpenAIKey.Text;
            }
            set
            {
                // The setter has no such guard and needs the control to exist.
                ctrl_OpenAIKey.Text = value;
            }
        }

        public string OpenAIEncryptedKeyText
        {
            get
            {
                if (ctrl_OpenAIEncryptedKey == null ||
                    ctrl_OpenAIEncryptedKey.Text == null)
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
        /// A copy button is enabled when its service group is active and its encrypted box holds
        /// text. For example, with Azure selected and only the endpoint encrypted, CopyButton2 is
        /// enabled and CopyButton, CopyButton1, CopyButton4 and CopyButton5 are not.
        /// </summary>
        private void Refresh_CopyButtons(object sender)
        {
            this.CopyButton.IsEnabled = (OpenAIEnableStatus && ctrl_OpenAIEncryptedKey.Text != "");
            this.CopyButton1.IsEnabled = (AzureOpenAIEnableStatus && ctrl_AzureOpenAIEncryptedKey.Text != "");
            this.CopyButton2.IsEnabled = (AzureOpenAIEnableStatus && ctrl_AzureOpenAIEncryptedEndPoint.Text != "");
            this.CopyButton4.IsEnabled = (AzureOpenAIEnableStatus && ctrl_AzureOpenAIEncryptedDeploymentChat.Text != "");
            this.CopyButton5.IsEnabled = (AzureOpenAIEnableStatus && ctrl_AzureOpenAIEncryptedDeploymentDoc.Text != "");
        }

        /// <summary>
        /// Runs on every change to this box's text, including writes made by the encryption
        /// handlers and by SetEncryptionButtonStatus, which keeps the copy buttons in step with the
        /// box.
        /// </summary>
        private void ctrl_OpenAIEncryptedKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Refresh_CopyButtons(sender);
        }

        private void ctrl_AzureOpenAIEncryptedKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Refresh_CopyButtons(sender);
        }

        private void ctrl_AzureOpenAIEncryptedEndPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Refresh_CopyButtons(sender);
        }

        private void ctrl_AzureOpenAIEncryptedDeploymentChat_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Refresh_CopyButtons(sender);
        }

        private void ctrl_AzureOpenAIEncryptedDeploymentDoc_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Refresh_CopyButtons(sender);
        }

        public string AzureOpenAIKeyText
        {
            get
            {
                if (ctrl_AzureOpenAIKey == null ||
                    ctrl_AzureOpenAIKey.Text == null)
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
                if (ctrl_AzureOpenAIEncryptedKey == null ||
                    ctrl_AzureOpenAIEncryptedKey.Text == null)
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
                if (ctrl_AzureOpenAIEndPoint == null ||
                    ctrl_AzureOpenAIEndPoint.Text == null)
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
                if (ctrl_AzureOpenAIEncryptedEndPoint == null ||
                    ctrl_AzureOpenAIEncryptedEndPoint.Text == null)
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
                if (ctrl_AzureOpenAIDeploymentChat == null ||
                    ctrl_AzureOpenAIDeploymentChat.Text == null)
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
                if (ctrl_AzureOpenAIEncryptedDeploymentChat == null ||
                    ctrl_AzureOpenAIEncryptedDeploymentChat.Text == null)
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
                if (ctrl_AzureOpenAIDeploymentDoc == null ||
                    ctrl_AzureOpenAIDeploymentDoc.Text == null)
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
                if (ctrl_AzureOpenAIEncryptedDeploymentDoc == null ||
                    ctrl_AzureOpenAIEncryptedDeploymentDoc.Text == null)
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
        /// IsChecked is a nullable bool, so comparing with true maps both unchecked and
        /// indeterminate to false.
        /// </summary>
        public bool OpenAIServiceOpenAI
        {
            get
            {
                return ctrl_OpenAIServiceTypeOpenAIRadio.IsChecked == true;
            }
            set
            {
                ctrl_OpenAIServiceTypeOpenAIRadio.IsChecked = value;
            }
        }

        /// <summary>
        /// Makes OpenAI the active group and Azure the inactive one, then refreshes so the boxes
        /// and copy buttons show it at once. SetOpenAIServiceAzureOpenAIChoice is the mirror image.
        /// </summary>
        public void SetOpenAIServiceOpenAIChoice(object sender)
        {
            this.OpenAIEnableStatus = true;
            this.AzureOpenAIEnableStatus = false;
            this.RefreshAllControls(sender);
        }

        private void ctrl_OpenAIServiceTypeOpenAIRadio_Click(object sender, RoutedEventArgs e)
        {
            this.SetOpenAIServiceOpenAIChoice(sender);
        }

        public bool OpenAIServiceAzureOpenAI
        {
            get
            {
                return ctrl_OpenAIServiceTypeAzureOpenAIRadio.IsChecked == true;
            }
            set
            {
                ctrl_OpenAIServiceTypeAzureOpenAIRadio.IsChecked = value;
            }
        }

        public void SetOpenAIServiceAzureOpenAIChoice(object sender)
        {
            this.AzureOpenAIEnableStatus = true;
            this.OpenAIEnableStatus = false;
            this.RefreshAllControls(sender);
        }

        private void ctrl_OpenAIServiceTypeAzureOpenAIRadio_Click(object sender, RoutedEventArgs e)
        {
            SetOpenAIServiceAzureOpenAIChoice(sender);
        }

        /// <summary>
        /// Formats each byte as 0x, two uppercase hex digits and a space, so { 10, 255 } gives
        /// "0x0A 0xFF " with a trailing space. The capacity is only an initial size, and the
        /// builder grows past it.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder sb = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                sb.AppendFormat("0x{0:X2} ", b);
            return sb.ToString();
        }

        /// <summary>
        /// Decodes as ASCII, so with the default replacement fallback any byte above 127 becomes
        /// '?'.
        /// </summary>
        private static string BytesToString(byte[] data)
        {
            return System.Text.Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Null or empty input returns "" without creating an encoder, which is how clearing a
        /// plaintext box clears its encrypted box. Any other text goes to a fresh AESEncoding, and
        /// its string result is returned.
        /// </summary>
        public string DoEncryption(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            UserSecret.AESEncoding AESEncoding = new UserSecret.AESEncoding();
            return AESEncoding.Encrypt(text);
        }

        /// <summary>
        /// There is no empty check here, so whatever Decrypt returns for the given text, including
        /// for "", becomes the plaintext value.
        /// </summary>
        public string DoDecryption(string text)
        {
            UserSecret.AESEncoding AESEncoding = new UserSecret.AESEncoding();
            return AESEncoding.Decrypt(text);
        }

        /// <summary>
        /// Encodes the text as UTF-8 and calls the byte-array overload of Encrypt, returning raw
        /// bytes instead of the string form that DoEncryption gives.
        /// </summary>
        public byte[] GetEncryptionBytes(string text)
        {
            UserSecret.AESEncoding AESEncoding = new UserSecret.AESEncoding();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            return AESEncoding.Encrypt(bytes);
        }

        /// <summary>
        /// Re-encrypts the fields of the selected service only. For Azure that is all four fields,
        /// and an empty key yields an empty encrypted key through DoEncryption's early return.
        /// </summary>
        private void Encryption_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenAIServiceOpenAI)
            {
                OpenAIEncryptedKeyText = DoEncryption(OpenAIKeyText);
            }

            if (this.OpenAIServiceAzureOpenAI)
            {
                AzureOpenAIEncryptedKeyText = DoEncryption(AzureOpenAIKeyText);
                AzureOpenAIEncryptedEndPointText = DoEncryption(AzureOpenAIEndPointText);
                AzureOpenAIEncryptedDeploymentChatText = DoEncryption(AzureOpenAIDeploymentChatText);
                AzureOpenAIEncryptedDeploymentDocText = DoEncryption(AzureOpenAIDeploymentDocText);
            }
        }

        /// <summary>
        /// Writes decrypted values into the plaintext boxes. Setting a TextBox's Text raises
        /// TextChanged, so when the plaintext handlers below are attached, they then re-encrypt
        /// each value into its encrypted box.
        /// </summary>
        private void Decryption_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenAIServiceOpenAI)
            {
                OpenAIKeyText = DoDecryption(OpenAIEncryptedKeyText);
            }

            if (this.OpenAIServiceAzureOpenAI)
            {
                AzureOpenAIKeyText = DoDecryption(AzureOpenAIEncryptedKeyText);
                AzureOpenAIEndPointText = DoDecryption(AzureOpenAIEncryptedEndPointText);
                AzureOpenAIDeploymentChatText = DoDecryption(AzureOpenAIEncryptedDeploymentChatText);
                AzureOpenAIDeploymentDocText = DoDecryption(AzureOpenAIEncryptedDeploymentDocText);
            }
        }

        /// <summary>
        /// One tooltip is shared by all five copy handlers, so a delay started by an earlier click
        /// can close the hint that a later click opened.
        /// </summary>
        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Copies the OpenAI encrypted key to the clipboard, then shows the localized copied hint
        /// for one second. Because the handler is async, the UI stays responsive during the wait.
        /// </summary>
        private async void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_OpenAIEncryptedKey.Text);

            this.toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            this.toolTip.StaysOpen = false;
            this.toolTip.IsOpen = true;
            // The await resumes on the UI thread, so the tooltip is closed from the thread that
            // owns it.
            await System.Threading.Tasks.Task.Delay(1000);
            this.toolTip.IsOpen = false;
        }

        private void CopyButton_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Same sequence as Copy_Click, but for the Azure encrypted key. Copy_Click2, Copy_Click4
        /// and Copy_Click5 do the same for the endpoint, chat deployment and doc deployment boxes.
        /// </summary>
        private async void Copy_Click1(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedKey.Text);

            this.toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            this.toolTip.StaysOpen = false;
            this.toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            this.toolTip.IsOpen = false;
        }

        private async void Copy_Click2(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedEndPoint.Text);

            this.toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            this.toolTip.StaysOpen = false;
            this.toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            this.toolTip.IsOpen = false;
        }

        private async void Copy_Click4(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedDeploymentChat.Text);

            this.toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            this.toolTip.StaysOpen = false;
            this.toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            this.toolTip.IsOpen = false;
        }

        private async void Copy_Click5(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ctrl_AzureOpenAIEncryptedDeploymentDoc.Text);

            this.toolTip.Content = CustomizationKit.Properties.Resources.String_Copied_Hint;
            this.toolTip.StaysOpen = false;
            this.toolTip.IsOpen = true;
            await System.Threading.Tasks.Task.Delay(1000);
            this.toolTip.IsOpen = false;
        }

        /// <summary>
        /// Keeps the encrypted box in step with each edit: typing "a" then "b" encrypts "a" and
        /// then "ab", and deleting all text yields "" through DoEncryption. The other plaintext
        /// handlers below do the same for their own pair.
        /// </summary>
        private void ctrl_OpenAIKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            OpenAIEncryptedKeyText = DoEncryption(OpenAIKeyText);
        }

        private void ctrl_AzureOpenAIKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            AzureOpenAIEncryptedKeyText = DoEncryption(AzureOpenAIKeyText);
        }

        private void ctrl_AzureOpenAIEndPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            AzureOpenAIEncryptedEndPointText = DoEncryption(AzureOpenAIEndPointText);
        }

        private void ctrl_AzureOpenAIDeploymentChat_TextChanged(object sender, TextChangedEventArgs e)
        {
            AzureOpenAIEncryptedDeploymentChatText = DoEncryption(AzureOpenAIDeploymentChatText);
        }

        private void ctrl_AzureOpenAIDeploymentDoc_TextChanged(object sender, TextChangedEventArgs e)
        {
            AzureOpenAIEncryptedDeploymentDocText = DoEncryption(AzureOpenAIDeploymentDocText);
        }

        /// <summary>
        /// Escape closes the window; other keys are ignored here.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }
    }
}
