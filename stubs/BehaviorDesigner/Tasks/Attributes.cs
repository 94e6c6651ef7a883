// Stand-in for BehaviorDesigner's task attributes: editor markers that keep their arguments.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TaskCategoryAttribute : Attribute { public readonly string Category; public TaskCategoryAttribute(string category) { Category = category; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute { public readonly string Description; public TaskDescriptionAttribute(string description) { Description = description; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute { public readonly string IconPath; public TaskIconAttribute(string iconPath) { IconPath = iconPath; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskNameAttribute : Attribute { public readonly string Name; public TaskNameAttribute(string name) { Name = name; } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SharedRequiredAttribute : Attribute { }
}
