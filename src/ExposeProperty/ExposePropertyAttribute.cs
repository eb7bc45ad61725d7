/*
 * Empty attribute type that may be applied only to properties.
 */
using System;

namespace ExposeProperty
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute
    {
    }
}
