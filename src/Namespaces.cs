// Namespaces that the files import but that hold no type of their own.

namespace SelroLor { }
namespace JalviNor.ApplicationContainer { }
namespace JalviNor.Command { }
namespace JalviNor.Commands { }
namespace JalviNor.Devices { }
namespace JalviNor.ErrorMessage { }
namespace JalviNor.Forms.Service { }
namespace JalviNor.Framework.CStructures { }
namespace JalviNor.Framework.DebugLogger { }
namespace JalviNor.Framework.Encryption.Cryptography { }
namespace JalviNor.Utils.Marshalling { }
namespace JalviNor.Utils.Network { }
namespace JalviNor.Utils.RegistryWatcher { }
namespace JalviNor.Utils.RequestProcessing { }
namespace DorvoTia.Framework.Commands { }
