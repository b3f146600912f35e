/*
 * A result wrapper holding an optional payload and an optional message.
 */
namespace Jallalio
{
	public class Response<T>
	{
		public T? Data { get; set; }
		public string? Message { get; set; }
	}
}
