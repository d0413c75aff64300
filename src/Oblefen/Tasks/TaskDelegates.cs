/*
 * Declares a parameterless void delegate that is visible only inside its own assembly.
 */
namespace Oblefen.Tasks
{
    internal delegate void delegateMethod();
}
