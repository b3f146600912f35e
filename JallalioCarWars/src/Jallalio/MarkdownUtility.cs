/*
 * Encodes a byte array as a base64 data URL with given media type.
 */
using System;

namespace Jallalio;

public static class MarkdownUtility
{
    public static string ToDataUrl(this byte[] @this, string mediatype)
        => $"data:{mediatype};charset=utf-8;base64," + Convert.ToBase64String(@this);
}
