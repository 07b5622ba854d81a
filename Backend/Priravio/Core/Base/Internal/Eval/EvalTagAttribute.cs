/*
 * Attribute whose constructor takes a string value and keeps nothing of it.
 */
using System;

#nullable disable
namespace Priravio.Core.Base.Internal.Eval
{
  internal class EvalTagAttribute : Attribute
  {
    public EvalTagAttribute(string value)
    {
    }
  }
}
