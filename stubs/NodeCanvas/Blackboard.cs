// Stand-in for NodeCanvas: Blackboard, IBlackboard, Variable, BBParameter, BBObjectParameter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using ParadoxNotion.Serialization;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public interface IBlackboard
    {
        string name { get; }
        /// <summary>
        /// Kept as a list and searched by name each time; NodeCanvas keys its variables by name in
        /// a Dictionary&lt;string, Variable&gt;.
        /// </summary>
        List<Variable> variables { get; }
    }

    // Variables live in a list field so that Instantiate gives a clone its own copies.
    public class Blackboard : MonoBehaviour, IBlackboard
    {
        public List<Variable> variables = new List<Variable>();
        List<Variable> IBlackboard.variables => variables;
        public Variable<T> GetVariable<T>(string name) => BlackboardExtensions.GetVariable<T>(this, name);
        public override string ToString() => name;
    }

    public abstract class Variable
    {
        public string name;
        public abstract Type varType { get; }
        public object value { get => GetObject(); set => SetObject(value); }
        protected abstract object GetObject();
        protected abstract void SetObject(object v);
        public override string ToString() => name + " (" + varType.Name + ") = " + (value ?? "null");
    }

    public class Variable<T> : Variable
    {
        public new T value;
        public Variable() { }
        public Variable(string name, T value) { this.name = name; this.value = value; }
        public override Type varType => typeof(T);
        protected override object GetObject() => value;
        protected override void SetObject(object v)
        {
            if (!ValueConverter.TryConvert(v, typeof(T), out var c))
                throw new InvalidCastException("Variable '" + name + "' of type " + typeof(T).Name + " can't take " + v.GetType().Name);
            value = (T)c;
        }
    }

    // Conversions that blackboard reads and writes allow: same type, GameObject <-> Component, numbers, enums.
    public static class ValueConverter
    {
        public static bool TryConvert(object v, Type t, out object result)
        {
            result = null;
            if (v == null || v is UnityEngine.Object uo && uo == null) { result = t.IsValueType ? Activator.CreateInstance(t) : null; return true; }
            if (t.IsInstanceOfType(v)) { result = v; return true; }
            if (v is GameObject go && typeof(Component).IsAssignableFrom(t)) { result = go.GetComponent(t); return true; }
            if (v is Component c)
            {
                if (t == typeof(GameObject)) { result = c.gameObject; return true; }
                if (typeof(Component).IsAssignableFrom(t)) { result = c.GetComponent(t); return true; }
            }
            try
            {
                if (t.IsEnum && v is IConvertible) { result = Enum.ToObject(t, Convert.ToInt64(v, CultureInfo.InvariantCulture)); return true; }
                if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) { result = Convert.ChangeType(v, t, CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException) { }
            return false;
        }
    }

    public static class BlackboardExtensions
    {
        public static Variable AddVariable(this IBlackboard bb, string name, Type type)
        {
            int i = bb.variables.FindIndex(x => x.name == name);
            if (i >= 0 && bb.variables[i].varType == type) return bb.variables[i];
            var v = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(type));
            v.name = name;
            if (i >= 0) bb.variables[i] = v; else bb.variables.Add(v);
            return v;
        }

        public static Variable AddVariable(this IBlackboard bb, string name, object value)
        {
            var v = bb.AddVariable(name, value?.GetType() ?? typeof(object));
            v.value = value;
            return v;
        }

        public static Variable<T> AddVariable<T>(this IBlackboard bb, string name, T value)
        {
            var v = (Variable<T>)bb.AddVariable(name, typeof(T));
            v.value = value;
            return v;
        }

        public static bool RemoveVariable(this IBlackboard bb, string name) => bb.variables.RemoveAll(x => x.name == name) > 0;

        public static Variable GetVariable(this IBlackboard bb, string name, Type ofType = null)
        {
            var v = name == null ? null : bb.variables.Find(x => x.name == name);
            return v == null ? null : ofType == null || ofType.IsAssignableFrom(v.varType) ? v : null;
        }

        public static bool GetVariable(this IBlackboard bb, string name, out Variable variable) => (variable = bb.GetVariable(name)) != null;
        public static Variable<T> GetVariable<T>(this IBlackboard bb, string name) => bb.GetVariable(name) as Variable<T>;

        public static object GetVariableValue(this IBlackboard bb, string name) => bb.GetVariable(name)?.value;

        public static T GetVariableValue<T>(this IBlackboard bb, string name)
        {
            var v = bb.GetVariable(name);
            return v != null && ValueConverter.TryConvert(v.value, typeof(T), out var c) ? (T)c : default;
        }

        public static bool TryGetValue(this IBlackboard bb, string name, Type type, out object value)
        {
            value = null;
            var v = bb.GetVariable(name);
            return v != null && ValueConverter.TryConvert(v.value, type, out value) && value != null;
        }

        // Sets the named variable, adding it when the blackboard has none of that name.
        public static Variable SetVariableValue(this IBlackboard bb, string name, object value)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var v = bb.GetVariable(name);
            if (v == null) return bb.AddVariable(name, value);
            if (!ValueConverter.TryConvert(value, v.varType, out var c))
            {
                Debug.LogError("Blackboard '" + bb.name + "': variable '" + name + "' is " + v.varType.Name + ", can't set it to a " + value.GetType().Name);
                return null;
            }
            v.value = c;
            return v;
        }

        public static T GetValue<T>(this IBlackboard bb, string name) => bb.GetVariableValue<T>(name);
        public static Variable SetValue<T>(this IBlackboard bb, string name, T value) => bb.SetVariableValue(name, value);

        // {"variables":[{"name":..,"type":..,"value":..}]}; variables holding engine objects are left out.
        public static string SaveToJson(this IBlackboard bb)
        {
            var list = new JsonArray();
            foreach (var v in bb.variables)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(v.varType) || v.value is UnityEngine.Object) continue;
                list.Add(new JsonObject
                {
                    ["name"] = v.name,
                    ["type"] = v.varType.FullName + ", " + v.varType.Assembly.GetName().Name,
                    ["value"] = JsonNode.Parse(JSONSerializer.Serialize(v.varType, v.value))
                });
            }
            return new JsonObject { ["variables"] = list }.ToJsonString();
        }

        public static bool LoadFromJson(this IBlackboard bb, string json)
        {
            JsonNode root;
            try { root = JsonNode.Parse(json); }
            catch (JsonException e) { Debug.LogError("Blackboard '" + bb.name + "': bad json: " + e.Message); return false; }
            if (root?["variables"] is not JsonArray list) return false;
            foreach (var item in list)
            {
                var name = (string)item["name"];
                var type = bb.GetVariable(name)?.varType ?? Type.GetType((string)item["type"]);
                if (type == null) continue;
                bb.AddVariable(name, type).value = JSONSerializer.Deserialize(type, item["value"]?.ToJsonString());
            }
            return true;
        }
    }

    public abstract class BBParameter
    {
        string _name;
        public bool useBlackboard;
        public IBlackboard bb { get; set; }
        public string name { get => _name; set { _name = value; useBlackboard = value != null; } }
        public Variable varRef => useBlackboard && bb != null && !string.IsNullOrEmpty(_name) ? bb.GetVariable(_name) : null;
        public bool isNone => useBlackboard && string.IsNullOrEmpty(_name);
        public bool isDefined => useBlackboard && !string.IsNullOrEmpty(_name);
        public bool isNull { get { var v = value; return v == null || v is UnityEngine.Object o && o == null; } }
        public bool isNoneOrNull => isNone || isNull;
        public abstract Type varType { get; }
        public object value { get => GetObject(); set => SetObject(value); }
        protected abstract object GetObject();
        protected abstract void SetObject(object v);

        protected Variable WriteTarget() => isDefined && bb != null ? varRef ?? bb.AddVariable(_name, varType) : null;
        public override string ToString() => isNone ? "None" : value?.ToString() ?? "None";
    }

    // A task field: its own value, or (when it has a name) the blackboard variable of that name.
    public class BBParameter<T> : BBParameter
    {
        T _value;
        public BBParameter() { }
        public BBParameter(T value) { _value = value; }
        public override Type varType => typeof(T);

        public new T value
        {
            get
            {
                var v = varRef;
                if (v == null) return _value;
                return ValueConverter.TryConvert(v.value, typeof(T), out var c) ? (T)c : default;
            }
            set
            {
                var v = WriteTarget();
                if (v != null) v.value = value; else _value = value;
            }
        }

        protected override object GetObject() => value;
        protected override void SetObject(object v)
        {
            if (!ValueConverter.TryConvert(v, typeof(T), out var c)) throw new InvalidCastException("Parameter of type " + typeof(T).Name + " can't take " + v.GetType().Name);
            value = (T)c;
        }
        public static implicit operator BBParameter<T>(T value) => new BBParameter<T>(value);
    }
}

namespace NodeCanvas.Framework.Internal
{
    public class BBObjectParameter : BBParameter<object>
    {
        Type type;
        public BBObjectParameter() { }
        public BBObjectParameter(Type type) { this.type = type; }
        public override Type varType => type ?? typeof(object);
    }
}

namespace NodeCanvas.Framework.Action
{
    // Only gives this namespace a member, so that `using Action = NodeCanvas.Framework.Action;` resolves
    // without clashing with System.Action in files that import NodeCanvas.Framework.
    internal static class NamespaceAnchor { }
}
