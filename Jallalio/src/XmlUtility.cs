/*
 * Strips XML namespace markup from parsed documents. CleanXml parses a string, which throws
 * XmlException on bad input, then removes namespace declarations and namespaced attributes, and
 * serializes without indentation.
 */
using System.Xml.Linq;

namespace Jallalio;

public static class XmlUtility
{
    public static void RemoveNamespaces(this XDocument @this)
    {
        foreach (var item in @this.Descendants())
        {
            item.Attributes().Where(o => o.IsNamespaceDeclaration).Remove();
            // Only element names lose their namespace; for example <a:x xmlns:a="u"/> becomes
            // <x/>. Attribute names are not rewritten.
            item.Name = item.Name.LocalName;
        }
    }

    public static void RemoveAdditionalNamespaceAttributes(this XDocument @this)
    {
        // Collects the URIs of prefixed declarations such as xmlns:p="u". A default xmlns
        // declaration has an empty NamespaceName and is not collected.
        var nsNames = @this.Descendants().Attributes().Where(o => o.IsNamespaceDeclaration && !string.IsNullOrEmpty(o.Name.NamespaceName)).Select(o => o.Value).Where(o => !string.IsNullOrEmpty(o)).ToArray();

        // Removes every namespace declaration plus each attribute in a collected namespace.
        // Element names are left unchanged.
        @this.Descendants().Attributes().Where(o => o.IsNamespaceDeclaration || (!o.IsNamespaceDeclaration && nsNames.Contains(o.Name.NamespaceName))).Remove();
    }

    public static string CleanXml(this string @this)
    {
        var xml = XDocument.Parse(@this);
        xml.RemoveAdditionalNamespaceAttributes();
        return xml.ToString(SaveOptions.DisableFormatting);
    }
}
