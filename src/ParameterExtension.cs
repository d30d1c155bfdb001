/*
 * Converts a raw parameter value into the CLR type that a Parameter's DbType or TypeCode asks for.
 * The first GetValue picks the DbType path or the TypeCode path from the parameter's own settings.
 * The DbType path converts DateTimeOffset, Time and Guid itself and maps any other DbType to a
 * TypeCode. The TypeCode path ends in Convert.ChangeType. Apart from the DBNull shortcut, each
 * path first runs HandleNullValue, which turns empty strings and nulls into the default text or
 * null. IsNullableType lets callers skip conversion for Nullable<> types.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
    /// <summary>
    /// Copies of the internal value conversion methods of the Parameter class, exposed as extension methods.
    /// </summary>
    public static class ParameterExtension
    {
        public static object GetValue(this Parameter p, object value, bool ignoreNullableTypeChanges)
        {
            DbType dbType = p.DbType;
            // When DbType is Object, the TypeCode in Type decides the conversion.
            if (dbType == DbType.Object)
            {
                return p.GetValue(value, p.DefaultValue, p.Type, p.ConvertEmptyStringToNull, ignoreNullableTypeChanges);
            }
            // A parameter may set a specific DbType or a non-Empty Type, but not both; having both
            // throws here.
            if (p.Type != TypeCode.Empty)
            {
                throw new InvalidOperationException(SR.GetString("Parameter_TypeNotSupported", p.Name));
            }
            return p.GetValue(value, p.DefaultValue, dbType, p.ConvertEmptyStringToNull, ignoreNullableTypeChanges);
        }

        public static object GetValue(this Parameter p, object value, string defaultValue, DbType dbType,
                    bool convertEmptyStringToNull, bool ignoreNullableTypeChanges)
        {
            // DateTimeOffset, TimeSpan and Guid have no TypeCode of their own, so
            // Convert.ChangeType cannot target them and they are parsed here instead.
            if (dbType == DbType.DateTimeOffset || dbType == DbType.Time || dbType == DbType.Guid)
            {
                // GetValue doesn't fully cover the DateTimeOffset, Guid and Time DbTypes. Workaround it without changing the signature of the method
                value = p.HandleNullValue(value, defaultValue, convertEmptyStringToNull);
                if (value == null)
                {
                    return null;
                }
                if (ignoreNullableTypeChanges && p.IsNullableType(value.GetType()))
                {
                    return value;
                }

                if (dbType == DbType.DateTimeOffset)
                {
                    if (value is DateTimeOffset)
                    {
                        return value;
                    }
                    // The text is parsed with the current culture, so the order of day and month
                    // follows that culture; text that cannot be parsed throws FormatException.
                    return DateTimeOffset.Parse(value.ToString(), CultureInfo.CurrentCulture);
                }
                else if (dbType == DbType.Time)
                {
                    if (value is TimeSpan) //DbType.Time is returned as TimeSpan
                    {
                        return value;
                    }
                    return TimeSpan.Parse(value.ToString(), CultureInfo.CurrentCulture);
                }
                else if (dbType == DbType.Guid)
                {
                    if (value is Guid)
                    {
                        return value;
                    }
                    // The Guid constructor throws FormatException for text that is not a valid
                    // Guid.
                    return new Guid(value.ToString());
                }
            }

            TypeCode typeCode = Parameter.ConvertDbTypeToTypeCode(dbType);
            return p.GetValue(value, defaultValue, typeCode, convertEmptyStringToNull, ignoreNullableTypeChanges);
        }

        public static object GetValue(this Parameter p, object value, string defaultValue, TypeCode type,
                    bool convertEmptyStringToNull, bool ignoreNullableTypeChanges)
        {
            // DBNull returns DBNull.Value whatever the input is, before any null or default
            // handling.
            if (type == TypeCode.DBNull)
            {
                return DBNull.Value;
            }
            value = p.HandleNullValue(value, defaultValue, convertEmptyStringToNull);
            if (value == null)
            {
                return null;
            }
            // Object and Empty name no target type, so the value, which may be the default text,
            // passes through unconverted.
            if (type == TypeCode.Object || type == TypeCode.Empty)
            {
                return value;
            }
            if (ignoreNullableTypeChanges && p.IsNullableType(value.GetType()))
            {
                return value;
            }
            // For example, "1,5" becomes 1.5 as a Double under a culture that uses a comma as its
            // decimal separator.
            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Example: with convertEmptyStringToNull set, "" and a default of "" give null, while null
        /// and a default of "5" give the string "5". Because the default is returned as text,
        /// callers still have to convert it.
        /// </summary>
        public static object HandleNullValue(this Parameter p, object value, string defaultValue, bool convertEmptyStringToNull)
        {
            if (convertEmptyStringToNull)
            {
                string text = value as string;
                if (text != null && text.Length == 0)
                {
                    value = null;
                }
            }
            if (value == null)
            {
                if (convertEmptyStringToNull)
                {
                    if (String.IsNullOrEmpty(defaultValue))
                    {
                        defaultValue = null;
                    }
                }
                if (defaultValue == null)
                {
                    return null;
                }
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Returns true only for a closed Nullable&lt;T&gt; type; any non-generic type gives false.
        /// </summary>
        public static bool IsNullableType(this Parameter p, Type type)
        {
            if (!type.IsGenericType)
            {
                return false;
            }
            return (type.GetGenericTypeDefinition() == typeof(Nullable<>));
        }
    }
}
