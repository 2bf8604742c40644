using System;
using System.ComponentModel;

// The types the selection criteria at the end of UpdateUtils.cs use; DotNetZip keeps its own internal.
// Part 3's LiveUpdateCOM compiles this file too.
namespace Ionic
{
  internal enum ComparisonOperator
  {
    [Description(">")]
    GreaterThan,
    [Description(">=")]
    GreaterThanOrEqualTo,
    [Description("<")]
    LesserThan,
    [Description("<=")]
    LesserThanOrEqualTo,
    [Description("=")]
    EqualTo,
    [Description("!=")]
    NotEqualTo
  }

  internal enum LogicalConjunction
  {
    NONE,
    AND,
    OR,
    XOR
  }

  internal static class EnumUtil
  {
    // The text of the value's Description attribute, or its name where it has none.
    internal static string GetDescription(Enum value)
    {
      var field = value.GetType().GetField(value.ToString());
      var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
      return attributes.Length > 0 ? attributes[0].Description : value.ToString();
    }
  }
}
