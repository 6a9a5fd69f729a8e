/*
 * Error kinds for the command extension.
 */
using System.Runtime.CompilerServices;

namespace strange.extensions.command.api
{
  public enum CommandExceptionType
  {
    EXECUTE_OVERRIDE,
    NULL_BINDING,
    BAD_CONSTRUCTOR,
  }
}
