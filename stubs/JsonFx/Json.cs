// Stand-in for the JsonFx library's namespace (JsonFx.Json). Not the maker's code.
// CoreData imports it and uses nothing from it. A referenced assembly only shows a namespace that
// holds a type, so it holds one unused type.
namespace JsonFx.Json
{
    class Unused
    {
    }
}
