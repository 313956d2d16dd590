// Namespaces that files of the three parts import but that hold no type of their own yet: each
// gets a type so that it exists in the assembly (see NamespaceDoc).
namespace jalteza.Common.Base { internal class NamespaceDoc { } }
namespace jalteza.Common.CommonMethod.Results { internal class NamespaceDoc { } }
namespace jalteza.Common.DataAccess.Common { internal class NamespaceDoc { } }
namespace jalteza.Common.DataAccess.Repositories { internal class NamespaceDoc { } }
namespace jalteza.Common.DbEntities { internal class NamespaceDoc { } }
namespace jalteza.Common.ExtensionMethods { internal class NamespaceDoc { } }
namespace jalteza.Common.ApplicationLog { internal class NamespaceDoc { } }
namespace jalteza.Common.Logging { internal class NamespaceDoc { } }
namespace jalteza.Common.Collections.Tools { internal class NamespaceDoc { } }
namespace jalteza.Common.Enums { internal class NamespaceDoc { } }
namespace jalteza.Common.Exceptions { internal class NamespaceDoc { } }
namespace jalteza.Common.Import.Extensions { internal class NamespaceDoc { } }
namespace jalteza.Common.Interop.Handles { internal class NamespaceDoc { } }
namespace jalteza.Common.Printing.Pdf { internal class NamespaceDoc { } }
namespace jalteza.Common.Text { internal class NamespaceDoc { } }
namespace jalteza.DataIssue.Common { internal class NamespaceDoc { } }
namespace jalteza.DataIssue.Engine { internal class NamespaceDoc { } }
