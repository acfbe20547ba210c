namespace Altavan.RevitXT
{
  /// <summary>
  ///  Global variables shared across the session.
  ///  We cannot prevent modifications completely, 
  ///  but we should make sure that we won't 
  ///  accidentally modify these global variables.
  /// </summary>
  class Session
  {
    /// <summary>
    /// Static members hold one value per loaded add-in, shared by every command in the session.
    /// </summary>
    public static bool ShownViewTemplateMessage { get; set; }

    public static string CustomToolDescription { get; set; }
    public static string CustomToolType { get; set; }

    public static bool BIMQueryInitialized { get; set; }
  }
}
