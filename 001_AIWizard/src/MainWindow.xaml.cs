/*
 * Runs a localized, timer-paced questionnaire window: two intro pages, five questions each
 * followed by a reply panel, then an end page that closes the window. Each page is shown by a
 * Show_* method and hidden by its ResetUI_* partner. Navigation goes through the rbtn_q1–rbtn_q5
 * buttons, whose Checked handlers call GoToQuestion, so code changes page by checking a button.
 * Picking an answer stores its 1-based number in Answers, shows the reply and starts _timer, and
 * _timer_Tick advances from whichever page is visible. Without a battery, questions 2 and 3 are
 * skipped.
 */
using AI_Wizard.Images;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace AI_Wizard
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by the UserName and UserPic setters so bindings on the window refresh;
        /// IsBatteryInstalled does not raise it.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // Get Current UI Language info
        public static string GetCurrentUILanguageResourceName()
        {
            // Picks the dictionary name from the first part of the UI culture name: "fr-FR" gives
            // "Resource_fr", while English or any unlisted language such as "sv-SE" keeps
            // "Resource_en-US". Chinese is decided by the second part: "zh-TW" or "zh-Hant-TW"
            // gives "Resource_zh-TW", and "zh-CN" or "zh-Hans-HK" gives "Resource_zh-CN".
            string[] currentCIDSeparated = System.Globalization.CultureInfo.CurrentUICulture.Name.Split('-');
            string languageResourceName = "Resource_en-US";

            if ("zh" != currentCIDSeparated[0])
            {
                switch (currentCIDSeparated[0])
                {
                    case "de": case "es": case "fr": case "it": case "ja": case "ko": case "nl": case "pl": case "pt": case "ru":
                        languageResourceName = "Resource_" + currentCIDSeparated[0];
                        break;
                    case "en":
                        break;
                    default:
                        break;
                }

                return languageResourceName;
            }


            if (currentCIDSeparated[1] == "TW" || currentCIDSeparated[1] == "Hant" || currentCIDSeparated[1] == "HK" || currentCIDSeparated[1] == "MO" || currentCIDSeparated[1] == "CHT")
            {
                languageResourceName = "Resource_zh-TW";
            }
            else
            {
                languageResourceName = "Resource_zh-CN";
            }
            return languageResourceName;
        }

        // Change language temple method
        private void ChangeToSelectedLanguage(string LanguageResourceName)
        {
            // Merges the chosen language dictionary into the application resources, which every
            // FindResource call in this window reads. When this assembly is the entry assembly, a
            // relative path is enough; otherwise the component path names this assembly so the
            // XAML is found inside it. The dictionary is added only if its Source differs from the
            // last merged one, so a second window with the same language does not stack a copy.
            // Any exception, including an empty MergedDictionaries list, leaves the resources
            // unchanged.
            System.Windows.ResourceDictionary dictionary = new System.Windows.ResourceDictionary();
            try 
            {
                if (EntryAssembly.GetName().Name.Equals(ExecutingAssembly.GetName().Name))
                        dictionary.Source = new Uri("Language/" + LanguageResourceName + ".xaml", UriKind.Relative);
                    else
                        dictionary.Source = new Uri("/\"" + ExecutingAssembly.GetName().Name + "\";component/Language/" + LanguageResourceName + ".xaml", UriKind.Relative);

                System.Windows.ResourceDictionary oldDictionary = System.Windows.Application.Current.Resources.MergedDictionaries[System.Windows.Application.Current.Resources.MergedDictionaries.Count - 1];
                if (oldDictionary.Source != dictionary.Source)
                    System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }
            catch (System.Exception ex) { }
        }

        /// <summary>
        /// These assemblies are captured when the window is created. ExecutingAssembly names the
        /// component in the pack URIs for the language files and the fallback picture.
        /// </summary>
        private System.Reflection.Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
        private System.Reflection.Assembly EntryAssembly = System.Reflection.Assembly.GetEntryAssembly();
        private System.Reflection.Assembly ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        /// <summary>
        /// One slot per answer, 0 while unanswered, otherwise the 1-based option picked: [0] Q1,
        /// [1] Q2, [2] Q3 yes (1) or no (2), [3] the Q3 follow-up result, [4] Q4, [5] Q5. The
        /// 1-based values match SetOtherAnswerOptions, which subtracts 1.
        /// </summary>
        public List<int> Answers = new List<int> { 0, 0, 0, 0, 0, 0 };
        public string UserName { get { return _username; } set { _username = value; OnPropertyChanged("UserName"); } }
        public BitmapImage UserPic { get => _userPic; set { _userPic = value; OnPropertyChanged("UserPic"); } }
        public bool IsBatteryInstalled { get { return _isBatteryInstalled; } set { _isBatteryInstalled = value; } }

        private string _username = "Sample User";
        /// <summary>
        /// Placeholder picture, used until Init replaces it with GetAccountPicture's result.
        /// </summary>
        private BitmapImage _userPic = new BitmapImage(new Uri("pack://application:,,,/\"AI Wizard\";component/Images/user.png"));
        private bool _isBatteryInstalled = true;

        /// <summary>
        /// Milliseconds a reply page waits before moving on; the intro pages use
        /// PauseTimeInterval_Intro until the second intro page ends.
        /// </summary>
        int PauseTimeInterval = 3000;

        int PauseTimeInterval_Intro = 5000;

        /// <summary>
        /// One shared timer paces the intro, reply and end pages. Each Show_* that starts it relies
        /// on _timer_Tick to stop it again.
        /// </summary>
        DispatcherTimer _timer = new DispatcherTimer();


        /// <summary>
        /// Lets a caller set IsBatteryInstalled before Init runs. The language dictionary is merged
        /// before InitializeComponent so that resource lookups made while the XAML loads find the
        /// strings.
        /// </summary>
        public MainWindow(bool isBatteryInstalled = true)
        {
            this.IsBatteryInstalled = isBatteryInstalled;

            ChangeToSelectedLanguage(GetCurrentUILanguageResourceName());
            InitializeComponent();
            Init();
        }

        public MainWindow()
        {
            // Same order as the other constructor. IsBatteryInstalled keeps its default of true
            // until the caller sets it, which App does before Show.
            ChangeToSelectedLanguage(GetCurrentUILanguageResourceName());
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Sizes the window, fills the user name and picture bound in the XAML, and sets the timer
        /// to the 5-second intro pace. The timer is first started by Show_Intro from the Loaded
        /// handler.
        /// </summary>
        private void Init()
        {
            SizeChange();
            // Recomputes the size whenever the user changes system settings such as display
            // scaling, until the window closes (the event is static and would keep the window).
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            this.Closed += (s, e) => Microsoft.Win32.SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;

            GetUserName();

            UserPic = GetAccountPicture();

            _timer.Interval = TimeSpan.FromMilliseconds(PauseTimeInterval_Intro);
            // Subscribed once here; the click handlers below also call _timer_Tick directly.
            _timer.Tick += new EventHandler(_timer_Tick);
        }

        /// <summary>
        /// Advances one step from whichever page is visible, so it serves both as the timer handler
        /// and for clicks that call it with null arguments. The timer is stopped first, so a click
        /// and a pending tick cannot both advance; the Show_* methods reached from here restart it
        /// when their page waits again. The checks rely on ResetUI_* hiding every page but the
        /// current one.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();

            if (grid_intro_1.Visibility == Visibility.Visible)
                Show_Intro(2);
            else if (grid_intro_2.Visibility == Visibility.Visible)
            {
                // Leaving the intro means later pages wait PauseTimeInterval (3 s) instead of 5 s.
                // Checking rbtn_q1 runs Rbtn_q1_Checked, which calls GoToQuestion(1, 0); its
                // default case hides everything still shown.
                ResetUI_Intro();
                _timer.Interval = TimeSpan.FromMilliseconds(PauseTimeInterval);
                rbtn_q1.IsChecked = true;
            }
            else if (grid_question1.Visibility == Visibility.Visible)
            {
                // Without a battery, question 1 leads straight to question 4.
                if (this.IsBatteryInstalled)
                    rbtn_q2.IsChecked = true;
                else
                    rbtn_q4.IsChecked = true;
            }
            else if (grid_question2.Visibility == Visibility.Visible)
                rbtn_q3.IsChecked = true;
            else if (sv_question3.Visibility == Visibility.Visible)
                rbtn_q4.IsChecked = true;
            else if (sv_question4.Visibility == Visibility.Visible)
                rbtn_q5.IsChecked = true;
            else if (grid_question5.Visibility == Visibility.Visible)
            {
                // From question 5 the end page is shown and the timer restarted; the next tick
                // finds grid_End visible and closes the window.
                ResetUI_Q5();
                Show_End();
            }
            else if (grid_End.Visibility == Visibility.Visible)
                this.Close();

        }

        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            SizeChange();
        }

        /// <summary>
        /// Keeps the window the same share of the screen that 1395 x 770 takes on a 1920 x 1080
        /// display, whatever the scaling. For a DPI-aware process, Bounds is in pixels and
        /// SystemParameters in device-independent units, so their ratio is the scale and the width
        /// reduces to 1395 x DIP width / 1920. At 1366 x 768 and 100 %, the width is 1395 x 1366 /
        /// 1920 ≈ 992.5 and the height 770 x 768 / 1080 ≈ 547.6. At 3840 x 2160 and 200 %, the
        /// width is 1395 x 3840 / 1920 / 2 = 1395 units.
        /// </summary>
        private void SizeChange()
        {
            double screen_width = (double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double screen_height = (double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            double screen_width_current = SystemParameters.PrimaryScreenWidth;
            double screen_height_current = SystemParameters.PrimaryScreenHeight;

            double screen_width_rate = screen_width / screen_width_current;
            double screen_height_rate = screen_height / screen_height_current;

            this.Width = (1395.0d * (screen_width / 1920.0d)) / screen_width_rate;
            this.Height = (770.0d * (screen_height / 1080.0d)) / screen_height_rate;
        }

        /// <summary>
        /// On failure UserName keeps its default "Sample User". The setter raises PropertyChanged
        /// so bound text updates.
        /// </summary>
        private void GetUserName()
        {
            try
            {
                UserName = System.Environment.UserName;

            }
            catch (System.Exception ec) { }
       }

        /// <summary>
        /// Returns the newest file, by last write time, in the roaming AppData folder
        /// Microsoft\Windows\AccountPictures, loaded through AccountPicRetriever.GetBitmapImage448.
        /// Files whose extension contains "ini", such as desktop.ini, are dropped first. A missing
        /// folder, a folder with no remaining files, or any exception falls back to the user.png
        /// image packed in this assembly.
        /// </summary>
        private BitmapImage GetAccountPicture()
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft\\Windows\\AccountPictures");

                string accountPicName = "";

                if (Directory.Exists(path))
                {

                    List<FileInfo> files = new DirectoryInfo(path).GetFiles().OrderByDescending(f => f.LastWriteTime).ToList();

                    if (files != null && files.Count > 0)
                    {
                        files.RemoveAll(x => x.Extension.Contains("ini"));

                        if (files.Count > 0)
                        {
                            accountPicName = files[0].FullName;
                        }
                    }

                    if (!String.IsNullOrEmpty(accountPicName))
                    {
                        BitmapImage bitmapImage = AccountPicRetriever.GetBitmapImage448(accountPicName);

                        return bitmapImage;
                    }
                }

                return new BitmapImage(new Uri("pack://application:,,,/\"" + ExecutingAssembly.GetName().Name + "\";component/Images/user.png"));
            }
            catch (System.Exception ec) { }

            return new BitmapImage(new Uri("pack://application:,,,/\"" + ExecutingAssembly.GetName().Name + "\";component/Images/user.png"));
        }


        private void AiWizardMainWindow_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 0 before any question page, then the page number 1–5 last passed to GoToQuestion. The
        /// previous, skip and skip-all buttons read it, and it is passed back to GoToQuestion as
        /// the page to hide.
        /// </summary>
        private int m_iCurrentQuestionIndex;
        List<System.Windows.Controls.RadioButton> List_A1;
        List<System.Windows.Controls.RadioButton> List_A2;
        List<System.Windows.Controls.RadioButton> List_A3;
        List<System.Windows.Controls.RadioButton> List_A3_1;
        List<System.Windows.Controls.RadioButton> List_A3_1_1;
        List<System.Windows.Controls.RadioButton> List_A4;
        List<System.Windows.Controls.RadioButton> List_A5;

        /// <summary>
        /// The Q3 follow-up option last clicked (1–3). Options 1 and 2 write Answers[3] only once
        /// the confirm question is answered, so this holds the pick until then.
        /// </summary>
        int A31_temp = 0;

        /// <summary>
        /// The option lists are built here, once the named controls exist, in option order so that
        /// list index = answer - 1. Rbtn_q1_Checked does nothing until IsLoaded is true.
        /// </summary>
        private void AiWizardMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            List_A1 = new List<System.Windows.Controls.RadioButton>() { rBtn_A1_Opt1, rBtn_A1_Opt2, rBtn_A1_Opt3 };
            List_A2 = new List<System.Windows.Controls.RadioButton>() { rBtn_A2_Opt1, rBtn_A2_Opt2 };
            List_A3 = new List<System.Windows.Controls.RadioButton>() { rBtn_A3_Opt1, rBtn_A3_Opt2 };
            List_A3_1 = new List<System.Windows.Controls.RadioButton>() { rBtn_A31_Opt1, rBtn_A31_Opt2, rBtn_A31_Opt3 };
            List_A3_1_1 = new List<System.Windows.Controls.RadioButton>() { rBtn_A311_Opt1, rBtn_A311_Opt2 };
            List_A4 = new List<System.Windows.Controls.RadioButton>() { rBtn_A4_Opt1, rBtn_A4_Opt2, rBtn_A4_Opt3, rBtn_A4_Opt4, rBtn_A4_Opt5, rBtn_A4_Opt6 };
            List_A5 = new List<System.Windows.Controls.RadioButton>() { rBtn_A5_Opt1, rBtn_A5_Opt2 };

            // Every page starts hidden, so _timer_Tick's visibility checks see only intro page 1
            // once it is shown.
            HideAll();

            Show_Intro(1);

            m_iCurrentQuestionIndex = 0;

            // Without a battery, the question 2 and 3 buttons are removed from the navigation row;
            // GoToQuestion also redirects those indexes to 4.
            if (!this.IsBatteryInstalled)
            {
                rbtn_q2.Visibility = Visibility.Collapsed;
                rbtn_q3.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Hides the intro, all question pages and the end page. GoToQuestion uses it when the
        /// previous index is not 1–5, which includes leaving the intro at index 0.
        /// </summary>
        private void HideAll()
        {
            ResetUI_Intro();

            grid_questions.Visibility = Visibility.Hidden;

            ResetUI_Q1();
            ResetUI_Q2();
            ResetUI_Q3();
            ResetUI_Q4();
            ResetUI_Q5();

            ResetUI_End();
        }


        private void ResetUI_Intro()
        {
            grid_Intro.Visibility = Visibility.Hidden;
            grid_intro_1.Visibility = Visibility.Hidden;
            grid_intro_2.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        /// <summary>
        /// Shows intro page 1 or 2 and starts the timer at its current interval. Any other index
        /// shows the intro frame with neither page.
        /// </summary>
        private void Show_Intro(int pageIndex)
        {
            grid_Intro.Visibility = Visibility.Visible;

            if (pageIndex == 1)
            {
                grid_intro_1.Visibility = Visibility.Visible;
                grid_intro_2.Visibility = Visibility.Hidden;
            }
            else if (pageIndex == 2)
            {
                grid_intro_1.Visibility = Visibility.Hidden;
                grid_intro_2.Visibility = Visibility.Visible;
            }

            this.UpdateLayout();

            _timer.Start();
        }

        private void ResetUI_End()
        {
            grid_End.Visibility = Visibility.Hidden;
            grid_end_1.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        /// <summary>
        /// Ends the questionnaire from every route (last reply, skip or skip-all) and starts the
        /// timer. The next tick, or a click on grid_end_1, closes the window.
        /// </summary>
        private void Show_End()
        {
            grid_questions.Visibility = Visibility.Hidden;

            grid_End.Visibility = Visibility.Visible;
            grid_end_1.Visibility = Visibility.Visible;

            this.UpdateLayout();

            _timer.Start();
        }


        /// <summary>
        /// Sets the IsEnabled property of the answer options other than the checked one.
        /// </summary>
        private void SetOtherAnswerOptions(List<System.Windows.Controls.RadioButton> answerContainer,
                                           int checkedAnswer,
                                           bool set_IsEnabled_to)
        {
            // checkedAnswer is 1-based, so index checkedAnswer - 1 is left alone and every other
            // option gets set_IsEnabled_to. With three options and checkedAnswer 2, indexes 0 and
            // 2 change. With 0 (unanswered), no index equals -1, so all change. A value above
            // Count changes none.
            if (checkedAnswer <= answerContainer.Count)
                for (int i = 0; i < answerContainer.Count; ++i)
                    if (i != checkedAnswer - 1)
                        answerContainer[i].IsEnabled = set_IsEnabled_to;
        }


        private void ResetUI_Q1()
        {
            grid_question1.Visibility = Visibility.Hidden;
            canvas_Q1.Visibility = Visibility.Hidden;
            canvas_A1.Visibility = Visibility.Hidden;
            canvas_R1.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        /// <summary>
        /// Opens question 1 with every option selectable again and the canvases back at their
        /// original margins. The previous button is hidden because there is no earlier page.
        /// </summary>
        private void Show_Q1()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Hidden;

            grid_questions.Visibility = Visibility.Visible;

            grid_question1.Visibility = Visibility.Visible;
            canvas_Q1.Visibility = Visibility.Visible;
            canvas_A1.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A1, Answers[0], true);

            canvas_Q1.Margin = (Thickness)Application.Current.FindResource("Q1_Margin_Original");
            canvas_A1.Margin = (Thickness)Application.Current.FindResource("A1_Margin_Original");

            this.UpdateLayout();
        }

        /// <summary>
        /// Reply for question 1. It locks the other options so the pick stands and moves the
        /// question and answers up by the resource margins to make room. It also disables skip, so
        /// the timer or a click on the reply moves on after PauseTimeInterval.
        /// </summary>
        private void Show_R1()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_R1.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A1, Answers[0], false);

            canvas_Q1.Margin = (Thickness)Application.Current.FindResource("Q1_Margin_MoveUp");
            canvas_A1.Margin = (Thickness)Application.Current.FindResource("A1_Margin_MoveUp");

            this.UpdateLayout();

            _timer.Start();
        }


        private void ResetUI_Q2()
        {
            grid_question2.Visibility = Visibility.Hidden;
            canvas_Q2.Visibility = Visibility.Hidden;
            canvas_A2.Visibility = Visibility.Hidden;
            canvas_R2.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        private void Show_Q2()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Visible;

            grid_questions.Visibility = Visibility.Visible;

            grid_question2.Visibility = Visibility.Visible;
            canvas_Q2.Visibility = Visibility.Visible;
            canvas_A2.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A2, Answers[1], true);

            canvas_Q2.Margin = (Thickness)Application.Current.FindResource("Q2_Margin_Original");
            canvas_A2.Margin = (Thickness)Application.Current.FindResource("A2_Margin_Original");

            this.UpdateLayout();
        }
        private void Show_R2()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_R2.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A2, Answers[1], false);

            canvas_Q2.Margin = (Thickness)Application.Current.FindResource("Q2_Margin_MoveUp");
            canvas_A2.Margin = (Thickness)Application.Current.FindResource("A2_Margin_MoveUp");

            this.UpdateLayout();

            _timer.Start();
        }

        /// <summary>
        /// Question 3 sits in a scroll viewer. Its follow-up parts are Collapsed rather than
        /// Hidden, so they take no layout space while closed.
        /// </summary>
        private void ResetUI_Q3()
        {
            sv_question3.Visibility = Visibility.Hidden;

            canvas_Q3.Visibility = Visibility.Hidden;
            canvas_A3.Visibility = Visibility.Hidden;

            canvas_Q3_1.Visibility = Visibility.Collapsed;
            canvas_A3_1.Visibility = Visibility.Collapsed;
            canvas_Q3_1_1.Visibility = Visibility.Collapsed;
            canvas_A3_1_1.Visibility = Visibility.Collapsed;

            canvas_R3_1.Visibility = Visibility.Collapsed;

            image_shadow_q3.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        /// <summary>
        /// Shown on the first visit, or on a visit after answering no: only the yes/no question
        /// appears. GoToQuestion picks Show_Q3_All instead once Answers[2] is 1.
        /// </summary>
        private void Show_Q3()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Visible;

            grid_questions.Visibility = Visibility.Visible;

            sv_question3.Visibility = Visibility.Visible;

            canvas_Q3.Visibility = Visibility.Visible;
            canvas_A3.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A3, Answers[2], true);

            canvas_Q3.Margin = (Thickness)Application.Current.FindResource("Q3_Margin_Original");
            canvas_A3.Margin = (Thickness)Application.Current.FindResource("A3_Margin_Original");

            this.UpdateLayout();
        }

        /// <summary>
        /// After yes, the yes/no options are locked and the follow-up opens beneath them, scrolled
        /// into view. Skip is disabled while the follow-up is open.
        /// </summary>
        private void Show_Q3_1()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_Q3_1.Visibility = Visibility.Visible;
            canvas_A3_1.Visibility = Visibility.Visible;

            image_shadow_q3.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A3, Answers[2], false);
            SetOtherAnswerOptions(List_A3_1, Answers[3], true);

            canvas_Q3.Margin = (Thickness)Application.Current.FindResource("Q3_Margin_MoveUp");
            canvas_A3.Margin = (Thickness)Application.Current.FindResource("A3_Margin_MoveUp");

            sv_question3.ScrollToBottom();

            this.UpdateLayout();
        }
        /// <summary>
        /// Opens the confirm question for follow-up option 1 or 2, and only the clicked follow-up
        /// option stays enabled. SetOtherAnswerOptions(List_A3_1_1, 2, true) enables the first
        /// confirm option and leaves the second as it was. Both confirm buttons are unchecked so
        /// that either can raise Checked again when clicked.
        /// </summary>
        private void Show_Q3_1_1()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_Q3_1_1.Visibility = Visibility.Visible;
            canvas_A3_1_1.Visibility = Visibility.Visible;

            image_shadow_q3.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A3_1, A31_temp, false);
            SetOtherAnswerOptions(List_A3_1_1, 2, true);

            rBtn_A311_Opt1.IsChecked = false;
            rBtn_A311_Opt2.IsChecked = false;

            sv_question3.ScrollToBottom();

            this.UpdateLayout();
        }

        /// <summary>
        /// Revisiting question 3 after a yes shows the yes/no question and the follow-up together,
        /// with all options selectable. canvas_R3_1 is not shown here; Show_R3 shows it once a new
        /// answer is picked.
        /// </summary>
        private void Show_Q3_All()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Visible;

            grid_questions.Visibility = Visibility.Visible;

            sv_question3.Visibility = Visibility.Visible;

            canvas_Q3.Visibility = Visibility.Visible;
            canvas_A3.Visibility = Visibility.Visible;

            canvas_Q3_1.Visibility = Visibility.Visible;
            canvas_A3_1.Visibility = Visibility.Visible;

            image_shadow_q3.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A3, Answers[2], true);
            SetOtherAnswerOptions(List_A3_1, Answers[3], true);

            canvas_Q3.Margin = (Thickness)Application.Current.FindResource("Q3_Margin_MoveUp");
            canvas_A3.Margin = (Thickness)Application.Current.FindResource("A3_Margin_MoveUp");

            // When Answers[3] and A31_temp are both 3, follow-up option 3 was picked directly and
            // the confirm question was skipped. The confirm therefore stays collapsed and the
            // reply sits higher.
            if (Answers[3] == 3 && A31_temp == 3)
            {
                canvas_Q3_1_1.Visibility = Visibility.Collapsed;
                canvas_A3_1_1.Visibility = Visibility.Collapsed;

                canvas_R3_1.Margin = (Thickness)Application.Current.FindResource("R3_Margin_MoveUp");
            }
            else
            {
                canvas_Q3_1_1.Visibility = Visibility.Visible;
                canvas_A3_1_1.Visibility = Visibility.Visible;

                canvas_R3_1.Margin = (Thickness)Application.Current.FindResource("R3_Margin_Original");

                SetOtherAnswerOptions(List_A3_1_1, 2, true);
                // When Answers[3] is 3 because the second confirm option was picked, the
                // SetOtherAnswerOptions call above skipped index 2 of List_A3_1, so follow-up
                // option 3 is enabled here.
                rBtn_A31_Opt3.IsEnabled = true;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Shows the Q3 reply and starts the timer. ConfirmQuestionDisplayed is true when the reply
        /// follows the confirm question, which stays visible above it. It is false for follow-up
        /// option 3: the confirm parts are collapsed and the reply moves up. The follow-up options
        /// other than Answers[3] are locked.
        /// </summary>
        private void Show_R3(bool ConfirmQuestionDisplayed = true)
        {
            SetOtherAnswerOptions(List_A3_1, Answers[3], false);

            if (ConfirmQuestionDisplayed)
                canvas_R3_1.Margin = (Thickness)Application.Current.FindResource("R3_Margin_Original");
            else
            {
                canvas_Q3_1_1.Visibility = Visibility.Collapsed;
                canvas_A3_1_1.Visibility = Visibility.Collapsed;


                canvas_R3_1.Margin = (Thickness)Application.Current.FindResource("R3_Margin_MoveUp");
            }

            canvas_R3_1.Visibility = Visibility.Visible;

            sv_question3.ScrollToBottom();

            this.UpdateLayout();

            _timer.Start();
        }


        /// <summary>
        /// The Q4 reply is Collapsed, not Hidden, so it takes no space in the scroll viewer until
        /// Show_R4 runs.
        /// </summary>
        private void ResetUI_Q4()
        {
            sv_question4.Visibility = Visibility.Hidden;

            canvas_Q4.Visibility = Visibility.Hidden;
            canvas_A4.Visibility = Visibility.Hidden;
            canvas_R4.Visibility = Visibility.Collapsed;

            image_shadow_q4.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        private void Show_Q4()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Visible;

            grid_questions.Visibility = Visibility.Visible;

            sv_question4.Visibility = Visibility.Visible;

            canvas_Q4.Visibility = Visibility.Visible;
            canvas_A4.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A4, Answers[4], true);

            canvas_Q4.Margin = (Thickness)Application.Current.FindResource("Q4_Margin_Original");
            canvas_A4.Margin = (Thickness)Application.Current.FindResource("A4_Margin_Original");

            this.UpdateLayout();
        }
        /// <summary>
        /// Works like the other replies, except the reply sits inside the scroll viewer, which is
        /// scrolled down to it, and the shadow image is shown.
        /// </summary>
        private void Show_R4()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_R4.Visibility = Visibility.Visible;

            image_shadow_q4.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A4, Answers[4], false);

            canvas_Q4.Margin = (Thickness)Application.Current.FindResource("Q4_Margin_MoveUp");
            canvas_A4.Margin = (Thickness)Application.Current.FindResource("A4_Margin_MoveUp");

            sv_question4.ScrollToBottom();

            this.UpdateLayout();

            _timer.Start();
        }

        private void ResetUI_Q5()
        {
            grid_question5.Visibility = Visibility.Hidden;
            canvas_Q5.Visibility = Visibility.Hidden;
            canvas_A5.Visibility = Visibility.Hidden;
            canvas_R5.Visibility = Visibility.Hidden;

            this.UpdateLayout();
        }

        private void Show_Q5()
        {
            btn_skipQuestion.IsEnabled = true;
            btn_preQuestion.Visibility = Visibility.Visible;

            grid_questions.Visibility = Visibility.Visible;

            grid_question5.Visibility = Visibility.Visible;
            canvas_Q5.Visibility = Visibility.Visible;
            canvas_A5.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A5, Answers[5], true);

            canvas_Q5.Margin = (Thickness)Application.Current.FindResource("Q5_Margin_Original");
            canvas_A5.Margin = (Thickness)Application.Current.FindResource("A5_Margin_Original");

            this.UpdateLayout();
        }

        private void Show_R5()
        {
            btn_skipQuestion.IsEnabled = false;

            canvas_R5.Visibility = Visibility.Visible;

            SetOtherAnswerOptions(List_A5, Answers[5], false);

            canvas_Q5.Margin = (Thickness)Application.Current.FindResource("Q5_Margin_MoveUp");
            canvas_A5.Margin = (Thickness)Application.Current.FindResource("A5_Margin_MoveUp");

            this.UpdateLayout();

            _timer.Start();
        }

        /// <summary>
        /// Central page switch. It hides the page named by preQuestionIndex; any other value, such
        /// as 0 while the intro is up, hides everything. It then applies the no-battery redirect,
        /// records the new index and shows the page. An index outside 1–5 leaves no question shown.
        /// </summary>
        private void GoToQuestion(int goToIndex, int preQuestionIndex)
        {
            // A reply's pending tick would otherwise advance from the page shown now.
            _timer.Stop();

            int questionIndex = preQuestionIndex;

            switch (questionIndex)
            {
                case 1:
                    ResetUI_Q1();
                    break;
                case 2:
                    ResetUI_Q2();
                    break;
                case 3:
                    ResetUI_Q3();
                    break;
                case 4:
                    ResetUI_Q4();
                    break;
                case 5:
                    ResetUI_Q5();
                    break;
                default:
                    HideAll();
                    break;
            }

            // Without a battery, 2 or 3 becomes 4, so a jump aimed at those pages lands on
            // question 4.
            if (!IsBatteryInstalled)
            {
                if (goToIndex == 2 || goToIndex == 3)
                    goToIndex = 4;
            }

            m_iCurrentQuestionIndex = goToIndex;

            switch (goToIndex)
            {
                case 1:
                    Show_Q1();
                    break;
                case 2:
                    Show_Q2();
                    break;
                case 3:
                    // Answers[2] is 1 after a yes, so on a return visit the follow-up is shown
                    // together with the question.
                    if(Answers[2] == 1)
                        Show_Q3_All();
                    else
                        Show_Q3();
                    break;
                case 4:
                    Show_Q4();
                    break;
                case 5:
                    Show_Q5();
                    break;
            }
        }


        /// <summary>
        /// Clicking an intro, reply or end panel advances now instead of after the wait.
        /// _timer_Tick stops the pending tick first, so the page moves only once.
        /// </summary>
        private void Grid_intro_1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Grid_intro_2_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Grid_end_1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Canvas_R1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Canvas_R2_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Canvas_R3_1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Canvas_R4_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }

        private void Canvas_R5_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _timer_Tick(_timer, null);
        }



        /// <summary>
        /// Jumps to question 5 through its navigation button, so GoToQuestion hides the current
        /// page first.
        /// </summary>
        private void Btn_lastQuestion_Click(object sender, RoutedEventArgs e)
        {
            rbtn_q5.IsChecked = true;
        }

        /// <summary>
        /// Steps back by checking the previous page's button; without a battery, question 4 goes
        /// back to question 1. Question 1 and index 0 have no case here.
        /// </summary>
        private void Btn_preQuestion_Click(object sender, RoutedEventArgs e)
        {
            switch (m_iCurrentQuestionIndex)
            {
                case 2:
                    rbtn_q1.IsChecked = true;
                    break;
                case 3:
                    rbtn_q2.IsChecked = true;
                    break;
                case 4:
                    if (this.IsBatteryInstalled)
                        rbtn_q3.IsChecked = true;
                    else
                        rbtn_q1.IsChecked = true;
                    break;
                case 5:
                    rbtn_q4.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves forward the same way the timer does from a reply. From question 5 it shows the end
        /// page directly, since no button follows. Skip is disabled while a reply is on screen.
        /// </summary>
        private void Btn_skipQuestion_Click(object sender, RoutedEventArgs e)
        {
            switch (m_iCurrentQuestionIndex)
            {
                case 1:
                    if (this.IsBatteryInstalled)
                        rbtn_q2.IsChecked = true;
                    else
                        rbtn_q4.IsChecked = true;
                    break;
                case 2:
                    rbtn_q3.IsChecked = true;
                    break;
                case 3:
                    rbtn_q4.IsChecked = true;
                    break;
                case 4:
                    rbtn_q5.IsChecked = true;
                    break;
                case 5:
                    ResetUI_Q5();
                    Show_End();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Hides the current question page and shows the end page; with index 0 nothing is hidden
        /// first.
        /// </summary>
        private void Btn_skipAllQuestion_Click(object sender, RoutedEventArgs e)
        {
            switch (m_iCurrentQuestionIndex)
            {
                case 1:
                    ResetUI_Q1();
                    break;
                case 2:
                    ResetUI_Q2();
                    break;
                case 3:
                    ResetUI_Q3();
                    break;
                case 4:
                    ResetUI_Q4();
                    break;
                case 5:
                    ResetUI_Q5();
                    break;
            }

            Show_End();
        }

        /// <summary>
        /// The guard ignores any Checked raised before the window has loaded, when the option lists
        /// are still null.
        /// </summary>
        private void Rbtn_q1_Checked(object sender, RoutedEventArgs e)
        {
            if(this.IsLoaded)
                GoToQuestion(1, m_iCurrentQuestionIndex);
        }

        /// <summary>
        /// Each question button's handler passes the current index so that GoToQuestion can hide
        /// that page first.
        /// </summary>
        private void Rbtn_q2_Checked(object sender, RoutedEventArgs e)
        {
            GoToQuestion(2, m_iCurrentQuestionIndex);
        }
        private void Rbtn_q3_Checked(object sender, RoutedEventArgs e)
        {
            GoToQuestion(3, m_iCurrentQuestionIndex);
        }
        private void Rbtn_q4_Checked(object sender, RoutedEventArgs e)
        {
            GoToQuestion(4, m_iCurrentQuestionIndex);
        }
        private void Rbtn_q5_Checked(object sender, RoutedEventArgs e)
        {
            GoToQuestion(5, m_iCurrentQuestionIndex);
        }

        /// <summary>
        /// Each answer handler stores its 1-based option number, loads the localized reply text
        /// from the merged resources, and shows the reply, which starts the timer.
        /// </summary>
        private void RBtn_A1_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            Answers[0] = 1;
            tblk_R1.Text = (string)Application.Current.FindResource("R1_Opt_1");

            Show_R1();
        }
        private void RBtn_A1_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[0] = 2;
            tblk_R1.Text = (string)Application.Current.FindResource("R1_Opt_2");

            Show_R1();
        }
        private void RBtn_A1_Opt3_Checked(object sender, RoutedEventArgs e)
        {
            Answers[0] = 3;
            tblk_R1.Text = (string)Application.Current.FindResource("R1_Opt_3");

            Show_R1();
        }

        private void RBtn_A2_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            Answers[1] = 1;
            tblk_R2.Text = (string)Application.Current.FindResource("R2_Opt_1");

            Show_R2();
        }
        private void RBtn_A2_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[1] = 2;
            tblk_R2.Text = (string)Application.Current.FindResource("R2_Opt_2");

            Show_R2();
        }

        /// <summary>
        /// Yes keeps the page open and adds the follow-up; no reply text is set for this answer.
        /// </summary>
        private void RBtn_A3_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            Answers[2] = 1;

            Show_Q3_1();
        }
        /// <summary>
        /// No skips the follow-up and any reply, and goes straight to question 4 by checking its
        /// button.
        /// </summary>
        private void RBtn_A3_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[2] = 2;

            rbtn_q4.IsChecked = true;
        }

        /// <summary>
        /// Options 1 and 2 only note the pick and show the confirm question with matching text.
        /// Answers[3] is written when the confirm question is answered.
        /// </summary>
        private void RBtn_A31_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            A31_temp = 1;
            tblk_Q3_1_1.Text = (string)Application.Current.FindResource("Q3_1_1");

            Show_Q3_1_1();
        }
        private void RBtn_A31_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            A31_temp = 2;
            tblk_Q3_1_1.Text = (string)Application.Current.FindResource("Q3_1_2");

            Show_Q3_1_1();
        }
        /// <summary>
        /// Option 3 needs no confirmation: it records 3 at once and shows the reply with the
        /// confirm parts collapsed.
        /// </summary>
        private void RBtn_A31_Opt3_Checked(object sender, RoutedEventArgs e)
        {
            A31_temp = 3;
            Answers[3] = 3;
            tblk_R3.Text = (string)Application.Current.FindResource("R3_1_Opt_3");

            Show_R3(false);
        }

        /// <summary>
        /// Confirming turns the noted follow-up pick into the answer: an A31_temp of 1 stores 1,
        /// and 2 stores 2. Any other A31_temp leaves Answers[3] and the reply text unchanged, but
        /// the reply is still shown.
        /// </summary>
        private void RBtn_A311_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            if (A31_temp == 1)
            {
                Answers[3] = 1;
                tblk_R3.Text = (string)Application.Current.FindResource("R3_1_Opt_1");
            }
            else if (A31_temp == 2)
            {
                Answers[3] = 2;
                tblk_R3.Text = (string)Application.Current.FindResource("R3_1_Opt_2");
            }
            Show_R3();
        }
        /// <summary>
        /// Declining the confirm question stores 3 and shows the same reply as follow-up option 3.
        /// </summary>
        private void RBtn_A311_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[3] = 3;
            tblk_R3.Text = (string)Application.Current.FindResource("R3_1_Opt_3");

            Show_R3();
        }


        /// <summary>
        /// Question 4 has six options, each mapped to its own reply text, R4_Opt_1 to R4_Opt_6.
        /// </summary>
        private void RBtn_A4_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 1;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_1");

            Show_R4();
        }
        private void RBtn_A4_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 2;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_2");

            Show_R4();
        }
        private void RBtn_A4_Opt3_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 3;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_3");

            Show_R4();
        }

        private void RBtn_A4_Opt4_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 4;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_4");

            Show_R4();
        }
        private void RBtn_A4_Opt5_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 5;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_5");

            Show_R4();
        }
        private void RBtn_A4_Opt6_Checked(object sender, RoutedEventArgs e)
        {
            Answers[4] = 6;
            tblk_R4.Text = (string)Application.Current.FindResource("R4_Opt_6");

            Show_R4();
        }

        /// <summary>
        /// Question 5's reply starts the timer, and the next tick shows the end page.
        /// </summary>
        private void RBtn_A5_Opt1_Checked(object sender, RoutedEventArgs e)
        {
            Answers[5] = 1;
            tblk_R5.Text = (string)Application.Current.FindResource("R5_Opt_1");

            Show_R5();
        }
        private void RBtn_A5_Opt2_Checked(object sender, RoutedEventArgs e)
        {
            Answers[5] = 2;
            tblk_R5.Text = (string)Application.Current.FindResource("R5_Opt_2");

            Show_R5();
        }
    }
}
