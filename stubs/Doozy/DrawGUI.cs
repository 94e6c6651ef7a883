// Stand-in for Doozy's inspector attribute [DrawGUI(DGUI.Button, label)]: an editor-only marker that does nothing at run time.
using System;

public enum DGUI { Button }

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class DrawGUIAttribute : Attribute
{
    public DrawGUIAttribute(DGUI kind, string label) { }
}
