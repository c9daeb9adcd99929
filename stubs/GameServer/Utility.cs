// Stand-in of the game's namespace Utility, which src/Proto names in its usings; the server uses none of its classes.
namespace Utility
{
}
