// Namespaces that some files import with a using; nothing in them is used.
namespace MTFrame.MTEvent
{
}

namespace DragableUI
{
}

namespace App
{
}
