// Namespaces of the instrument's license interfaces that hold nothing this library needs.
namespace Agilent.SA.License
{
}

namespace Agilent.SA.LicenseTraceAttributes
{
}

namespace Agilent.SA.InstConfInterfaces
{
}
