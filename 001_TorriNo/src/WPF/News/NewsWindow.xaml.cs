/*
 * Shows release notes in a modal window, but only when the current application version differs
 * from the stored last-seen version. Entries must be added with AddNew before the window loads,
 * because the Loaded handler renders the list once into the rich text box. It shows the
 * newest-added entry first and highlights entries newer than the last-seen version.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TorriNo.Localization;
using TorriNo.Utils;

namespace TorriNo.WPF.News
{
    /// <summary>
    /// Interaction logic for NewsWindow.xaml
    /// </summary>
    public partial class NewsWindow : BaseWindow<ApplicationWPF>
    {
        private readonly List<New> news = new List<New>();
    
        public NewsWindow()
        {
            InitializeComponent();
            Title = Translations.NewsTitle;
            cCloseButton.Content = Translations.Close;
        }

        public void ShowDialogIfNecessary()
        {
            if (MyApp.AppStorage.LastVersionOfNews == MyApp.AppSettings.Version)
            {
                Close();
            }
            else
            {
                ShowDialog();
                // The version is recorded only after the dialog closes, so the Loaded handler
                // still compares entries against the previous last-seen version.
                MyApp.AppStorage.LastVersionOfNews = MyApp.AppSettings.Version;
            }
        }

        public void AddNew(New newObject)
        {
            news.Add(newObject);
        }

        private void cCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            cTextbox.Document.Blocks.Clear();
            foreach (var n in news)
            {
                bool mark = UpdateManager.IsNewerThan(n.Version, MyApp.AppStorage.LastVersionOfNews);
                Paragraph p = new Paragraph {Margin = new Thickness(0)};
                var b = new Bold(new Run { Text = n.Date.ToShortDateString() + " - " + n.Version + "\n" })
                {
                    // Entries newer than the last-seen version are blue and the rest are black;
                    // the line items reuse this brush.
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, mark ? (byte) 255 : (byte) 0))
                };
                p.Inlines.Add(b);
                var t = new Run();
                foreach (var l in n.Lines)
                {
                    // Each line becomes its own dash item ending in a newline, so lines A and B
                    // give " - A" then " - B". A null Lines array throws here.
                    t.Text += " - " + l + "\n";
                }
                p.Inlines.Add(new Span(t) {Foreground = b.Foreground});
                if (cTextbox.Document.Blocks.FirstBlock == null)
                {
                    cTextbox.Document.Blocks.Add(p);
                }
                else
                {
                    // Inserting at the front reverses the order, so entries added as 1, 2, 3
                    // display as 3, 2, 1.
                    cTextbox.Document.Blocks.InsertBefore(cTextbox.Document.Blocks.FirstBlock, p);
                }

            }
        }
    }

    public class New
    {
        public DateTime Date;
        public string Version;
        public string[] Lines;
    }
}
