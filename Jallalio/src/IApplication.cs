/*
 * The only member re-declares GetType, so an implementing class meets it through object.GetType.
 */
using System;

namespace Jallalio;

public interface IApplication
{
    Type GetType();
}
