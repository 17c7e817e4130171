/*
 * Pretty-prints a JSON string in one pass over its characters. Outside string literals it breaks
 * lines and indents by four spaces after openers and commas and before closers, and adds a space
 * after colons. Whitespace already in the input is copied as is.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

internal class JsonHelper
{
    private const string INDENT_STRING = "    ";
    public static string FormatJson(string str)
    {
        var indent = 0;
        var quoted = false;
        var sb = new StringBuilder();
        for (var i = 0; i < str.Length; i++)
        {
            var ch = str[i];
            switch (ch)
            {
                case '{':
                case '[':
                    sb.Append(ch);
                    if (!quoted)
                    {
                        sb.AppendLine();
                        // Example: {"a":[1]} gives a line with {, then "a": [ indented once, 1
                        // indented twice, ] indented once, and } at the margin.
                        Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                case '}':
                case ']':
                    if (!quoted)
                    {
                        sb.AppendLine();
                        // More closers than openers make this count negative, and Enumerable.Range
                        // then throws.
                        Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    sb.Append(ch);
                    break;
                case '"':
                    sb.Append(ch);
                    bool escaped = false;
                    // A quote is escaped when an odd number of backslashes come before it: one
                    // backslash escapes it, two do not. Only unescaped quotes toggle quoted.
                    var index = i;
                    while (index > 0 && str[--index] == '\\')
                        escaped = !escaped;
                    if (!escaped)
                        quoted = !quoted;
                    break;
                case ',':
                    sb.Append(ch);
                    if (!quoted)
                    {
                        sb.AppendLine();
                        Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                case ':':
                    sb.Append(ch);
                    if (!quoted)
                        sb.Append(" ");
                    break;
                default:
                    sb.Append(ch);
                    break;
            }
        }
        return sb.ToString();
    }
}

internal static class Extensions
{
    /// <summary>
    /// Runs the action on each element in enumeration order.
    /// </summary>
    public static void ForEach<T>(this System.Collections.Generic.IEnumerable<T> ie, Action<T> action)
    {
        foreach (var i in ie)
        {
            action(i);
        }
    }
}
