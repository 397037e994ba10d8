namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    /// <summary>
    /// Defines the area of the face in an image as a rectangle 
    /// </summary>
    public class Rectangle
    {
        /// <summary>
        /// Gets and sets the rectangle's top property
        /// </summary>
        public double Top { get; set; }
        /// <summary>
        /// Gets and sets the rectangle's left property
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// Gets and sets the rectangle's width property
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Gets and sets the rectangle's height property
        /// </summary>
        public double Height { get; set; }
    }
}
