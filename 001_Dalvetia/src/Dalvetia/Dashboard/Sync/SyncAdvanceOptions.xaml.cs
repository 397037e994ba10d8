/*
 * Validates a folder name typed into shareTextBox for a sync target, keeping the last accepted
 * value in text and reverting the box to it whenever an edit breaks a rule. The constructor must
 * run first: it captures the initial text, builds the list of forbidden characters shown in
 * warnings, and trims the root path. Each TextChanged rejects names of 51 or more characters, a
 * leading space or dot and any of nine path characters, then disables Save if rootPath plus the
 * name is an existing directory. A popup explains the dot, character and existing-folder cases.
 */
using Dalvetia.Dashboard.FileExplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dalvetia.Dashboard.Sync
{
    public partial class SyncAdvanceOptions : Window
    {
        /// <summary>
        /// Border brush for normal input; ErrorForeground marks a rejected edit.
        /// </summary>
        SolidColorBrush Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#888888"));
        SolidColorBrush ErrorForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D90000"));
        /// <summary>
        /// The last accepted name; every revert writes it back, and a null value stops all
        /// validation.
        /// </summary>
        private string text;
        /// <summary>
        /// Display form of the forbidden characters, separated by spaces, built in the constructor
        /// and inserted into the warning text.
        /// </summary>
        private string warn;
        private string rootPath;
        public SyncAdvanceOptions(Object TargetsPageDataContext, string pRootPath)
        {
            InitializeComponent();
            // Minimum equal to maximum pins the window to the main window's current size.
            this.MinHeight = Application.Current.MainWindow.ActualHeight;
            this.MaxHeight = Application.Current.MainWindow.ActualHeight;
            this.MinWidth = Application.Current.MainWindow.ActualWidth;
            this.MaxWidth = Application.Current.MainWindow.ActualWidth;
            this.DataContext = TargetsPageDataContext;
            // The starting value from the XAML becomes the first accepted name.
            text = shareTextBox.Text;
            char[] strings = { '/', ' ', '\\', ' ', ':', ' ', '*', ' ', '?', ' ', '"', ' ', '<', ' ', '>', ' ', '|' };
            StringBuilder sbValues = new StringBuilder();
            foreach (var c in strings)
            {
                sbValues.Append(c);
            }
            warn = sbValues.ToString();
            // For example, a root given as D:\Share\ becomes D:\Share.
            rootPath=pRootPath.TrimEnd('\\');
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change starts from the normal state; later checks reopen the popup or redden
            // the border.
            popContent.IsOpen = false;
            TextBorderBrush.BorderBrush = Foreground;

            if (text == null)
            {
                return;
            }
            int nLength = text.Length;
            // Accepts at most 50 characters: a 51st reverts to text, and assigning Text raises
            // TextChanged again for the restored value.
            if (shareTextBox.Text.Length >= 51)
            {
                shareTextBox.Text = text;
                return;
            }

            // An emptied box is accepted as the new value, but Save stays off until a name is
            // typed.
            if (shareTextBox.Text.Length == 0)
            {
                text = shareTextBox.Text;
                SaveButton.IsEnabled = false;
                return;
            }
            if (shareTextBox.Text[0] == ' ')
            {
                // strText holds the previous accepted value, and the assignments restore it, so a
                // leading space is rejected whole.
                string strText = text;
                shareTextBox.Text = strText;
                shareTextBox.Text = text;
                text = shareTextBox.Text;
                // Only the border marks this rejection; no popup text is set.
                TextBorderBrush.BorderBrush = ErrorForeground;
                if (shareTextBox.Text.Length == 0)
                {
                    SaveButton.IsEnabled = false;
                }
                return;
            }
            //Compare the modified path and the origin path and avoid some special charactors
            if (shareTextBox.Text[0] == '.')
            {
                // A leading dot is rejected like a leading space, but with a popup naming the dot.
                string strText = text;
                shareTextBox.Text = strText;
                shareTextBox.Text = text;
                text = shareTextBox.Text;
                this.popContent.IsOpen = true;
                warnstring.Text = string.Format(Utilities.UtilityFunctions.LoadString("IDS_INVALID_START_CHARACTERS"), ".");
                TextBorderBrush.BorderBrush = ErrorForeground;
                if (shareTextBox.Text.Length == 0)
                {
                    SaveButton.IsEnabled = false;
                }
                return;
            }
            // Growing edit that keeps the previous accepted text whole: locate it inside the new
            // value and inspect every character of the new value. For example, if "ab" becomes
            // "abc", the index is 0 and 'c' is among the inspected characters.
            if (nLength < shareTextBox.Text.Length && shareTextBox.Text.Contains(text))
            {
                var index = shareTextBox.Text.IndexOf(text);
                if (index >= 0)
                {
                    shareTextBox.Text.Remove(index, text.Length);
                    // Matches the same nine characters listed in warn; on a hit the old value is
                    // restored.
                    if (shareTextBox.Text.IndexOfAny(new[] { '/', '*', '?', '"', '<', '>', '|', '\\', ':' }) >= 0)
                    {
                        shareTextBox.Text = text;
                        // The caret is placed at the end of the restored name so typing continues
                        // there.
                        shareTextBox.SelectionStart = text.Length;
                        this.popContent.IsOpen = true;
                        text = shareTextBox.Text;
                        warnstring.Text = string.Format(Utilities.UtilityFunctions.LoadString("IDS_WARN_AVOID_STRING"), warn);
                        TextBorderBrush.BorderBrush = ErrorForeground;
                        if (shareTextBox.Text.Length == 0)
                        {
                            SaveButton.IsEnabled = false;
                        }
                        return;
                    }
                    // No forbidden character: the longer value becomes the accepted one and Save
                    // is enabled.
                    text = shareTextBox.Text;
                    TextBorderBrush.BorderBrush = Foreground;
                    this.SaveButton.IsEnabled = true;
                    popContent.IsOpen = false;

                }
                else
                {
                    this.SaveButton.IsEnabled = true;
                    text = shareTextBox.Text;
                    return;
                }
            }
            else
            {
                // Deletion, same-length replacement or an insertion that splits the old text, for
                // example a paste. Scans every character, and any forbidden one reverts to the last
                // accepted value.
                foreach (var ch in shareTextBox.Text)
                {
                    if (ch.Equals('/') || ch.Equals('*') || ch.Equals('?') || ch.Equals('"') || ch.Equals('<') || ch.Equals('>') || ch.Equals('|') || ch.Equals('\\') || ch.Equals(':'))
                    {
                        shareTextBox.Text = text;
                        TextBorderBrush.BorderBrush = ErrorForeground;
                        warnstring.Text = string.Format(Utilities.UtilityFunctions.LoadString("IDS_WARN_AVOID_STRING"), warn);
                        this.popContent.IsOpen = true;
                    }
                }
                // After a revert, text is reassigned from the restored box; otherwise the edited
                // value is accepted. Save is enabled either way, since the box is non-empty here.
                text = shareTextBox.Text;
                this.SaveButton.IsEnabled = true;
            }
            // The name is appended to rootPath, which has had its trailing backslash trimmed. A
            // backslash separator is inserted between rootPath and the name.
            if (!string.IsNullOrEmpty(rootPath))
            {
                // For example, root D:\Share and name Docs give D:\Share\Docs. The check runs
                // after the name itself was accepted, so an existing folder disables Save without
                // reverting the text.
                string newPath = rootPath + "\\" + shareTextBox.Text;
                //check whether the directory already exists
                if (System.IO.Directory.Exists(newPath))
                {
                    this.popContent.IsOpen = true;
                    warnstring.Text = string.Format(Utilities.UtilityFunctions.LoadString("IDS_EXISTED_COPY_PLANNAME"));
                    this.SaveButton.IsEnabled = false;
                }
            }
        }
    }
}
