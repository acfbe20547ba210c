namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// What of a wall a dimension by line measures to: its location line, its core lines, the faces of its core
    /// (types of more than six layers without their outermost layers) or its faces.
    /// </summary>
    internal enum UiDimensonWallByLineT
    {
        Centerline,
        Core,
        CoreFaces,
        Faces
    }
}
