// Replacement for UnityScript's runtime (namespace UnityScript.Lang), written from its callers in
// src/: late-bound reads and calls, the list enumerator that writes back, struct copies written back
// up their chain, and the Array list.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable list.</summary>
    public class Array : CollectionBase
    {
        public int length => Count;
        public void Add(object value) => List.Add(value);
    }

    public static class UnityRuntimeServices
    {
        /// <summary>Reads a public field or property.</summary>
        public static object GetProperty(object target, string name)
        {
            Type type = target.GetType();
            if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public) is FieldInfo field) return field.GetValue(target);
            if (type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) is PropertyInfo property) return property.GetValue(target);
            throw new MissingMemberException(type.Name, name);
        }

        /// <summary>Calls the public method whose overload fits the arguments, exact types first.</summary>
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            bool Fits(ParameterInfo p, object a, bool exact) =>
                a == null ? !p.ParameterType.IsValueType : exact ? p.ParameterType == a.GetType() : p.ParameterType.IsInstanceOfType(a)
                || a is IConvertible && p.ParameterType.IsPrimitive;
            var candidates = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == args.Length).ToList();
            MethodInfo method = candidates.FirstOrDefault(m => m.GetParameters().Zip(args).All(p => Fits(p.First, p.Second, true)))
                ?? candidates.FirstOrDefault(m => m.GetParameters().Zip(args).All(p => Fits(p.First, p.Second, false)))
                ?? throw new MissingMethodException(target.GetType().Name, name);
            var converted = method.GetParameters().Zip(args, (p, a) => RuntimeServices.Coerce(a, p.ParameterType)).ToArray();
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, converted, null);
        }

        class ListEnumerator : IEnumerator
        {
            internal IList list;
            internal int index = -1;
            public object Current => list[index];
            public bool MoveNext() => ++index < list.Count;
            public void Reset() => index = -1;
        }

        /// <summary>Walks a list by index.</summary>
        public static IEnumerator GetEnumerator(object collection) =>
            collection is IList list ? new ListEnumerator { list = list } : ((IEnumerable)collection).GetEnumerator();

        /// <summary>Writes the value back as the enumerator's current item.</summary>
        public static void Update(IEnumerator enumerator, object value)
        {
            if (enumerator is ListEnumerator e) e.list[e.index] = value;
        }

        public abstract class ValueTypeChange
        {
            internal object target, value;
            internal string member;
        }

        public class MemberValueTypeChange : ValueTypeChange
        {
            public MemberValueTypeChange(object target, string member, object value)
            {
                this.target = target;
                this.member = member;
                this.value = value;
            }
        }

        /// <summary>Writes each edited struct back into its owner, up the chain while the values
        /// are structs.</summary>
        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            foreach (var change in changes)
            {
                if (change.value == null || !change.value.GetType().IsValueType) break;
                RuntimeServices.SetProperty(change.target, change.member, change.value);
            }
        }
    }
}
