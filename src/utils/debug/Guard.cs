/*
 * Static assertion helpers that throw when a value is null, when a string fails
 * StringUtils.isValidString, or when a comparable value differs from the expected one; otherwise
 * they return without effect.
 */
using System;
using UnityEngine;
using ni.utils.str;

namespace ni.utils.debug
{
    public abstract class Guard
    {
        protected Guard() { }

        public static void LocalVariableEquals<T>(T variable, T expected) where T : IComparable
        {
            // Compares through IComparable, so a null variable throws on the CompareTo call
            // itself, and a mismatch raises NullReferenceException with both values in its
            // message.
            IComparable comparable = variable;
            if (comparable.CompareTo(expected) != 0)
                throw new NullReferenceException("Variable must be: " + expected + " but there was: " + variable);
        }

        public static void NullArgument(object parameter, string parameterName)
        {
            if (parameter == null)
                throw new ArgumentNullException(parameterName);
        }

        public static void NullMember(object member, string memberName)
        {
            if (member == null)
            {
                string message = "Member '" + memberName + "' must not be null at this context";
                throw new NullReferenceException(message);
            }
        }

        public static void NullLocalVariable(object variable, string variableName)
        {
            if (variable == null)
            {
                string message = "Local variable '" + variableName + "' must not be null at this context";
                throw new NullReferenceException(message);
            }
        }

        public static void EmptyStringArgument(string parameter, string parameterName)
        {
            // Throws ArgumentException, not ArgumentNullException, even when the string is null.
            if (!StringUtils.isValidString(parameter))
                throw new ArgumentException("'" + parameterName + "' parameter must be not null and not empty");
        }
    }
}
