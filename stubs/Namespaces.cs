// Stand-in for libraries and modules that the game's files import and use nothing from: the
// namespaces are declared empty so that their using directives compile.
namespace sharpPDF { }
namespace sharpPDF.Enumerators { }
namespace Common.Permanent.Data { }
namespace Enums { }
namespace Uni2DAnalytics.Model { }
namespace PDF_Logic { }
namespace Communication.Common { }
