using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Utilities.Log;


namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// Interaction logic for DetectSyncDevice.xaml
    /// </summary>
    public partial class DetectSyncDevice : UserControl
    {
        #region Constructor
        public DetectSyncDevice()
        {
            InitializeComponent();
            this.DataContext = new DetectedSyncDeviceViewModel(this);
            // Runs after InitializeComponent so that tbDesc exists.
            setDesc();
        }
        #endregion ConstructorEnd


        /// <summary>
        /// display message bolded on a textblock
        /// </summary>
        private void setDesc()
        {
            try
            {
                // get the string id from resources
                string stringid = "IDS_TO_BEGIN_SYNC_FILES";
                // A missing or non-string resource leaves the description empty with no tooltip.
                string content = ((Application)Ellemex.Framework.Wpf.EllemexApplication.Current).TryFindResource(stringid) as string;

                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                // remove the (b)( /b) and get a short version to be used for tooltip 
                string tip = content.Replace("(b)", "").Replace("(/b)", "");

                // set the tooltip
                tbDesc.ToolTip = tip;

                // find the starting position of (b)
                int index = content.IndexOf("(b)");

                // Splits "a(b)B(/b)c" into "a", bold "B", "c"; the marker lengths 3 and 4 are
                // skipped by the Substring calls.
                while (index != -1)
                {
                    // get the first part of text
                    string normal = content.Substring(0, index);

                    tbDesc.Inlines.Add(normal);

                    // remove (b)
                    content = content.Substring(index + 3);

                    // find (/b)
                    index = content.IndexOf("(/b)");

                    // An unclosed "(b)" stops the loop, and the rest after it is added as plain
                    // text.
                    if (index == -1)
                        break;

                    // get the text between (b) and (/b)
                    string important = content.Substring(0, index);
                    tbDesc.Inlines.Add(new Bold(new Run(important)));

                    // remove (/b)
                    content = content.Substring(index + 4);

                    index = content.IndexOf("(b)");
                }

                // add the remaining text
                tbDesc.Inlines.Add(content);
            }
            catch(Exception ex)
            {
                // Any failure is only logged, so the control still loads with a partial or empty
                // description.
                Loger.WriteLine(ex.ToString());
            }
            
        }
    }
}
