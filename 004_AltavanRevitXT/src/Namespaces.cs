// Namespaces that files in the build import although nothing of them is in the build yet (their files come
// with later parts, or nothing of them is used). Declaring them lets those using directives stand.
namespace Altavan.RevitXT.Loader.Template { }
namespace Altavan.RevitXT.WPF.Template { }
namespace Altavan.RevitXT.Data { }
namespace Altavan.RevitXT.Coordinates { }
namespace Altavan.RevitXT.Family { }
namespace Altavan.RevitXT.Geometry { }
namespace Altavan.RevitXT.Library.DebugMessages { }
namespace Altavan.Library.Guards { }
namespace Altavan.Library.Integrity { }
namespace Altavan.Library.Data { }
namespace Kobi.Licensing.Check.CheckNotAuthLExceptions { }
namespace Kobi.Licensing.Check.CheckNotPassengerLExceptions { }
namespace Autodesk.Revit.DB.Plumbing { }
namespace Autodesk.Revit.DB.ExtensibleStorage { }
namespace Altavan.Library.Utilities { }
namespace Altavan.RevitXT.Library.Properties { }
