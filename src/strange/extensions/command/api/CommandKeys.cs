/*
 * Keys for command extension bindings; the command pool is the only one.
 */
namespace strange.extensions.command.api
{
    public enum CommandKeys
    {
		COMMAND_POOL
    }
}
