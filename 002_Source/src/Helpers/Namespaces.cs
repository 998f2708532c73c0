// Namespaces that the pages import and that hold nothing they call.
namespace Common { }
namespace Lib.Helper { }
namespace Lib.Reflection { }
namespace DNHelper { }
