// Stand-in for StrangeIoC's command namespaces: the game imports strange.extensions.command.api/.impl but uses none of their
// types (its commands are plain classes with Execute), so each namespace only holds a marker for the using to compile.
namespace strange.extensions.command.api
{
    public static class CommandApiNamespace
    {
    }
}

namespace strange.extensions.command.impl
{
    public static class CommandImplNamespace
    {
    }
}
