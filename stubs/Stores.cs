// Stand-in for the store plugin's namespace: CarSelectionPanel imports it and calls nothing in it.
// C# needs a type for a namespace to exist, so it holds this empty one.
namespace Stores
{
    internal static class StoresNamespace { }
}
