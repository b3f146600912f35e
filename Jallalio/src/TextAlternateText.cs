/*
 * Mutable holder for a text and its alternate text.
 */
namespace Jallalio;

public class TextAlternateText
{
    public string Text { get; set; }
    public string AlternateText { get; set; }
}
