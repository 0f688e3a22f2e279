// Stand-in for SubSonic's SubSonicIgnore attribute, which no package registry serves: it marks a
// member that the store does not write or read back.
using System;

namespace SubSonic.SqlGeneration.Schema
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SubSonicIgnoreAttribute : Attribute
    {
    }
}
