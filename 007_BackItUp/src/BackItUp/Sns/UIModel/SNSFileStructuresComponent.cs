namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// A node of the tree of sites, albums and files that the dashboard shows; the services hang
    /// beneath one as their parent.
    /// </summary>
    public class SNSFileStructuresComponent
    {
    }
}
