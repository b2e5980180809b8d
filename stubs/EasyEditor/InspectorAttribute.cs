// Stand-in for the EasyEditor plug-in's [Inspector] attribute: it only lays out the Unity editor, so it does nothing here.
using System;

namespace EasyEditor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class)]
    public class InspectorAttribute : Attribute { }
}
