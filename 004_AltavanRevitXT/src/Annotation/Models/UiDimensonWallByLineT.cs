namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// Which lines of a wall a dimension by line refers to: its centre line, its faces, the centre of its core,
    /// or the faces of its core.
    /// </summary>
    public enum UiDimensonWallByLineT
    {
        Centerline,
        Faces,
        Core,
        CoreFaces
    }
}
