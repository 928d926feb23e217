using System;

/// <summary>
/// Marker attribute; the constructor takes a type but stores nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
