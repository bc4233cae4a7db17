using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    /// <summary>
    /// Reflection helpers for enum descriptions and for splitting flags values into their members.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of the member, or its name when it has none or
        /// reflection throws. A combined flags value matches no single member, so it falls back to
        /// ToString.
        /// </summary>
        public static string GetDescription(this Enum en)
        {
            try
            {
                var type = en.GetType();

                MemberInfo[] info = type.GetMember(en.ToString());
                if (info != null && info.Length > 0)
                {
                    object[] attrs = info[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                        return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            return en.ToString();
        }

        /// <summary>
        /// Matches description text first; a field without a description is matched by its name
        /// instead. Throws InvalidOperationException when T is not an enum and ArgumentException
        /// when nothing matches.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);

            if (!type.IsEnum)
                throw new InvalidOperationException();

            foreach (var field in type.GetFields())
            {
                var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }

            throw new ArgumentException("Not found.", "description");
        }

        /// <summary>
        /// Decomposes a flags enum into a list of its set flags.
        /// If the resulting list is empty, there are different situations:
        /// 1. the input value is zero, and there is no defined enum member for that value (but the enum type is annotated with [Flags])
        /// 2. the enum type has no flags
        /// Otherwise the list will contain at least one value.
        /// </summary>
        public static IEnumerable<Enum> GetFlags(this Enum value)
        {
            return GetFlags(value, Enum.GetValues(value.GetType()).Cast<Enum>().ToArray());
        }

        /// <summary>
        /// Decomposes a flags enum into its set flags, skipping quasi flags (combined flags that aren't single bits).
        /// If the resulting list is empty, there are different situations:
        /// 1. the input value is zero, and there is no defined enum member for that value (but the enum type is annotated with [Flags])
        /// 2. the enum type has no flags
        /// Otherwise the list will contain at least one value.
        /// </summary>
        public static IEnumerable<Enum> GetIndividualFlags(this Enum value)
        {
            return GetFlags(value, GetFlagValues(value.GetType()).ToArray());
        }

        /// <summary>
        /// Decomposes a flags enum into its set flags.
        /// If the resulting list is empty, there are different situations:
        /// 1. the input value is null
        /// 2. the input value is zero, and there is no defined enum member for that value (but the enum type is annotated with [Flags])
        /// 3. the enum type has no flags
        /// Otherwise the list will contain at least one value.
        /// </summary>
        private static IEnumerable<Enum> GetFlags(Enum value, IList<Enum> values)
        {
            var input = Convert.ToUInt64(value);
            var list = new List<Enum>();

            // Enum.GetValues sorts by unsigned value, so walking down takes a combined member
            // before the single bits inside it. Each match is subtracted so its bits are not
            // counted twice.
            for (int i = values.Count - 1; i >= 0; i--)
            {
                var candidate = Convert.ToUInt64(values[i]);

                // A zero member at index 0 would match every input, so it is never added here.
                if (i == 0 && candidate == 0)
                    break;

                if ((input & candidate) != candidate)
                    continue;

                list.Add(values[i]);
                input -= candidate;
            }

            // Leftover bits are covered by no member, so the result is empty rather than partial.
            if (input != 0)
                return Enumerable.Empty<Enum>();

            // Example: with A=1, B=2, AB=3, input 3 yields only AB. Reversing restores ascending
            // order.
            if (Convert.ToUInt64(value) != 0)
                return list.Reverse<Enum>();

            // A zero input is reported as the zero member when the enum defines one.
            if (input == Convert.ToUInt64(value) && values.Count > 0 && Convert.ToUInt64(values[0]) == 0)
                return values.Take(1);

            return Enumerable.Empty<Enum>();
        }

        private static IEnumerable<Enum> GetFlagValues(Type enumType)
        {
            // flag climbs through powers of two as the ascending values pass. A value is kept only
            // when it equals one: 1, 2 and 4 are kept, 3 and 6 skipped.
            ulong flag = 0x1;
            foreach (var value in Enum.GetValues(enumType).Cast<Enum>())
            {
                ulong bits = Convert.ToUInt64(value);
                if (bits == 0L)
                    continue; // skip the zero value
                while (flag < bits) flag <<= 1;
                if (flag == bits)
                    yield return value;
            }
        }
    }
}
