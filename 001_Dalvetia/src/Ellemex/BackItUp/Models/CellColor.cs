namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// The background of a row of a plan list: shaded or not, so that rows alternate.
    /// </summary>
    public enum CellColor
    {
        NoColor,
        Shader,
    }
}
