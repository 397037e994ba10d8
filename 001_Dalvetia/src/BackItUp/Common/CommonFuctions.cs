#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#endregion Using Directives

namespace BackItUp.Common
{
    public static class CommonFuctions
    {
        #region Variables
        /// <summary>The last time stamp when the key is pressed</summary>
        private static int lastTimestamp = 0; // last time stamp

        /// <summary>The last key pressed</summary>
        private static string lastPressedKey = string.Empty; // save the previous pressed key
        #endregion Variables

        #region Function

        #region SelectItemOnKeyPress(ItemCollection, int, string, ref int)
        /// <summary>Selects combobox item when certain key is pressed</summary>
        public static void SelectItemOnKeyPress(ItemCollection source, int timestamp, string sKey, ref int selectedIndex)
        {
            // Zero marks "no sequence in progress", so the first key press starts a new buffer.
            if (lastTimestamp == 0)
            {
                lastTimestamp = timestamp;
                lastPressedKey = string.Empty;
            }

            // measure the time difference between last two key pressed
            // treat as one key pressed if pressing time between two keys is less than 2 sec
            double delta = (timestamp - lastTimestamp) / 1000;

            // A gap of two seconds or more resets the sequence, and this key starts a new prefix.
            if (delta >= 2)
            {
                lastPressedKey = string.Empty;
            }
            lastTimestamp = timestamp;

            string sTyping = sKey.ToString();

            // concat the key when pressing time between two keys is less than 2 sec
            lastPressedKey = (delta < 2) ? (lastPressedKey + sTyping) : sTyping;

            string content = string.Empty;

            if (source != null)
            {
                // The search starts just after the current selection and wraps around, so items
                // at or before the selection are searched last.
                int from = (selectedIndex == source.Count - 1) ? 0 : selectedIndex + 1;
                for (int n = 0; n < source.Count; n++)
                {
                    int i = (from + n) % source.Count;
                    // start searching from selected item in combobox
                    object item = source.GetItemAt(i);

                    if (item != null)
                    {
                        content = item.ToString();
                        if (!string.IsNullOrEmpty(content))
                        {
                            // Prefix match ignores case and uses the current culture, since the
                            // culture argument is null.
                            if (content.StartsWith(lastPressedKey, true, null))
                            {
                                // select combobox item here
                                selectedIndex = i;
                                // selectedIndex is left unchanged when nothing matches.
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion SelectItemOnKeyPress(ItemCollection, int, string, ref int)
        #endregion //Functions
    }
}
