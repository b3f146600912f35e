/*
 * Self-referencing interface that gives a type a typed Id and a string Code.
 */
using System.Runtime.CompilerServices;

namespace Jallalio
{
	public interface IId<T> where T : IId<T>
	{
		Id<T> Id {get;}

		string Code {get;}
	}
}
