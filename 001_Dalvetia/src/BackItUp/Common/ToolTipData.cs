namespace BackItUp.Common
{
    /// <summary>
    /// What a tooltip shows: the id of its string resource (IDS_...).
    /// </summary>
    public class ToolTipData
    {
        /// <summary>
        /// A tooltip that shows the text of the string resource textId.
        /// </summary>
        public ToolTipData(string textId)
        {
            TextId = textId;
        }

        /// <summary>
        /// The id of the tooltip's string resource.
        /// </summary>
        public string TextId { get; private set; }
    }
}
