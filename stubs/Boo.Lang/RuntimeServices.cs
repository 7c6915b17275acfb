// Replacement for Boo's runtime (namespace Boo.Lang.Runtime), written from its callers in src/:
// late binding by reflection on public fields and properties, and the operators of mixed types.
using System;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Sets a public field or property, the value converted to its type.</summary>
        public static void SetProperty(object target, string name, object value)
        {
            Type type = target.GetType();
            if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public) is FieldInfo field)
                field.SetValue(target, Coerce(value, field.FieldType));
            else if (type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) is PropertyInfo property)
                property.SetValue(target, Coerce(value, property.PropertyType));
            else
                throw new MissingMemberException(type.Name, name);
        }

        /// <summary>Sets one element of an array member: args are the index, then the value.</summary>
        public static void SetSlice(object target, string name, object[] args)
        {
            var array = (Array)UnityScript.Lang.UnityRuntimeServices.GetProperty(target, name);
            array.SetValue(Coerce(args[1], array.GetType().GetElementType()), Convert.ToInt32(args[0]));
        }

        internal static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return value is IConvertible && (type.IsPrimitive || type.IsEnum) ? Convert.ChangeType(value, type) : value;
        }

        static bool IsNumber(object o) => o != null && (o.GetType().IsPrimitive && !(o is bool) && !(o is char));

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is UnityEngine.Object || rhs is UnityEngine.Object)
            {
                if (lhs != null && !(lhs is UnityEngine.Object) || rhs != null && !(rhs is UnityEngine.Object)) return false;
                return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
            }
            if (lhs == null || rhs == null) return lhs == rhs;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        /// <summary>A type's own conversion to bool where it has one, so a destroyed object is false.</summary>
        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            if (value is string s) return s.Length > 0;
            MethodInfo conversion = value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == typeof(bool));
            return conversion == null || (bool)conversion.Invoke(null, new[] { value });
        }

        /// <summary>Adds or compares numbers of mixed types; other types use their own operator.</summary>
        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
                bool whole = lhs is int && rhs is int;
                switch (operatorName)
                {
                    case "op_Addition": return whole ? (object)(int)(a + b) : (float)(a + b);
                    case "op_LessThanOrEqual": return a <= b;
                }
            }
            MethodInfo op = lhs.GetType().GetMethod(operatorName, new[] { lhs.GetType(), rhs.GetType() })
                ?? throw new MissingMethodException(lhs.GetType().Name, operatorName);
            return op.Invoke(null, new[] { lhs, rhs });
        }

        public static float UnboxSingle(object value) => Convert.ToSingle(value);
    }
}
