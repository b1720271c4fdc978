// Stand-in for the host's imaging interop: PDFCtrlAdapter.cs imports these two namespaces but
// uses no type from them, so they are declared empty. Compiled into DmsNetCommon.
namespace Galtarix.Imaging.PowerPDFControl
{
}
