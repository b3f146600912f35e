/*
 * Declares a ServiceAttribute and an empty abstract Service base.
 */
using Microsoft.Extensions.DependencyInjection;

using System;

using Jallalio.CarWars.Services;

namespace Jallalio.CarWars.Services;

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
public class ServiceAttribute : Attribute
{
    /// <summary>
    /// No constructor or setter assigns this, so it always holds the enum's default.
    /// </summary>
    public ServiceLifetime ServiceLifetime { get; }
}
public abstract class Service { }
