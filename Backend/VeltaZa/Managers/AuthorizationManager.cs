/*
 * Holds a single public constant, GraceMins, equal to 30.
 */
namespace VeltaZa.Managers;

internal class AuthorizationManager
{
    public const int GraceMins = 30;
}
