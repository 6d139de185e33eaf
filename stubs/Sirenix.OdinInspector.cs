// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they keep what they name; no inspector is drawn.
using System;

namespace Sirenix.OdinInspector;

public class ReadOnlyAttribute : Attribute { }

public class ShowInInspectorAttribute : Attribute { }

public class ButtonAttribute : Attribute { }

public class OnValueChangedAttribute(string action) : Attribute
{
    public readonly string Action = action;
}

public class HideIfAttribute(string condition) : Attribute
{
    public readonly string Condition = condition;
}

public class ShowIfAttribute(string condition, object value) : Attribute
{
    public readonly string Condition = condition;
    public readonly object Value = value;
}
