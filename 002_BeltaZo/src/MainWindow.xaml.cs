/*
 * Runs the translator's main window, which sits in the system tray, comes back on a global hotkey
 * or a tray click, and sends the input text to the Google and Microsoft translators between a main
 * language and up to four other languages. The constructor wires up the tray icon, hotkey, cache
 * and TranslatorsManager while progressService.IsStarting is true, and that flag makes the
 * settings handlers ignore the saved values it loads. The Loaded handler then fetches the language
 * list, restores the saved language choices and clears the flag. A translation is stored in
 * pendingTranslation and run through ProcessPendingTranslation. TranslateRequest turns it into one
 * unstarted task per translator, language and direction, and each task redraws its translator's
 * output box on the UI thread when it finishes. A close request from a focused window becomes a
 * minimize to the tray unless isEnding has been set by an explicit exit or an installer launch.
 */
using TorriNo.Utils;
using TorriNo.Utils.Cache;
using TorriNo.Utils.Storages;
using TorriNo.WPF;
using BeltaZo.Azure;
using BeltaZo.Core;
using BeltaZo.Localization;
using BeltaZo.UI;
using BeltaZo.Google;
using BeltaZo.Properties;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Interop;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Forms.ContextMenu;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MenuItem = System.Windows.Forms.MenuItem;

namespace BeltaZo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml 
    /// </summary>
    public partial class MainWindow : BaseWindow<App>
    {
        #region Constants

        private const string DOWNLOAD_URL = "http://www.vendor.example/files/programy/translator/";
        /// <summary>
        /// Opened in the browser by cHomePageImage_MouseUp.
        /// </summary>
        private const string HOSTING_URL = "http://www.vendor.example/programy/translator/";

        #endregion

        #region Variables

        /// <summary>
        /// Registers the CTRL+ALT+letter hotkeys, while specialHotKey handles the double-tap ones.
        /// The constructor subscribes only the one that matches the stored hotkey index.
        /// </summary>
        private HotKeyService hotkey = new HotKeyService();
        private SpecialHotKey specialHotKey = new SpecialHotKey(true);
        private readonly UpdateManager updateManager;
        /// <summary>
        /// First main translation of the latest run that differs from its input, set in
        /// ProcessTranslateResult. The copy and reverse buttons read it, and it is cleared whenever
        /// a new translation starts.
        /// </summary>
        private TranslationResult lastTranslate = null;
        private readonly FileCache fileCache;

        /// <summary>
        /// Mirrors window focus through the Activated and Deactivated handlers. IsActived combines
        /// it with the window state.
        /// </summary>
        private bool isActive = false;
        /// <summary>
        /// Set before Close() when the app should really exit; otherwise cMainWindow_Closing
        /// cancels the close of a focused window and minimizes it to the tray.
        /// </summary>
        private bool isEnding = false;
        /// <summary>
        /// Makes the tray balloon in cMainWindow_StateChanged appear only on the first minimization
        /// of each run.
        /// </summary>
        private bool isFirstMinimization = true;
        /// <summary>
        /// Text of the input box at the last key release. cInputText_KeyUp uses it to undo the
        /// newline that a plain Enter inserts.
        /// </summary>
        private string previousTextInput = "";

        /// <summary>
        /// Holds the translators in constructor order, with index 0 for Google and index 1 for
        /// Microsoft, which ProcessAlsoOtherTranslator and the enabler handlers rely on.
        /// </summary>
        private readonly TranslatorsManager translatorsManager;
        private readonly ProgressService progressService;

        private readonly NotifyIcon notifyIcon;

        /// <summary>
        /// Jazyky s informacemi o convertovacich serich
        /// </summary>
        private Dictionary<Language, List<ATranslator>> languages;

        /// <summary>
        /// Systemovy jazyk
        /// </summary>
        private string systemLanguageTwoLetter;

        /// <summary>
        /// Text ktery ceka na prelozeni
        /// </summary>
        private TranslationRequest pendingTranslation;

        /// <summary>
        /// Kolekce pomocnych jazyku
        /// </summary>
        private List<ComboBox> cAnotherLanguages;
        /// <summary>
        /// Release notes from the last update check, shown by cUpdateLabel_Click.
        /// </summary>
        private string newsOfUpdate;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the tray icon, cache and translator wiring, fills every caption from Locale,
        /// registers the stored hotkey and loads the saved checkbox states. The languages
        /// themselves only arrive later, in cMainWindow_Loaded.
        /// </summary>
        public MainWindow()
        {
            // Must run first, because every control used below, including cStatusBar and the
            // output boxes, is created here.
            InitializeComponent();

            Logger.Log("Starting");

            // The cache lives under the user's temp folder. CreateDirectory also creates missing
            // parent folders and does nothing if the folder already exists.
            var cacheDirectory = Path.Combine(Path.GetTempPath(), "BeltaZo", "Cache");
            Directory.CreateDirectory(cacheDirectory);
            fileCache = new FileCache(cacheDirectory);

            notifyIcon = new NotifyIcon()
            {
                Visible = true,
                Text = MyApp.AppSettings.ApplicationNameWithVersion,
                Icon = BeltaZo.Properties.Resources.ikona
            };
            // A left click restores the window; the context menu built below offers Exit.
            notifyIcon.MouseClick += notifyIcon_MouseClick;

            notifyIcon.ContextMenu = new ContextMenu(new[]
            {
                new MenuItem(
                    Locale.Exit,
                    (sender, e) =>
                    {
                        // Setting isEnding first lets cMainWindow_Closing allow the close instead
                        // of minimizing.
                        isEnding = true;
                        Close();
                    })
            });

            // BELTAZO_UPDATE_URL, when set, points the update check at another download folder.
            this.updateManager = new UpdateManager(MyApp.AppSettings, Environment.GetEnvironmentVariable("BELTAZO_UPDATE_URL") ?? DOWNLOAD_URL);
            // Read before FillWhatIsNew, which builds its resource name from this value, and
            // passed to TranslatorsManager.
            this.systemLanguageTwoLetter = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            this.progressService = new ProgressService(cStatusBar);

            translatorsManager = new TranslatorsManager(progressService,
                fileCache,
                systemLanguageTwoLetter,
                new[]
                {
                    new TranslatorUi(new BeltaZo.Google.Translator(), cOutputTextGoogle, cTranslatorEnablerGoogle),
                    new TranslatorUi(new BeltaZo.Azure.Translator(), cOutputTextMicrosoft, cTranslatorEnablerMicrosoft),
                });

            // While this is true, the selection and checkbox handlers return early, so assigning
            // saved values below neither writes them back nor shows the restart message.
            // cMainWindow_Loaded resets it.
            progressService.IsStarting = true;

            this.Title = MyApp.AppSettings.ApplicationNameWithVersion;

            this.FillWhatIsNew();

            // The index in this list is what AppStorage.Hotkey stores: 0 to 2 are double taps and
            // 3 to 28 are CTRL+ALT+A to Z.
            this.cHotkey.ItemsSource = GetHotKeyItems();

            // Stays disabled until UpdateGuiOnUpdate finishes the version check.
            this.cUpdateLabel.IsEnabled = false;

            this.cGroupBoxSourceText.Header = Locale.SourceText;
            this.cGroupBoxTranslatedText.Header = Locale.TranslatedText;
            this.cTranslateButton.Content = Locale.Translate;
            this.cTranslateButton.ToolTip = Locale.TranslateTooltip;
            this.cReverseTranslateButton.Content = Locale.ReverseTranslate;
            this.cReverseTranslateButton.ToolTip = Locale.ReverseTooltip;
            this.cOnStartLabel.Text = Locale.StartWithWindows;
            this.cHideAfterClipboardLabel.Text = Locale.HideAfterClipboard;
            this.cGroupBoxHotKey.Header = Locale.Hotkey;
            this.cMainLanguageGroup.Header = Locale.MainLanguage;
            this.cGroupBoxLangauges.Header = Locale.UsedLanguages;
            this.cMainTab.Header = Locale.Translation;
            this.cNewsTab.Header = Locale.WhatIsNew;
            this.cSettingsTab.Header = Locale.Settings;

            this.cUpdateLabelLink.Inlines.Clear();
            this.cUpdateLabelLink.Inlines.Add(new Run(Locale.SearchingUpdates));
            this.cCopyButton.Content = Locale.CopyAndMinimize;
            this.cCopyButton.ToolTip = Locale.CopyAndMinimizeTooltip;
            this.cHomePageImage.ToolTip = Locale.Homepage;
            this.cTranslatorEnablerGoogleText.Text = Locale.TranslatedByGoogle;
            this.cTranslatorEnablerMicrosoftText.Text = Locale.TranslatedByMicrosoft;
            this.cTranslatorEnablerGoogle.ToolTip = Locale.EnableDisableTranslator;
            this.cTranslatorEnablerMicrosoft.ToolTip = Locale.EnableDisableTranslator;
            cInputTextPlaceHolder.Content = Locale.InsertTextAndPressEnter;
            cExitButton.Content = Locale.Exit;

            this.cMainLanguage.Items.Clear();
            // Placeholder item at index 0 of every language combo; the real languages are appended
            // in cMainWindow_Loaded.
            this.cMainLanguage.Items.Add(new LanguageComboItem(new Language("", Locale.DoNotUse)));
            // The order of this list matches storage slots 2 to 5 and the colour order in
            // GetTranslationBackground.
            this.cAnotherLanguages = new List<ComboBox>() { this.cAnotherLanguage1, this.cAnotherLanguage2, this.cAnotherLanguage3, this.cAnotherLanguage4 };
            this.cAnotherLanguages.ForEach(c =>
            {
                c.Items.Clear();
                c.Items.Add(new LanguageComboItem(new Language("", Locale.DoNotUse)));
            });

            // Settings stay locked until the language list has loaded.
            this.cSettingsTab.IsEnabled = false;

            // The output area stays hidden until ProcessTranslateResult has something to show.
            this.cTranslators.Visibility = Visibility.Collapsed;

            this.cHotkey.SelectedIndex = MyApp.AppStorage.Hotkey;
            // Indices 3 and up are letter hotkeys. For example, index 4 gives (Keys)4 - 3 + Keys.A
            // = Keys.B, which matches the list entry CTRL+ALT+B.
            if (cHotkey.SelectedIndex > 2)
            {
                hotkey.KeyPressed += Hotkey_KeyPressed;
                // If registration throws, the user only gets a message and the app keeps running
                // without a hotkey.
                try {
                  hotkey.RegisterHotKey(new KeyDefinition(TorriNo.Utils.ModifierKeys.Alt | TorriNo.Utils.ModifierKeys.Control, KeyDefinition.FormKeyToWpfKey((Keys)cHotkey.SelectedIndex - 3 + (int)Keys.A)));
                } catch {
                    MyApp.ShowMessage(Locale.CouldNotRegister, MessageBoxImage.Error);
                }
            }
            else
            {
                specialHotKey.KeyPressed += Hotkey_KeyPressed;
                // This initial value is kept for any index that the switch below does not list.
                SpecialHotKeyType key = SpecialHotKeyType.SHIFTx2;
                switch (cHotkey.SelectedIndex)
                {
                    case 0:
                        key = SpecialHotKeyType.ALTx2;
                        break;
                    case 1:
                        key = SpecialHotKeyType.SHIFTx2;
                        break;
                    case 2:
                        key = SpecialHotKeyType.CTRLx2;
                        break;
                }
                specialHotKey.RegisterHotKey(key);
            }
            // The startup state comes from the registry entry that cOnStart_Changed writes; the
            // other settings come from AppStorage.
            this.cOnStart.IsChecked = MyApp.RegistryStorager.Value.GetOnStartup();
            this.cHideAfterClipboard.IsChecked = MyApp.AppStorage.HideAfterClipboard;

            // The enabler handlers compare against AppStorage, so setting the stored values here
            // changes nothing in storage.
            this.cTranslatorEnablerGoogle.IsChecked = MyApp.AppStorage.GoogleEnabled;
            this.cTranslatorEnablerMicrosoft.IsChecked = MyApp.AppStorage.MicrosoftEnabled;

            var arguments = Environment.GetCommandLineArgs();
            // The -minimize argument is the one cOnStart_Changed appends to the startup command,
            // so an autostarted copy opens straight to the tray. The check ignores case.
            if (arguments.Length > 1 && arguments[1].ToLower() == "-minimize")
            {
                this.HideWindow();
            }
        }

        #endregion

        #region Methods

        #region Gui
        /// <summary>
        /// Pri nacteni okna
        /// </summary>
        private async void cMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A window that starts minimized, for example through -minimize, is run through the
            // StateChanged logic so it leaves the taskbar and shows the tray balloon.
            if (this.WindowState == WindowState.Minimized)
            {
                cMainWindow_StateChanged(null, null);
            }
            else
            {
                // Applies UpdateUi once so the placeholder and buttons match the empty input.
                this.cInputText_TextChanged(null, null);
                cInputText.Focus();
            }

            try
            {
                // Maps each language to the translators that support it. Without this list nothing
                // can be translated, so a failure shows a message and the exception is rethrown
                // out of the handler.
                languages = await translatorsManager.GetLanguages();
            }
            catch (Exception)
            {
                MyApp.ShowMessage(Locale.ConnectionErrorTermination, MessageBoxImage.Error);
                throw;
            }

            // Sorted by language name. The same item objects go into the main combo and into all
            // four other combos.
            var comboboxItems = languages.Select(p => new LanguageComboItem(p.Key, p.Value)).OrderBy(l => l.Language.Name);

            foreach (var item in comboboxItems)
            {
                this.cMainLanguage.Items.Add(item);
                this.cAnotherLanguages.ForEach(c => c.Items.Add(item));
            }

            // Vyber jazyku
            foreach (LanguageComboItem l in this.cMainLanguage.Items)
            {
                // Storage slot 1 is the main language, falling back to cs; slots 2 to 5 belong to
                // the other combos, with the fallbacks en, de, es and fr. A stored code that is
                // missing from the list leaves that combo's selection unchanged.
                if (MyApp.AppStorage.GetLanguage(1, "cs") == l.Code)
                {
                    this.cMainLanguage.SelectedItem = l;
                    break;
                }
            }
            foreach (LanguageComboItem l in this.cAnotherLanguage1.Items)
            {
                if (MyApp.AppStorage.GetLanguage(2, "en") == l.Code)
                {
                    this.cAnotherLanguage1.SelectedItem = l;
                    break;
                }
            }
            foreach (LanguageComboItem l in this.cAnotherLanguage2.Items)
            {
                if (MyApp.AppStorage.GetLanguage(3, "de") == l.Code)
                {
                    this.cAnotherLanguage2.SelectedItem = l;
                    break;
                }
            }
            foreach (LanguageComboItem l in this.cAnotherLanguage3.Items)
            {
                if (MyApp.AppStorage.GetLanguage(4, "es") == l.Code)
                {
                    this.cAnotherLanguage3.SelectedItem = l;
                    break;
                }
            }
            foreach (LanguageComboItem l in this.cAnotherLanguage4.Items)
            {
                if (MyApp.AppStorage.GetLanguage(5, "fr") == l.Code)
                {
                    this.cAnotherLanguage4.SelectedItem = l;
                    break;
                }
            }

            // Settings changes are accepted only from here on. Clearing IsStarting also lets
            // ProcessPendingTranslation run a request made during loading, such as an Enter
            // pressed before the languages arrived.
            this.cSettingsTab.IsEnabled = true;

            progressService.IsStarting = false;

            this.UpdateUi();
            this.ProcessPendingTranslation();
            // Awaited last; a failure here only changes the update label text.
            await this.UpdateGuiOnUpdate();
        }

        /// <summary>
        /// The same handler serves both hotkey kinds. It brings a hidden or unfocused window
        /// forward and hides a focused one.
        /// </summary>
        private async void Hotkey_KeyPressed(object sender, KeyDefinition e)
        {
            if (!this.IsActived)
            {
                await this.Restore();
            }
            else
            {
                HideWindow();
            }
        }

        /// <summary>
        /// Polozky hot-key
        /// </summary>
        /// <returns></returns>
        private string[] GetHotKeyItems()
        {
            var items = new List<string>()
            {
                "2x ALT",
                "2x SHIFT",
                "2x CTRL"
            };
            // Appends 26 entries, so the list has 29 items, and the entry at index n for n ≥ 3 is
            // the letter 'A' + n - 3.
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                items.Add("CTRL+ALT+" + letter.ToString());
            }

            return items.ToArray();
        }

        /// <summary>
        /// Zobrazi seznam novinek ve vybranem jazyce
        /// </summary>
        private void FillWhatIsNew()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // For example, with system language de the name is BeltaZo.Localization.News-de.rtf;
            // if that resource is not embedded, the generic News.rtf is used.
            var whatIsNewPath = "BeltaZo.Localization.News-" + this.systemLanguageTwoLetter + ".rtf";
            var resourceInfo = assembly.GetManifestResourceInfo(whatIsNewPath);
            if (resourceInfo == null)
            {
                whatIsNewPath = "BeltaZo.Localization.News.rtf";
            }

            using (var stream = assembly.GetManifestResourceStream(whatIsNewPath))
            {
                this.cWhatIsNew.Selection.Load(stream, System.Windows.DataFormats.Rtf);
            }

            // Collapses the selection to the start of the document so no text stays selected after
            // the load.
            this.cWhatIsNew.Selection.Select(this.cWhatIsNew.Document.ContentStart.GetPositionAtOffset(0), this.cWhatIsNew.Document.ContentStart.GetPositionAtOffset(0));
        }

        /// <summary>
        /// Recomputes enabled states and column layout from the current checkbox and text state. It
        /// is called after every change that affects them.
        /// </summary>
        private void UpdateUi()
        {
            // Translate is blocked while a request is pending or the input box is empty.
            cTranslateButton.IsEnabled = pendingTranslation == null && !string.IsNullOrEmpty(cInputText.Text);

            // Each enabler can be clicked only while the other translator is on. For example, with
            // Google on and Microsoft off, Google's checkbox is disabled, so at least one
            // translator always stays on.
            cTranslatorEnablerGoogle.IsEnabled = cTranslatorEnablerMicrosoft.IsChecked == true;
            cTranslatorEnablerMicrosoft.IsEnabled = cTranslatorEnablerGoogle.IsChecked == true;

            // A translator that is turned off gets a zero-width column, so the active one takes
            // the whole width.
            this.cTranslatorColumnGoogle.Width = cTranslatorEnablerGoogle.IsChecked == true
                ? new GridLength(1, GridUnitType.Star)
                : new GridLength(0);
            this.cTranslatorColumnMicrosoft.Width = cTranslatorEnablerMicrosoft.IsChecked == true
                ? new GridLength(1, GridUnitType.Star)
                : new GridLength(0);

            this.cTranslatorEnablerGoogleText.Foreground = new SolidColorBrush(cTranslatorEnablerGoogle.IsChecked == true
                ? Color.FromRgb(0, 0, 0)
                : Color.FromRgb(150, 150, 150));
            this.cTranslatorEnablerMicrosoftText.Foreground = new SolidColorBrush(cTranslatorEnablerMicrosoft.IsChecked == true
                ? Color.FromRgb(0, 0, 0)
                : Color.FromRgb(150, 150, 150));

            this.cTranslatorEnablerGoogleTab.BorderThickness = cTranslatorEnablerGoogle.IsChecked == true
                ? new Thickness(1, 1, 1, 0)
                : new Thickness(0);
            this.cTranslatorEnablerGoogleTab.Background = new SolidColorBrush(cTranslatorEnablerGoogle.IsChecked == true
                ? Color.FromRgb(255, 255, 255)
                : Color.FromArgb(0, 0, 0, 0));
            this.cTranslatorEnablerMicrosoftTab.BorderThickness = cTranslatorEnablerMicrosoft.IsChecked == true
                ? new Thickness(1, 1, 1, 0)
                : new Thickness(0);
            this.cTranslatorEnablerMicrosoftTab.Background = new SolidColorBrush(cTranslatorEnablerMicrosoft.IsChecked == true
                ? Color.FromRgb(255, 255, 255)
                : Color.FromArgb(0, 0, 0, 0));
            // The gap between the two output boxes is needed only while the Google column is
            // visible.
            this.cOutputTextMicrosoft.Margin = cTranslatorEnablerGoogle.IsChecked == true
                ? new Thickness(5, 0, 0, 0)
                : new Thickness(0);

            // The placeholder shows only over an empty input.
            cInputTextPlaceHolder.Visibility = cInputText.Text == ""
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
        #endregion Gui

        #region Translations

        /// <summary>
        /// Spusti prekladac textu pokud existuje
        /// </summary>
        private async void ProcessPendingTranslation()
        {
            // Requests made while the app is still loading stay pending; cMainWindow_Loaded calls
            // this again once IsStarting is false.
            if (pendingTranslation != null && !progressService.IsStarting)
            {
                await this.TranslateRequest(); // prelozi
            }
        }

        /// <summary>
        /// Prelozi text zadany v vstupu
        /// </summary>
        private void cTranslateButton_Click(object sender, RoutedEventArgs e)
        {
            // A running request is not interrupted; the click is ignored until that request
            // finishes.
            if (pendingTranslation != null) // zpravu zahod
            {
                return;
            }

            lastTranslate = null;
            // A request built from text alone has no direction, so TranslateRequest translates
            // both ways for every language pair.
            pendingTranslation = new TranslationRequest(cInputText.Text); // Beru to co je v boxu
            this.cLogo.Visibility = Visibility.Collapsed;
            this.cCopyButton.IsEnabled = false;
            this.ProcessPendingTranslation(); // prelozi
        }

        private void cReverseTranslateButton_Click(object sender, RoutedEventArgs e)
        {
            // The box is updated even when the request below is dropped because another one is
            // pending.
            cInputText.Text = lastTranslate.Translation;

            if (pendingTranslation != null) // zpravu zahod
            {
                return;
            }

            // Swaps From and To so that only the opposite direction of the last main translation
            // is run.
            pendingTranslation = new TranslationRequest(lastTranslate.Translation, lastTranslate.To, lastTranslate.From);
            this.ProcessPendingTranslation(); // prelozi
        }

        /// <summary>
        /// Preklad textu 
        /// </summary>
        private async Task TranslateRequest()
        {
            // The input stays locked until the whole request is done and is re-enabled near the
            // end.
            cInputText.IsEnabled = false;

            lastTranslate = null;
            this.cReverseTranslateButton.IsEnabled = false;
            this.cCopyButton.IsEnabled = false;

            var mainLanguage = Core.Language.GetFromCombo(this.cMainLanguage);
            // Other-language combos for which GetFromCombo returns null are dropped.
            var activeLanguageComboboxes = this.cAnotherLanguages.Select(c => LanguageComboItem.GetFromCombo(c)).Where(c => c != null).ToList();

            try
            {
                // Each active translator preloads its token before any task runs. A failure shows
                // a message and rethrows, which ends the request.
                await translatorsManager.ForActiveAsync(t => t.PreloadToken(progressService));
            }
            catch (Exception)
            {
                MyApp.ShowMessage(Locale.ConnectionErrorTermination, MessageBoxImage.Error);
                throw;
            }

            if (mainLanguage != null && activeLanguageComboboxes.Count > 0)
            {
                var translateTasks = new List<Task<TranslationResult>>(); // vsechny preklady

                foreach (var translatorUi in translatorsManager.TranslatorsUi)
                {
                    // A request tied to one translator, as built by ProcessAlsoOtherTranslator,
                    // skips the other translator.
                    if (pendingTranslation.Translator != null && translatorUi.Translator != pendingTranslation.Translator)
                        continue;

                    // neni treba neco prekladat kdyz uz se to prelozilo
                    if (pendingTranslation.Equals(translatorUi.ActualTranslationRequest))
                        continue;

                    if (!translatorUi.IsActive)
                        continue;

                    // The output is cleared before the new tasks are queued;
                    // ProcessTranslateResult rebuilds it as the tasks complete.
                    translatorUi.cOutputText.Document.Clear();

                    foreach (var anotherLanguage in activeLanguageComboboxes)
                    {
                        // Je to hlavni prelozeni nebo ne
                        var isMainTranslation = anotherLanguage.Language.Equals(this.cAnotherLanguage1) && pendingTranslation.From == null;

                        // Skips languages whose entry in the loaded language map does not list
                        // this translator.
                        if (!anotherLanguage.Translators.Contains(translatorUi.Translator))
                            continue; // translator nepodporuje pro nasledujici jazyky preklady


                        // With no direction (From is null), both directions are queued for each
                        // language; otherwise only the pair matching From and To is queued. For
                        // example, main cs with en and de and no direction gives cs→en, en→cs,
                        // cs→de and de→cs, four tasks per active translator, while a reverse
                        // request en→cs gives one.
                        if (pendingTranslation.From == null || pendingTranslation.From.Equals(mainLanguage) && pendingTranslation.To.Equals(anotherLanguage.Language))
                            translateTasks.Add(CreateTranslateTask(translateTasks, translatorUi, mainLanguage, anotherLanguage.Language, pendingTranslation.InputText.Trim(), isMainTranslation));
                        if (pendingTranslation.From == null || pendingTranslation.From.Equals(anotherLanguage.Language) && pendingTranslation.To.Equals(mainLanguage))
                            translateTasks.Add(CreateTranslateTask(translateTasks, translatorUi, anotherLanguage.Language, mainLanguage, pendingTranslation.InputText.Trim(), isMainTranslation));
                    }

                    // naposledy prelozeny text udelam stejny jako soucasny
                    translatorUi.ActualTranslationRequest = pendingTranslation;
                }

                // The progress total equals the number of queued tasks, and each task's
                // continuation advances it by one.
                progressService.Start(Locale.Translating2, translateTasks.Count);

                // Tasks are started one at a time, and each is awaited before the next one starts.
                // The translations therefore run one after another on the thread pool while the UI
                // thread stays free.
                foreach (var task in translateTasks)
                {
                    task.Start();
                    await task;
                }

                foreach (var translatorUi in translatorsManager.TranslatorsUi)
                {
                    if (translatorUi.IsActive && (pendingTranslation.Translator == null || translatorUi.Translator == pendingTranslation.Translator))
                    {
                        if (pendingTranslation.Equals(translatorUi.ActualTranslationRequest))
                            continue;

                        ProcessTranslateResult(translateTasks, translatorUi, false);
                    }
                }

                // Clearing the request re-enables Translate at the UpdateUi call below.
                pendingTranslation = null; // vse jsem prelozil

                // Reverse needs lastTranslate, which only a main translation result sets.
                if (lastTranslate != null)
                    this.cReverseTranslateButton.IsEnabled = true;

                progressService.Stop();

                this.UpdateUi();
            }
            else
            {
                MyApp.ShowMessage(Locale.SelectAnotherLanguages, MessageBoxImage.Error);
            }

            cInputText.IsEnabled = true;
            cInputText.Focus();

            // Picks up any request that was stored in pendingTranslation while this one was
            // running.
            this.ProcessPendingTranslation(); // a teprve pak kontroluju novy preklad
        }

        /// <summary>
        /// Returns a task that has not been started; TranslateRequest starts it. The continuation
        /// is scheduled on the synchronization context of the calling UI thread, so the progress
        /// step and the redraw of translatorUi's box touch WPF controls only from that thread.
        /// </summary>
        private Task<TranslationResult> CreateTranslateTask(IEnumerable<Task<TranslationResult>> allTasks, TranslatorUi translatorUi, Language from, Language to, string text, bool isMainTranslation)
        {
            var task = new Task<TranslationResult>(() => translatorUi.Translator.DoTranslate(from, to, text));

            task.ContinueWith(taskRes =>
            {
                progressService.Step();
                // allTasks is the same list the tasks are collected in, so each completion redraws
                // from every result that has finished so far.
                this.ProcessTranslateResult(allTasks, translatorUi, isMainTranslation);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            return task;
        }


        /// <summary>
        /// Popracuje na zpracovanem vysledku prekladu
        /// </summary>
        /// <param name="allTasks">Vsechny tasky</param>
        /// <param name="translatorUi">Typ prekladaze</param>
        private void ProcessTranslateResult(IEnumerable<Task<TranslationResult>> allTasks, TranslatorUi translatorUi, bool isMainTranslation)
        {
            try
            {
                // The box is rebuilt from scratch on each call, so results always appear in task
                // order, no matter which task finished last.
                translatorUi.cOutputText.Document.Clear();
                translatorUi.cOutputText.IsDocumentEnabled = true;

                bool anyRunning = false;

                foreach (var translation in allTasks)
                {
                    // Unfinished tasks are skipped but noted, so the empty-result notice below
                    // appears only once all of them are done.
                    if (!translation.IsCompleted)
                    {
                        anyRunning = true;
                        continue;
                    }

                    var translationResult = translation.Result;

                    // Results of the other translator share the list and are ignored here.
                    if (translationResult.Translator != translatorUi.Translator)
                        continue;

                    // Results equal to their input, ignoring case, are left out; a word that
                    // translates to itself adds no paragraph.
                    if (translationResult.Translation.ToLower() != translationResult.InputText.ToLower())
                    {
                        // Only the first main translation is kept, and it feeds the reverse button
                        // and the copy button.
                        if (lastTranslate == null && isMainTranslation) // ukladam prvni preklad pro jeho dalsi pouziti (pouzivam to pro reverzni preklad)
                        {
                            lastTranslate = translationResult;
                            this.cCopyButton.IsEnabled = true;
                        }

                        var paragraph = new Paragraph();

                        var headerLine = new Span { FontSize = 14 };
                        AddIconToTranslation(headerLine, Locale.CopyToClipboard, "clipboard.png", () => ClipboardIconClick(translationResult));
                        // Sends this result back the other way: the translation becomes the input,
                        // and the new request swaps To and From.
                        AddIconToTranslation(headerLine, Locale.TranslateThis, "arrow_right.png", () =>
                        {
                            this.cInputText.Text = translationResult.Translation;
                            if (pendingTranslation != null) return; // zpravu zahod
                            pendingTranslation = new TranslationRequest(translationResult.Translation, translationResult.To, translationResult.From);
                            this.ProcessPendingTranslation();
                        });
                        // Opens the translator's own page for this result and then hides the
                        // window.
                        AddIconToTranslation(headerLine, 
                            string.Format(Locale.OpenOnTranslatorSite, translationResult.Translator.GetName()), 
                            translationResult.Translator.GetIcon(), 
                            () =>
                            {
                                System.Diagnostics.Process.Start(translationResult.Translator.GetUrl(translationResult));
                                HideWindow();
                            });

                        headerLine.Inlines.Add(new Bold(new Run(" " + translationResult.From + " → " + translationResult.To + " \n")));


                        paragraph.Inlines.Add(headerLine);
                        paragraph.Add(translationResult.Translation);
                        paragraph.Margin = new Thickness(0, 2, 0, 2);
                        paragraph.Padding = new Thickness(6, 10, 6, 10);
                        paragraph.Background = GetTranslationBackground(translationResult.From, translationResult.To);
                        translatorUi.cOutputText.Document.Blocks.Add(paragraph);
                    }
                }

                // The output area stays collapsed while tasks are still running and nothing has
                // been drawn yet; otherwise it is shown.
                this.cTranslators.Visibility = anyRunning && translatorUi.cOutputText.Document.Blocks.Count <= 0 ? Visibility.Collapsed : Visibility.Visible;
                // When every task has finished and every result matched its input, a notice
                // replaces the empty box.
                if (!anyRunning && translatorUi.cOutputText.Document.Blocks.Count == 0)
                    translatorUi.cOutputText.Document.SetText(Locale.AllTranslatesAreSameAsInput);
            }
            catch (Exception err)
            {
                // Errors while drawing, including reading Result from a faulted task, go to the
                // shared error handler instead of escaping the continuation.
                new TorriNo.ExceptionManager().ProcessError(err, MyApp.AppSettings);
            }
        }

        private void AddIconToTranslation(Span headerLine, string tooltip, string icon, Action onClick)
        {
            // Icons are loaded by file name, for example clipboard.png, from the application's
            // Resources folder through a pack URI.
            var iconSource = new Uri("pack://application:,,,/BeltaZo;component/Resources/" + icon, UriKind.RelativeOrAbsolute);
            var iconImage = new Image
            {
                Source = System.Windows.Media.Imaging.BitmapFrame.Create(iconSource),
            };
            iconImage.Width = 16;
            iconImage.Height = 16;
            // The click action is bound per icon, so each closure keeps its own translation
            // result.
            iconImage.MouseDown += (s, e) => onClick();
            iconImage.ToolTip = tooltip;
            iconImage.Cursor = System.Windows.Input.Cursors.Hand;
            iconImage.Margin = new Thickness(0, 0, 3, 0);
            headerLine.Inlines.Add(iconImage);
        }

        private void ClipboardIconClick(TranslationResult translationResult)
        {
            Clipboard.SetText(translationResult.Translation);
            // The balloon shows for 3000 ms and points the user to the hide-after-copy setting.
            notifyIcon.ShowBalloonTip(3000, Locale.TranslateCopied, Locale.TranslationCopySettingsInfo, ToolTipIcon.Info);

            if (MyApp.AppStorage.HideAfterClipboard)
            {
                this.HideWindow();
            }
        }

        /// <summary>
        /// Colours a result by its non-main language and by its direction.
        /// </summary>
        private Brush GetTranslationBackground(Language from, Language to)
        {
            var isFrom = true;
            var color = Color.FromRgb(0, 0, 0); // hlavni jazyk

            Language anotherLanguage = null;
            // Whichever side is not the main language decides the colour; isFrom is true when the
            // main language is the source.
            if (Core.Language.GetFromCombo(cMainLanguage).Equals(from))
            {
                anotherLanguage = to;
            }
            else
            {
                anotherLanguage = from;
                isFrom = false;
            }

            // Other slot 1 is green, slot 2 red, slot 3 yellow and slot 4 blue. A language found
            // in no slot keeps black, and if a language appears in two slots the later slot wins.
            if (Core.Language.GetFromCombo(this.cAnotherLanguage1) != null && Core.Language.GetFromCombo(this.cAnotherLanguage1).Equals(anotherLanguage))
                color = Color.FromRgb(0, 255, 0);

            if (Core.Language.GetFromCombo(this.cAnotherLanguage2) != null && Core.Language.GetFromCombo(this.cAnotherLanguage2).Equals(anotherLanguage))
                color = Color.FromRgb(255, 0, 0);

            if (Core.Language.GetFromCombo(this.cAnotherLanguage3) != null && Core.Language.GetFromCombo(this.cAnotherLanguage3).Equals(anotherLanguage))
                color = Color.FromRgb(255, 255, 0);

            if (Core.Language.GetFromCombo(this.cAnotherLanguage4) != null && Core.Language.GetFromCombo(this.cAnotherLanguage4).Equals(anotherLanguage))
                color = Color.FromRgb(0, 0, 255);


            // The alpha runs 10, 10, 50 from start to end when translating from the main language
            // and 50, 10, 10 in the reverse direction. The stronger tint therefore sits at
            // opposite ends for the two directions.
            return new LinearGradientBrush(
             new GradientStopCollection
                {
                    new GradientStop(Color.FromArgb(isFrom ? (byte) 10 : (byte) 50, color.R, color.G, color.B), 0),
                    new GradientStop(Color.FromArgb(10, color.R, color.G, color.B), 0.5),
                    new GradientStop(Color.FromArgb(isFrom ? (byte) 50 : (byte) 10, color.R, color.G, color.B), 1),
                });
        }
        #endregion

        #region ShowWindow/HideWindow
        /// <summary>
        /// Zobrazi okno
        /// </summary>
        public async Task Restore()
        {
            // Shows the window, leaves the minimized state, focuses the input and selects all of
            // it, so new typing replaces the old text.
            Show();
            this.WindowState = WindowState.Normal;
            Activate();
            cInputText.Focus();
            cInputText.SelectAll();

            try
            {
                // Tokens for the active translators are preloaded on each restore; a failure shows
                // a message and rethrows.
                await translatorsManager.ForActiveAsync(t => t.PreloadToken(progressService));
            }
            catch (Exception)
            {
                MyApp.ShowMessage(Locale.ConnectionErrorTermination, MessageBoxImage.Error);
                throw;
            }
        }

        /// <summary>
        /// Je aplikace aktivni nebo skryta do tray
        /// </summary>
        public bool IsActived
        {
            get
            {
                // False when the window is minimized to the tray, and also when it is visible but
                // lacks focus.
                return this.WindowState != WindowState.Minimized && isActive;
            }
        }

        /// <summary>
        /// Klik na tray
        /// </summary>
        private async void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left click restores the window; the right button opens the Exit menu.
            if (e.Button == MouseButtons.Left)
            {
                await Restore();
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Pokud je aktualizace aplikace tak priradi aktualizacni url
        /// </summary>
        private async Task UpdateGuiOnUpdate()
        {
            try
            {
                // On success, the label is shown only when a newer version exists, and it then
                // carries red new-version text. On failure, the exception message goes into the
                // label text instead.
                NewVersionInfo newVersionInfo = await updateManager.IsNewVersionAsync();
                newsOfUpdate = newVersionInfo.News;
                this.cUpdateLabel.Visibility = newVersionInfo.IsNewVersion ? Visibility.Visible : Visibility.Collapsed;
                this.cUpdateLabel.IsEnabled = true;
                this.cUpdateLabelLink.Inlines.Clear();
                this.cUpdateLabelLink.Inlines.Add(new Run(Locale.NewVersion));
                this.cUpdateLabelLink.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }
            catch (Exception err)
            {
                this.cUpdateLabel.Text = err.Message;
            }
        }

        /// <summary>
        /// Zkopirovani textu do clipboardu
        /// </summary>
        private void cCopyButton_Click(object sender, RoutedEventArgs e)
        {
            // The button is enabled only after ProcessTranslateResult stores a main translation in
            // lastTranslate.
            Clipboard.SetText(this.lastTranslate.Translation);
            HideWindow();
        }

        /// <summary>
        /// Kliknuti na moznost automaticky se spoustet
        /// </summary>
        private void cOnStart_Changed(object sender, RoutedEventArgs e)
        {
            // Ignores the initial IsChecked assignment from the constructor.
            if(progressService.IsStarting)
                return;
            
            // The startup command is the program path plus -minimize, which the constructor
            // detects so it can start hidden.
            MyApp.RegistryStorager.Value.SetOnStartup(cOnStart.IsChecked == true, System.Environment.GetCommandLineArgs()[0] + " -minimize");
        }

        /// <summary>
        /// Zmena textu
        /// </summary>
        private void cInputText_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateUi();
        }

        private void cInputText_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape hides the window to the tray.
            if (e.Key == Key.Escape)
            {
                HideWindow();
            }
        }

        /// <summary>
        /// V textboxu zmacknuti klavesa
        /// </summary>
        private void cInputText_KeyUp(object sender, KeyEventArgs e)
        {
            // A plain Enter translates; Shift+Enter is left alone so it keeps its newline.
            if (e.Key == Key.Return && !System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) && !System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift))
            {
                // odstranim shift enter vytvoreni noveho radku
                cInputText.Text = previousTextInput;

                // Whitespace-only text does not start a translation.
                if (!string.IsNullOrWhiteSpace(cInputText.Text))
                {
                    cTranslateButton_Click(sender, e);
                }
            }

            // Updated on every key release, so it holds the text as it was before the next Enter.
            previousTextInput = cInputText.Text;
        }

        /// <summary>
        /// Zmena jazyka hlavniho
        /// </summary>
        private void cMainLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The main language goes to storage slot 1; the other combos use slots 2 to 5.
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.SetLanguage(1, ((LanguageComboItem)this.cMainLanguage.SelectedItem).Code);
            this.UpdateUi();
        }

        /// <summary>
        /// Zmena jazyka vedlejsiho 1
        /// </summary>
        private void cAnotherLanguage1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.SetLanguage(2, ((LanguageComboItem)this.cAnotherLanguage1.SelectedItem).Code);
            this.UpdateUi();
        }

        /// <summary>
        /// Zmena jazyka vedlejsiho 2
        /// </summary>
        private void cAnotherLanguage2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.SetLanguage(3, ((LanguageComboItem)this.cAnotherLanguage2.SelectedItem).Code);
        }

        /// <summary>
        /// Zmena jazyka vedlejsiho 3
        /// </summary>
        private void cAnotherLanguage3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.SetLanguage(4, ((LanguageComboItem)this.cAnotherLanguage3.SelectedItem).Code);
        }

        /// <summary>
        /// Zmena jazyka vedlejsiho 4
        /// </summary>
        private void cAnotherLanguage4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.SetLanguage(5, ((LanguageComboItem)this.cAnotherLanguage4.SelectedItem).Code);
        }

        /// <summary>
        /// Nastavi se vychozich hodnot
        /// </summary>
        private void cDefaultRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (progressService.IsStarting)
                return;

            this.UpdateUi();
        }

        #endregion

        #region Window events
        /// <summary>
        /// Aplikace ztraci focus
        /// </summary>
        private void cMainWindow_Deactivated(object sender, EventArgs e)
        {
            isActive = false;
        }

        /// <summary>
        /// Aplikace ziskava focus
        /// </summary>
        private void cMainWindow_Activated(object sender, EventArgs e)
        {
            isActive = true;
        }

        /// <summary>
        /// Rizeni zavirani aplikace
        /// </summary>
        private void cMainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only a focused, non-minimized window is minimized instead of closed. With isEnding
            // set, or with the window inactive, the close goes ahead.
            if (!isEnding && this.IsActived)
            {
                e.Cancel = true;
                this.HideWindow();
            }
        }

        /// <summary>
        /// Skrije okno okno 
        /// </summary>
        private void HideWindow()
        {
            // Minimizing triggers cMainWindow_StateChanged, which removes the taskbar entry so the
            // window lives only in the tray.
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Zobrazi hlasku o ikone v systry
        /// </summary>
        private void ShowInfoAboutTrayIcon()
        {
            // The balloon stays for 7000 ms and names the active hotkey by indexing the hotkey
            // list with the stored index.
            this.notifyIcon.ShowBalloonTip(7000, Locale.AppWasMinimized, string.Format(Locale.AppWasMinimizedInfo, GetHotKeyItems()[MyApp.AppStorage.Hotkey]), ToolTipIcon.Info);
        }
        #endregion Window events

        #region More gui events


        /// <summary>
        /// Pokud uzivatel klikne na ikonku aktualizace
        /// </summary>
        private void cUpdateLabel_Click(object sender, RoutedEventArgs e)
        {
            // Shows the release notes, the running version and a question about downloading.
            var result = MessageBox.Show(newsOfUpdate.Trim() + System.Environment.NewLine + System.Environment.NewLine +
                Locale.YourVersion + " " + MyApp.AppSettings.Version + System.Environment.NewLine + System.Environment.NewLine +
                Locale.Download, Locale.LatestNews, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                var downloadWindow = new DownloadWindow();
                var installatorPath = downloadWindow.ShowAndStartDownload(new Downloader(), Locale.DownloadingApplication, Locale.Downloading + " ...", updateManager.InstallatorUrl);

                // A null or empty path means the download produced no installer, and the app keeps
                // running.
                if (!string.IsNullOrEmpty(installatorPath))
                {
                    MyApp.ShowMessage(Locale.Downloaded, MessageBoxImage.Information);
                    // The installer is started, and the app then exits through isEnding so that
                    // Closing does not cancel the close.
                    System.Diagnostics.Process.Start(installatorPath);

                    this.isEnding = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Kaslani s taskbarem
        /// </summary>
        private void cMainWindow_StateChanged(object sender, EventArgs e)
        {
            // A minimized window leaves the taskbar and is reachable only through the tray icon or
            // the hotkey.
            this.ShowInTaskbar = this.WindowState != WindowState.Minimized;

            if (this.WindowState == WindowState.Minimized && isFirstMinimization)
            {
                isFirstMinimization = false;
                this.ShowInfoAboutTrayIcon();
            }
        }

        private void cMainWindow_Closed(object sender, EventArgs e)
        {
            if (notifyIcon != null)
            {
                // Removes the tray icon when the window closes.
                notifyIcon.Visible = false;
            }
        }

        /// <summary>
        /// Zmena hot key kombinace
        /// </summary>
        private void cHotkey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The hotkey is registered only in the constructor, so a new choice applies after a
            // restart, which the message asks for.
            if (progressService.IsStarting)
                return;

            MyApp.AppStorage.Hotkey = cHotkey.SelectedIndex;
            MyApp.ShowMessage(Locale.RestartApplication, MessageBoxImage.Information);
        }
        #endregion

        #endregion

        private void cTranslatorEnablerGoogle_Changed(object sender, RoutedEventArgs e)
        {
            // Acts only when the checkbox differs from storage, so the constructor's initial
            // assignment does nothing here.
            if (cTranslatorEnablerGoogle.IsChecked != MyApp.AppStorage.GoogleEnabled)
            {
                MyApp.AppStorage.GoogleEnabled = cTranslatorEnablerGoogle.IsChecked == true;
                this.UpdateUi();
                if(MyApp.AppStorage.GoogleEnabled) {
                  // Index 0 is the Google entry in TranslatorsManager. Turning it on catches it up
                  // with the other translator's last request.
                  ProcessAlsoOtherTranslator(0);
                }
            }
        }

        private void cTranslatorEnablerMicrosoft_Changed(object sender, RoutedEventArgs e)
        {
            if (cTranslatorEnablerMicrosoft.IsChecked != MyApp.AppStorage.MicrosoftEnabled)
            {
                MyApp.AppStorage.MicrosoftEnabled = cTranslatorEnablerMicrosoft.IsChecked == true;
                this.UpdateUi();
                if(MyApp.AppStorage.MicrosoftEnabled) {
                  // Index 1 is the Microsoft entry in TranslatorsManager, caught up the same way.
                  ProcessAlsoOtherTranslator(1);
                }
            }
        }

        private void ProcessAlsoOtherTranslator(int index)
        {
            // Turned-off translators are skipped in TranslateRequest, so their
            // ActualTranslationRequest stays at the last request they ran. If the two requests
            // differ, the other translator's (1 - index) request is rerun for the translator at
            // index only. For example, if Microsoft is off while a word is translated and is then
            // turned on (index 1), Google's request is rerun for Microsoft alone.
            if (!translatorsManager.TranslatorsUi[0].ActualTranslationRequest.Equals(translatorsManager.TranslatorsUi[1].ActualTranslationRequest))
            {
                var lastRequest = translatorsManager.TranslatorsUi[1 - index].ActualTranslationRequest;
                this.pendingTranslation = new TranslationRequest(lastRequest.InputText, lastRequest.From, lastRequest.To, translatorsManager.TranslatorsUi[index].Translator);
                this.ProcessPendingTranslation();
            }
        }

        private void cHomePageImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(HOSTING_URL);
        }

        private void cHideAfterClipboard_Changed(object sender, RoutedEventArgs e)
        {
            // Ignores the initial assignment from the constructor.
            if(progressService.IsStarting) return;
            MyApp.AppStorage.HideAfterClipboard = cHideAfterClipboard.IsChecked == true;
        }

        private void cExitButton_Click(object sender, RoutedEventArgs e)
        {
            // The Exit button goes through isEnding so the close is not turned into a minimize.
            this.isEnding = true;
            this.Close();
        }
    }
}
