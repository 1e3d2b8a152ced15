// Stands in for the HOTween library: one file imports its namespace and uses nothing from it; a namespace is only seen from another assembly through a type in it.
namespace Holoville.HOTween
{
	class HOTween { }
}
