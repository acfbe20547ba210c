/*
 * Defines an exception type whose message is the supplied description string.
 */
namespace ClipperLib
{
  using System;

  class ClipperException : Exception
  {
    public ClipperException( string description )
      : base( description )
    {
    }
  }
}
