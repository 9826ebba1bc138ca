// Stand-in for NodeCanvas (ParadoxNotion): CompareMethod, CompactStatus, OperationTools, design attributes, JSONSerializer.
using System;
using System.Globalization;
using System.Text.Json;

namespace ParadoxNotion
{
    public enum CompareMethod { EqualTo, GreaterThan, LessThan, GreaterOrEqualTo, LessOrEqualTo, NotEqualTo }
    public enum CompactStatus { Failure = 0, Success = 1 }

    public static class OperationTools
    {
        public static string GetCompareString(CompareMethod cm) => cm switch
        {
            CompareMethod.EqualTo => "==", CompareMethod.GreaterThan => ">", CompareMethod.LessThan => "<",
            CompareMethod.GreaterOrEqualTo => ">=", CompareMethod.LessOrEqualTo => "<=", _ => "!="
        };

        public static bool Compare(float a, float b, CompareMethod cm, float floatingPoint) => cm switch
        {
            CompareMethod.EqualTo => Math.Abs(a - b) <= floatingPoint,
            CompareMethod.GreaterThan => a > b, CompareMethod.LessThan => a < b,
            CompareMethod.GreaterOrEqualTo => a >= b, CompareMethod.LessOrEqualTo => a <= b,
            _ => Math.Abs(a - b) > floatingPoint
        };

        public static bool Compare(int a, int b, CompareMethod cm) => Compare((float)a, b, cm, 0f);
    }
}

namespace ParadoxNotion.Design
{
    [AttributeUsage(AttributeTargets.Class)] public class CategoryAttribute : Attribute { public readonly string category; public CategoryAttribute(string category) { this.category = category; } }
    [AttributeUsage(AttributeTargets.Class)] public class DescriptionAttribute : Attribute { public readonly string description; public DescriptionAttribute(string description) { this.description = description; } }
    [AttributeUsage(AttributeTargets.Class)] public class NameAttribute : Attribute { public readonly string name; public NameAttribute(string name) { this.name = name; } }
    [AttributeUsage(AttributeTargets.Class)] public class IconAttribute : Attribute { public readonly string iconName; public IconAttribute(string iconName) { this.iconName = iconName; } }
    [AttributeUsage(AttributeTargets.Field)] public class RequiredFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class BlackboardOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SliderFieldAttribute : Attribute { public readonly float left, right; public SliderFieldAttribute(float left, float right) { this.left = left; this.right = right; } }
    [AttributeUsage(AttributeTargets.Field)] public class ShowIfAttribute : Attribute { public readonly string fieldName; public readonly int checkValue; public ShowIfAttribute(string fieldName, int checkValue) { this.fieldName = fieldName; this.checkValue = checkValue; } }
}

namespace ParadoxNotion.Serialization
{
    // Values of blackboard variables as JSON: primitives, strings and enums directly, other values through JsonUtility.
    public static class JSONSerializer
    {
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        public static string Serialize(Type type, object value)
        {
            if (value == null) return "null";
            // Writes an enum as its underlying number, so a member with value 2 is written as 2;
            // NodeCanvas's own serializer, built on FullSerializer, writes the member's name
            // instead.
            if (type.IsEnum) return JsonSerializer.Serialize(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return Plain(type) ? JsonSerializer.Serialize(value, type) : UnityEngine.JsonUtility.ToJson(value);
        }

        public static object Deserialize(Type type, string json)
        {
            if (json == null || json == "null") return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, JsonSerializer.Deserialize<long>(json));
            return Plain(type) ? JsonSerializer.Deserialize(json, type) : UnityEngine.JsonUtility.FromJson(json, type);
        }
    }
}
